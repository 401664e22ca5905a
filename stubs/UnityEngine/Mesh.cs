/*
 * Keeps mesh data in plain arrays plus a separate list of sub-mesh index arrays, and CombineMeshes
 * appends vertices while offsetting each input's triangle indices.
 */
using System.Collections.Generic;
// Stand-in for the Unity engine (the host): Mesh.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
        public int vertexCount { get { return vertices.Length; } }
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
        /// <summary>
        /// Leaves normals unchanged, whereas Unity computes them from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void Optimize() { }
        private readonly List<int[]> subMeshes = new List<int[]> { new int[0] };
        public BoneWeight[] boneWeights = new BoneWeight[0];
        public Matrix4x4[] bindposes = new Matrix4x4[0];
        public int subMeshCount { get { return subMeshes.Count; } set { while (subMeshes.Count < value) subMeshes.Add(new int[0]); if (value >= 0 && subMeshes.Count > value) subMeshes.RemoveRange(value, subMeshes.Count - value); } }
        public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
        /// <summary>
        /// Writes only the sub-mesh list, so the triangles field does not follow, unlike Unity,
        /// where both give the same indices.
        /// </summary>
        public void SetTriangles(int[] tris, int submesh) { subMeshCount = System.Math.Max(subMeshCount, submesh + 1); subMeshes[submesh] = tris ?? new int[0]; }
        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> verts = new List<Vector3>();
            List<int[]> subs = new List<int[]>();
            List<int> merged = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int start = verts.Count;
                foreach (Vector3 v in ci.mesh.vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                int[] tris = ci.mesh.GetTriangles(ci.subMeshIndex);
                int[] shifted = new int[tris.Length];
                for (int i = 0; i < tris.Length; i++) shifted[i] = tris[i] + start;
                if (mergeSubMeshes) merged.AddRange(shifted); else subs.Add(shifted);
            }
            vertices = verts.ToArray();
            subMeshes.Clear();
            if (mergeSubMeshes) subMeshes.Add(merged.ToArray()); else subMeshes.AddRange(subs);
            if (subMeshes.Count == 0) subMeshes.Add(new int[0]);
            RecalculateBounds();
        }
    }
}
