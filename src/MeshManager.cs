/*
 * Smooths mesh normals by averaging them across vertices that share a position, caching the result
 * per mesh name so each name is processed once.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshManager : MonoBehaviour
{

    Dictionary<string, Mesh> meshs = new Dictionary<string, Mesh>();

    /// <summary>
    /// The cache key is the mesh name, so a different mesh with the same name gets the first result
    /// back.
    /// </summary>
    public Mesh getMesh(Mesh mesh)
    {
        Debug.Log("平滑Mesh");
        if (meshs.ContainsKey(mesh.name))
        {
            return meshs[mesh.name];
        }
        Mesh res = MeshNormalAverage(mesh);
        meshs[mesh.name] = res;
        return res;
    }
    /// <summary>
    /// Modifies and returns the given mesh itself. Example: three split vertices at one corner with
    /// normals (1,0,0), (0,1,0) and (0,0,1) each get (1/3,1/3,1/3), which is not renormalised.
    /// Positions must match exactly to be grouped.
    /// </summary>
    Mesh MeshNormalAverage(Mesh mesh)
    {
        Dictionary<Vector3, List<int>> sameVirticle = new Dictionary<Vector3, List<int>>();
        for (int i = 0; i < mesh.vertexCount; i++)
        {
            if (!sameVirticle.ContainsKey(mesh.vertices[i]))
            {
                sameVirticle.Add(mesh.vertices[i], new List<int>());
            }
            sameVirticle[mesh.vertices[i]].Add(i);
        }
        Vector3[] normals = mesh.normals;
        foreach (KeyValuePair<Vector3, List<int>> sameVirticleItem in sameVirticle)
        {
            Vector3 normal = Vector3.zero;
            foreach (int index in sameVirticleItem.Value)
            {
                normal += mesh.normals[index];
            }
            normal /= sameVirticleItem.Value.Count;
            foreach (int index in sameVirticleItem.Value)
            {
                normals[index] = normal;
            }
        }
        mesh.normals = normals;
        return mesh;
    }
}
