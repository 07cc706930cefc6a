/*
 * Draws every active child of this object with GPU instancing instead of its own renderer: Start
 * turns the child renderers off, and each frame gathers child world matrices into batches for
 * Graphics.DrawMeshInstanced.
 */
using UnityEngine;


/// <summary>
/// object需要设置为static。不然无法破坏批处理，从而实现batch
/// </summary>
public class DrawInstance : MonoBehaviour
{
    /// <summary>
    /// DrawMeshInstanced takes at most 1023 instances per call, which sets both the batch size and
    /// the array sizes.
    /// </summary>
    private static int maxInstanceCountPerDraw = 1023;


    public Mesh cubeMesh;
    public Material material;

    private Vector4[] colors = new Vector4[maxInstanceCountPerDraw];
    private Matrix4x4[] matrices = new Matrix4x4[maxInstanceCountPerDraw];

    private void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var t = transform.GetChild(i).GetComponent<Renderer>();
            if (t != null)
            {
                t.enabled = false;
            }
        }
    }


    private void Update()
    {
        DrawMesh();
    }

    void DrawMesh()
    {
        var index = -1;
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.gameObject.activeInHierarchy)
            {
                index++;
                matrices[index] = child.localToWorldMatrix;
                // Flushes a full batch; with 2500 active children the calls draw 1023, 1023 and
                // then 454 below.
                if (index >= maxInstanceCountPerDraw - 1)
                {
                    Graphics.DrawMeshInstanced(cubeMesh, 0, material, matrices, index + 1);
                    index = -1;
                }
            }
        }

        if (index >= 0)
        {
            Debug.Log("aaaaaaaaaaaaaaaaaaa " + index);

            Graphics.DrawMeshInstanced(cubeMesh, 0, material, matrices, index + 1);
        }
    }
}
