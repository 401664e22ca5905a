/*
 * Builds a fading ribbon mesh that follows this object's position. Update samples the position
 * each frame and appends a point with its timestamp when enough distance or time has passed. It
 * then drops points older than trailLifetime and trims the oldest end to maxTrailLength, and
 * BuildTrailMesh turns the list into a strip with two vertices per point. The points and
 * timestamps lists stay parallel, oldest first, and every removal cuts both at the same index.
 * InitTrail, called from Start, must run before Update because it creates the child mesh object
 * and the reusable arrays.
 */
using UnityEngine;
using System.Collections.Generic;

public class FFRTrailSystem : CnBehaviour
{
	public float trailLifetime = 0.5f;
	public float trailWidth = 0.2f;
	public float trailAlpha = 1f;
	public bool simulateInWorldSpace = true;
	public Material trailMaterial;

	public enum SegmentSpacingMode { Distance, Time }
	/// <summary>
	/// Distance mode adds a point once the object is segmentDistance away from the last added
	/// point; Time mode adds one every segmentTimeStep seconds, even while standing still.
	/// </summary>
	public SegmentSpacingMode segmentSpacingMode = SegmentSpacingMode.Distance;

	public float segmentDistance = 0.05f;
	public float segmentTimeStep = 0.02f;
	public float maxTrailLength = 5f;
	/// <summary>
	/// When positive, a trail whose polyline is shorter than this is not drawn at all.
	/// </summary>
	public float minTrailLength = 0f;
	public float particleLifetime = 1f;
	public FFRParticleColorGradient fallbackColorGradient;
	
	/// <summary>
	/// Reference time for the colour gradient: a point's colour depends on how long after this time
	/// it was sampled, scaled by particleLifetime.
	/// </summary>
	public float particleBirthTime = 0f;
	private Mesh trailMesh;
	private MeshFilter mf;
	private MeshRenderer mr;
	private Transform trailTransform;
	private List<Vector3> points = new List<Vector3>();
	private List<float> timestamps = new List<float>();
	private Vector3 lastPoint;
	private float lastSegmentTime;
	private Vector3 initialPos = Vector3.zero;

	/// <summary>
	/// Cap on stored points; the arrays are sized from it, with two vertices per point and six
	/// triangle indices per quad between neighbours.
	/// </summary>
	private const int MAX_TRAIL_POINTS = 128;
	// Reusable arrays
	private Vector3[] vertices;
	private Color[] colors;
	private Vector2[] uvs;
	private int[] triangles;
	private int currentPointCount = 0;

	/// <summary>
	/// Five colour stops spread evenly over particle life, at 0, 0.25, 0.5, 0.75 and 1.
	/// </summary>
	public Color overrideColor1 = Color.white;
	public Color overrideColor2 = Color.white;
	public Color overrideColor3 = Color.white;
	public Color overrideColor4 = Color.white;
	public Color overrideColor5 = Color.white;
	
	public void InitTrail()
	{
		// The mesh sits on a child at the local origin, and BuildTrailMesh converts world points
		// through its worldToLocalMatrix so this transform is not applied twice.
		GameObject trailGO = new GameObject("TrailMesh", typeof(MeshFilter), typeof(MeshRenderer));
		trailGO.transform.parent = transform;
		trailGO.transform.localPosition = Vector3.zero;
		trailGO.transform.localRotation = Quaternion.identity;
		
		mf = (MeshFilter)trailGO.GetComponent(typeof(MeshFilter));
		mr = (MeshRenderer)trailGO.GetComponent(typeof(MeshRenderer));

		trailMesh = new Mesh();
		mf.mesh = trailMesh;
		mr.material = trailMaterial;
		mr.castShadows = false;
		mr.receiveShadows = false;
	    
		trailTransform = trailGO.transform;
	    
	    lastPoint = GetWorldPosition();
		lastSegmentTime = Time.time;
	    
	    // Preallocate arrays to avoid GC
		vertices = new Vector3[MAX_TRAIL_POINTS * 2];
		colors = new Color[MAX_TRAIL_POINTS * 2];
		uvs = new Vector2[MAX_TRAIL_POINTS * 2];
		triangles = new int[(MAX_TRAIL_POINTS - 1) * 6];

		initialPos = transform.position;
	}

