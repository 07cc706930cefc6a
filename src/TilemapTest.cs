/*
 * Populates a tilemap from a JSON text asset: each Fogs entry has a Pieces map from piece name to
 * a list of X, Y cells, and each cell gets an instance placed at that cell's world position under
 * parent. Piece names resolve to prefabs found by scanning the Resources/content folder on disk,
 * and names with no matching prefab fall back to cloning node. GetFileGame separately instantiates
 * every asset in one Resources subfolder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.Tilemaps;

public class TilemapTest : MonoBehaviour
{
    public GameObject node;
    public TextAsset text;

    public GameObject parent;
    // Start is called before the first frame update
    [HideInInspector] public Tilemap tilemap;
    void Start()
    {
        tilemap = GetComponent<Tilemap>();
        var fogs = LitJson.JsonMapper.ToObject(text.text)["Fogs"];

        string strConfig = "Resources/content/";
        string path = Path.Combine(Application.dataPath, strConfig);
        print(path);

        // Reads the prefab files straight from disk under Application.dataPath, searching all
        // subfolders.
        IEnumerable<string> fileNames = Directory.GetFiles(path, ".", SearchOption.AllDirectories)
            .Where(s => s.EndsWith(".prefab"));


        Dictionary<string, string> preFabNameDic = new Dictionary<string, string>();

        int n = 0;
        foreach (var fileName in fileNames)
        {
            // A path ending in Assets/Resources/content/fog/TreePiece.prefab becomes the load path
            // content/fog/TreePiece with the key TreePiece.
            string str = fileName.Replace("\\",@"/");

            str = str.Replace(".prefab",string.Empty);
            int pos = str.IndexOf("Resources");

            str = str.Substring(pos);
            str = str.Replace("Resources/",string.Empty);
            string[] strings = str.Split("/");
            string value = strings[strings.Length - 1];

            // Add throws if two prefabs in different folders share a file name.
            preFabNameDic.Add(value,str);

            n++;
        }
        for (int j = 0; j < fogs.Count; j++)
        {
            IDictionary dic = fogs[j]["Pieces"];
            foreach (string pieceName in dic.Keys)
            {
                string key = pieceName;
                // A name ending in Fake maps to the same prefab as its plain name: TreeFake and
                // Tree both look up TreePiece.
                if (key.EndsWith("Fake"))
                {
                    key = key.Substring(0, key.Length - 4);
                }
                key += "Piece";
            
                if (preFabNameDic.ContainsKey(key))
                {
                    string name = preFabNameDic[key];
                    JsonData ary = (JsonData) dic[pieceName];
                
                    for (int k = 0; k <ary.Count; k++)
                    {
                        JsonData jsonData = ary[k];
                        // Resources.Load takes the path relative to Resources without the
                        // extension, which is what the dictionary value holds.
                        GameObject g = Instantiate(Resources.Load(name)) as GameObject;
                        g.transform.SetParent(parent.transform);
                        // JSON X and Y are cast to int and z is always 0.
                        g.transform.position = tilemap.CellToWorld(new Vector3Int((int)jsonData["X"], (int)jsonData["Y"], 0));
                    }
                }
                else
                {
                    JsonData ary = (JsonData) dic[pieceName];
                    for (int k = 0; k <ary.Count; k++)
                    {
                        JsonData jsonData = ary[k];
                        // Unmatched names clone node and get the suffixed key as their object
                        // name, for example RockPiece.
                        GameObject g = Instantiate(node);
                        g.transform.SetParent(parent.transform);
                        g.transform.position =
                            tilemap.CellToWorld(new Vector3Int((int)jsonData["X"], (int)jsonData["Y"], 0));
                        g.name = key;
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Fun()
    {
       
    }


    /// <summary>
    /// Loads each non-meta file directly in Assets/Resources/&lt;name&gt;, top level only, and
    /// instantiates it; for name fx, the file Assets/Resources/fx/Boom.prefab yields the key Boom
    /// and loads fx/Boom.
    /// </summary>
    public static void GetFileGame(string name)
    {
        string[] files = Directory.GetFiles(Application.dataPath + "/Resources/" + name);
        foreach (var file in files)
        {
            if(file.EndsWith(".meta"))
                continue;
            string key = file.Replace(Application.dataPath, string.Empty);

            key = key.Replace("/Resources/" + name + "/", string.Empty);
            key = key.Replace(Path.GetExtension(file),string.Empty);
            Instantiate(Resources.Load(name + "/" + key));
            print(key);

        }
    }
}
