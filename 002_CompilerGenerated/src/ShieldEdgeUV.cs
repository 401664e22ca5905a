/*
 * Each frame stores every vertex's position, expressed in aimTransform's local space, as the
 * mesh's second UV set; x and y become the coordinates and z is dropped.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ShieldEdgeUV : MonoBehaviour
{
    public Transform aimTransform;

    public void Update()
    {
        Mesh mesh = (Mesh)RuntimeServices.Coerce(RuntimeServices.GetProperty(this.GetComponent(typeof(MeshFilter)), "mesh"), typeof(Mesh));
        Vector3[] vertices = mesh.vertices;
        Vector2[] uv = new Vector2[vertices.Length];
        for (int i = 0; i < uv.Length; i++)
        {
            Vector3 vector = this.aimTransform.InverseTransformPoint(this.transform.TransformPoint(vertices[i]));
            uv[i] = new Vector2(vector.x, vector.y);
        }
        mesh.uv2 = uv;
    }

    public void Main()
    {
    }
}