	override public void Start() {
		InitTrail();
	}

	override public void Update() {

		Vector3 currentPos = GetWorldPosition();
		float time = Time.time;

		bool newSegment = false;
		if (segmentSpacingMode == SegmentSpacingMode.Distance)
		{
			if (Vector3.Distance(currentPos, lastPoint) >= segmentDistance)
				newSegment = true;
		}
		else if (segmentSpacingMode == SegmentSpacingMode.Time)
		{
			if ((time - lastSegmentTime) >= segmentTimeStep)
				newSegment = true;
		}

		// With no new point the frame returns early unless the oldest point has expired, so the
		// mesh from the last rebuild, colours included, stays unchanged until then.
		if (!newSegment){
			// always update the trail lifetime, even if no new segments are added
			if(timestamps.Count == 0 || time - timestamps[0] <= trailLifetime)
				return;
		}
		

		if (newSegment){
			points.Add(currentPos);
			timestamps.Add(time);
			if (points.Count > MAX_TRAIL_POINTS)
			{
				points.RemoveAt(0);
				timestamps.RemoveAt(0);
			}
			lastPoint = currentPos;
			lastSegmentTime = time;
		}
		// EXPIRE OLD POINTS
		int removeCount = 0;
		// Timestamps are appended in increasing order, so expired points form a prefix; counting
		// stops at the first live one and the whole prefix is cut at once.
		for (int i = 0; i < timestamps.Count; i++)
		{
			if (time - timestamps[i] > trailLifetime)
				removeCount++;
			else break;
		}
		if (removeCount > 0)
		{
			points.RemoveRange(0, removeCount);
			timestamps.RemoveRange(0, removeCount);
		}

		// TRIM TRAIL TO MAX LENGTH
		TrimTrailToMaxLength();

		// BUILD MESH
		BuildTrailMesh();
	}

	private Vector3 GetWorldPosition()
	{
		return simulateInWorldSpace ? transform.position : transform.localPosition;
	}

	/// <summary>
	/// Sums segment lengths from the newest point backwards and keeps the older end of the segment
	/// that crosses the limit, so the trail can exceed it by one segment. Example: five points 2
	/// apart with a limit of 5 give sums 2, 4, 6; at i = 2 trimIndex is 1, so only point 0 goes,
	/// leaving length 6.
	/// </summary>
	private void TrimTrailToMaxLength()
	{
		if (maxTrailLength <= 0f || points.Count < 2) return;

		float totalLength = 0f;
		for (int i = points.Count - 1; i > 0; i--)
		{
			float segLength = Vector3.Distance(points[i], points[i - 1]);
			totalLength += segLength;

			if (totalLength > maxTrailLength)
			{
				int trimIndex = i - 1;
				// trimIndex 0 means only the oldest point lies past the limit, and it stays as the
				// start of the crossing segment.
				if (trimIndex <= 0) break;
				points.RemoveRange(0, trimIndex);
				timestamps.RemoveRange(0, trimIndex);
				break;
			}
		}
	}

