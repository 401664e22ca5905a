using UnityEngine;

public static class MeshSizeUtils
{
    /// <summary>
    /// Returns the world-space mesh size (bounds size) of a GameObject.
    /// Accounts for scaling, rotation, and position.
    /// </summary>
    /// <param name="obj">The GameObject to measure.</param>
    /// <returns>The mesh size in world space.</returns>
    public static Vector3 GetWorldMeshSize(GameObject obj)
    {
        if (obj == null)
        {
            Debug.LogWarning("GameObject is null.");
            return Vector3.zero;
        }

        Renderer renderer = obj.GetComponent(typeof(Renderer)) as Renderer;
        if (renderer == null)
        {
            Debug.LogWarning("No Renderer found on GameObject: " + obj.name);
            return Vector3.zero;
        }

        Bounds bounds = renderer.bounds;
        Debug.Log("Bounds center: " + bounds.center + ", size: " + bounds.size);        
        return bounds.size;  // Bounds in world space: position + rotation + scale
    }

    /// <summary>
    /// Returns the local-space mesh size (untransformed, relative to mesh center).
    /// </summary>
    /// <param name="obj">The GameObject to measure.</param>
    /// <returns>The mesh size in local space.</returns>
    public static Vector3 GetLocalMeshSize(GameObject obj)
    {
        // Unlike GetWorldMeshSize, a null obj is not checked and throws.
        MeshFilter meshFilter = obj.GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (meshFilter == null || meshFilter.sharedMesh == null)
        {
            Debug.LogWarning("No MeshFilter or mesh found.");
            return Vector3.zero;
        }

        Vector3[] vertices = meshFilter.sharedMesh.vertices;
        if (vertices == null || vertices.Length == 0)
        {
            Debug.LogWarning("Mesh has no vertices.");
            return Vector3.zero;
        }

        // Find min and max extents of all vertices in local space
        Vector3 min = vertices[0];
        // Starting from the first vertex instead of zero keeps meshes away from the origin from
        // being padded out to include it.
        Vector3 max = vertices[0];

        foreach (var v in vertices)
        {
            min = Vector3.Min(min, v);
            max = Vector3.Max(max, v);
        }

        return max - min;  // Size = Max - Min
    }

	public enum DominantAxis { X, Y, Z }
	public struct AxisResult
	{
		public DominantAxis axis;
		public bool isInverted;

		public AxisResult(DominantAxis axis, bool inverted)
		{
			this.axis = axis;
			this.isInverted = inverted;
		}
}

	/// <summary>
	/// Returns the dominant local mesh axis based on size.
	/// </summary>
	public static DominantAxis GetLongestLocalAxis(GameObject obj)
	{
		Vector3 size = GetLocalMeshSize(obj);

		// Ties go to X before Y before Z, and a zero size from a missing mesh reports X.
		if (size.x >= size.y && size.x >= size.z)
			return DominantAxis.X;
		else if (size.y >= size.x && size.y >= size.z)
			return DominantAxis.Y;
		else
			return DominantAxis.Z;
	}

	/// <summary>
	/// Returns the dominant world mesh axis based on size in world space.
	/// 
	/// We commonly label meshes in a Z is forward format, this is the visual alignment in game in other forms
	/// this is not important other than a filtering factor to align meshes with the correct direction to the desired axis of planes
	/// </summary>
	public static DominantAxis GetLongestWorldAxis(GameObject obj)
	{
		Vector3 size = GetWorldMeshSize(obj);

		if (size.x >= size.y && size.x >= size.z)
			return DominantAxis.X;
		else if (size.y >= size.x && size.y >= size.z)
			return DominantAxis.Y;
		else
			return DominantAxis.Z;
	}

	public static AxisResult GetLongestLocalAxisInfo(GameObject obj)
	{
		Vector3 size = GetLocalMeshSize(obj);

		DominantAxis axis;
		Vector3 direction;

		if (size.x >= size.y && size.x >= size.z)
		{
			axis = DominantAxis.X;
			// The chosen local axis is turned into world space to see whether it now points
			// against the matching world axis.
			direction = obj.transform.TransformDirection(Vector3.right);
		}
		else if (size.y >= size.x && size.y >= size.z)
		{
			axis = DominantAxis.Y;
			direction = obj.transform.TransformDirection(Vector3.up);
		}
		else
		{
			axis = DominantAxis.Z;
			direction = obj.transform.TransformDirection(Vector3.forward);
		}

		// Check if the longest axis is inverted
		bool isInverted = false;
		switch (axis)
		{
			case DominantAxis.X:
				// Inverted means the local axis faces more than 90 degrees away from the world
				// axis it is named after.
				isInverted = Vector3.Dot(direction, Vector3.right) < 0f;
				break;
			case DominantAxis.Y:
				isInverted = Vector3.Dot(direction, Vector3.up) < 0f;
				break;
			case DominantAxis.Z:
				isInverted = Vector3.Dot(direction, Vector3.forward) < 0f;
				break;
		}

		return new AxisResult(axis, isInverted);
	}

	public static Vector3 GetAbsoluteWorldSize(GameObject obj)
	{
		Renderer renderer = obj.GetComponent(typeof(Renderer)) as Renderer;
		if (renderer == null)
		{
			Debug.LogWarning("No Renderer found on object: " + obj.name);
			return Vector3.zero;
		}
		return renderer.bounds.size;
	}

	public struct AxisSizeResult
	{
		public Vector3 worldSize;
		public DominantAxis dominantAxis;
	}

	/// <summary>
	/// Transforms every vertex so the box fits the rotated mesh itself, which can be tighter than
	/// Renderer bounds; a missing mesh returns zero size with axis X.
	/// </summary>
	public static AxisSizeResult GetWorldAxisSizeFromVertices(GameObject obj)
	{
		AxisSizeResult result = new AxisSizeResult();

		MeshFilter meshFilter = obj.GetComponent(typeof(MeshFilter)) as MeshFilter;
		if (meshFilter == null || meshFilter.sharedMesh == null)
		{
			Debug.LogWarning("No MeshFilter or mesh found.");
			return result;
		}

		Vector3[] localVerts = meshFilter.sharedMesh.vertices;
		if (localVerts == null || localVerts.Length == 0)
		{
			Debug.LogWarning("Mesh has no vertices.");
			return result;
		}

		Matrix4x4 localToWorld = obj.transform.localToWorldMatrix;
		// Seeding min and max with a transformed vertex keeps the world origin out of the box.
		Vector3 min = localToWorld.MultiplyPoint3x4(localVerts[0]);
		Vector3 max = min;

		foreach (var v in localVerts)
		{
			Vector3 worldVert = localToWorld.MultiplyPoint3x4(v);
			min = Vector3.Min(min, worldVert);
			max = Vector3.Max(max, worldVert);
		}

		Vector3 worldSize = max - min;
		result.worldSize = worldSize;

		// Determine dominant axis
		if (worldSize.x >= worldSize.y && worldSize.x >= worldSize.z)
			result.dominantAxis = DominantAxis.X;
		else if (worldSize.y >= worldSize.x && worldSize.y >= worldSize.z)
			result.dominantAxis = DominantAxis.Y;
		else
			result.dominantAxis = DominantAxis.Z;

		return result;
	}
}