	private void BuildTrailMesh()
	{
		currentPointCount = points.Count;
		if (currentPointCount < 2)
		{
			trailMesh.Clear();
			return;
		}

		// MIN TRAIL LENGTH
		if (minTrailLength > 0)
		{
			float totalLength = 0f;

			for (int i = 1; i < currentPointCount; i++)
			{
				totalLength += Vector3.Distance(points[i], points[i - 1]);
			}

			// The mesh from the last frame is cleared and not rebuilt here.
			if (totalLength < minTrailLength)
			{
				trailMesh.Clear();
				return; // Skip mesh build this frame; no trail
			}
		}
		int vertIndex = 0;
		Matrix4x4 worldToLocal = trailTransform.worldToLocalMatrix;
		for (int i = 0; i < currentPointCount; i++)
		{
			Vector3 forward;
			if (i == 0)
				forward = (points[1] - points[0]);
			else if (i == currentPointCount - 1)
				forward = (points[i] - points[i - 1]);
			else
				forward = (points[i + 1] - points[i - 1]);

			forward.Normalize();
			// Width is taken perpendicular to both the travel direction and the world z axis, half
			// trailWidth per side; movement along z makes the cross product zero and both vertices
			// coincide.
			Vector3 side = Vector3.Cross(forward, Vector3.forward).normalized * trailWidth * 0.5f;

			// get how long the segment has existed
			float age = Time.time - timestamps[i];

			// fade: full opacity at birth, 0 at end of lifetime
			float lifeFade = Mathf.Clamp01(1f - (age / trailLifetime));

			// Example: with particleLifetime 1, a point sampled 0.6 s after particleBirthTime
			// blends overrideColor3 towards overrideColor4 at (0.6 - 0.5) / 0.25 = 0.4; with
			// trailLifetime 0.5, a point aged 0.2 s keeps 0.6 of its alpha.
			float particleLife = Mathf.Clamp01((timestamps[i] - particleBirthTime) / particleLifetime);
			
			Color baseColor;
			if (particleLife < 0.25f)
			{
				baseColor = Color.Lerp(overrideColor1, overrideColor2, particleLife / 0.25f);
			}
			else if (particleLife < 0.5f)
			{
				baseColor = Color.Lerp(overrideColor2, overrideColor3, (particleLife - 0.25f) / 0.25f);
			}
			else if (particleLife < 0.75f)
			{
				baseColor = Color.Lerp(overrideColor3, overrideColor4, (particleLife - 0.5f) / 0.25f);
			}
			else
			{
				baseColor = Color.Lerp(overrideColor4, overrideColor5, (particleLife - 0.75f) / 0.25f);
			}

			// Apply fade intensity to alpha
			baseColor.a *= lifeFade * trailAlpha;
			
			// vert positions
			Vector3 pointPos = points[i];
			if (!simulateInWorldSpace)
			{
				// Stored points are in the parent's space; convert them to world space first
				if (transform.parent != null)
					pointPos = transform.parent.TransformPoint(pointPos);
			}
            		
			vertices[vertIndex] = worldToLocal.MultiplyPoint(pointPos + side);
			vertices[vertIndex + 1] = worldToLocal.MultiplyPoint(pointPos - side);
			// v runs from 0 at the oldest point to 1 at the newest, e.g. 0.5 for the middle of
			// five points; u is 0 on one edge and 1 on the other.
			float t = (float)i / (float)(currentPointCount - 1);
			uvs[vertIndex] = new Vector2(0f, t);
			uvs[vertIndex + 1] = new Vector2(1f, t);
			
			// --- FADE COLORS (alpha-based) ---
			colors[vertIndex] = baseColor;
			colors[vertIndex + 1] = baseColor;

			vertIndex += 2;
		}

		int triIndex = 0;
		// Each quad joins vertices 2i, 2i+1, 2i+2 and 2i+3 of points i and i + 1; at the 128-point
		// cap this fills all 127 * 6 slots.
		for (int i = 0; i < currentPointCount - 1; i++)
		{
			int baseIndex = i * 2;
			
			// Triangle 1
			triangles[triIndex++] = baseIndex;
			triangles[triIndex++] = baseIndex + 2;
			triangles[triIndex++] = baseIndex + 1;
			
			// Triangle 2
			triangles[triIndex++] = baseIndex + 1;
			triangles[triIndex++] = baseIndex + 2;
			triangles[triIndex++] = baseIndex + 3;

		}

		// The whole preallocated arrays are assigned; unused triangle slots are zeroed so vertex
		// slots beyond currentPointCount, which hold values from earlier frames, are not drawn.
		System.Array.Clear(triangles, triIndex, triangles.Length - triIndex);
		trailMesh.vertices = vertices;
		trailMesh.colors = colors;
		trailMesh.uv = uvs;
		trailMesh.triangles = triangles;
	}
	
	/// <summary>
	/// Seeds one point at startPos and moves both spacing references there, so the next segment
	/// starts from startPos instead of bridging from the old trail; one point forms no quad, so the
	/// mesh is cleared.
	/// </summary>
	public void ResetTrail(Vector3 startPos)
	{
		points?.Clear();
		timestamps?.Clear();

		points.Add(startPos);
		timestamps.Add(Time.time);
		lastPoint = startPos;
		lastSegmentTime = Time.time;

		if (trailMesh != null)
			trailMesh.Clear();
	}
}
