/*
 * Builds a ribbon mesh that trails behind a blade. Each frame LateUpdate reads the world positions
 * of two end points and converts them to this object's local space. It then pushes
 * arc-interpolated edges plus the current edge into a fixed-length history in MeshData through
 * SetNewEdgeLine. That history becomes one vertex pair per edge on a mesh owned by a child object
 * that Init creates. Triangles, colors and UVs are built once in Init and uploaded on the first
 * LateUpdate. Init must run first; StartAnimating and StopAnimating then toggle enabled, which
 * decides whether LateUpdate runs.
 */
using UnityEngine;
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SwordTrailController : MonoBehaviour {

	public Transform topPoint;
	public Transform bottomPoint;
	public int trailLength = 30;
	/// <summary>
	/// Sets how far the top arc's center is pushed back: the midpoint between old and new top moves
	/// by (mod - d1) blade lengths, and the farther the center sits, the closer the arc stays to
	/// the straight chord.
	/// </summary>
	public float mod = 1.5f;

	Mesh mesh;
	/// <summary>
	/// Set by LateUpdate after the first upload of triangles, colors and UVs; StopAnimating resets
	/// it because mesh.Clear drops those buffers too.
	/// </summary>
	bool buffersUploaded;

	Vector3[]	vertices;
	int[]		triangles;
	Color[]		colors;
	Vector2[]	uvs;

	float[]     offsets;
	float[]     uvFactors;

    /// <summary>
    /// Edge history with the oldest edge at index 0 and the newest at the last index;
    /// SetNewEdgeLine shifts values toward 0 to append.
    /// </summary>
    public MeshInfo[] MeshData;

    public class MeshInfo{
        public Vector3 top = Vector3.up;
        public Vector3 bottom = Vector3.zero;
    }

    public Transform target;
    public void Init(bool emitFromStart){
        var go = SwordTrailManager.CreateSwordTrailObject();
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        
        mesh = (go.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
        
        // Every per-edge array gets trailLength entries and every per-vertex array twice that, so
        // edge i owns vertex 2i (top) and 2i+1 (bottom).
        MeshData = new MeshInfo[trailLength];               
        uvFactors = new float[trailLength];                 
        uvs = new Vector2[trailLength * 2];
        offsets = new float[trailLength];
        vertices = new Vector3[trailLength * 2];
        colors = new Color[trailLength * 2];
        // Sized for trailLength quads, but the loop below fills only trailLength - 1 segments, so
        // the last six indices stay 0 and form degenerate triangles that draw nothing.
        triangles = new int[(trailLength * 2) * 3];

        
        for(int i = 0 ; i < MeshData.Length ; ++i){
            MeshData[i] = new MeshInfo();            
        }
        
        for(int i = 0 ; i < MeshData.Length ; ++i){
            offsets[i] = 1f - (i + 1) / (float)((MeshData.Length) * 1f);
        }                       
        
        // Pushes trailLength default edges, leaving every entry at up/zero, the same values a new
        // MeshInfo already holds.
        for(int i = 0 ; i < MeshData.Length ; ++i){
            SetNewEdgeLine(Vector3.up, Vector3.zero);                                                                                      
        }
        
        for(int i = 0 ; i < MeshData.Length ; ++i){
            // Example with trailLength 30: edge 0 gets u = 1/30 and edge 29 gets u = 1.
            uvFactors[i] = (i + 1f) / (MeshData.Length);                                        
        }
            
        // Each pass writes four entries and the next pass overwrites two of them, so every edge
        // but the last ends with a half-gray top and a clear bottom, while the last edge keeps the
        // white top and u = 1 from the final pass.
        for(int j = 0 ; j < MeshData.Length - 1 ; j++){                                                                                                                               
                        
            colors[(j*2)] = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            colors[(j*2)+1] = new Color(0f, 0f, 0f, 0f);	                            
                    
            colors[(j*2)+2] = new Color(1f, 1f, 1f, 1f);
            colors[(j*2)+3] = new Color(0f, 0f, 0f, 0f);
                                                                                                
            uvs[j * 2] = new Vector2(uvFactors[j], 0);                                         
            uvs[j * 2 + 1] = new Vector2(uvFactors[j], 1);                                                                                                                             
                                    
            uvs[j*2 + 2] = new Vector2(1f, 0f);					
            uvs[j*2 + 3] = new Vector2(1f, 1f);                            
                        
            // Two triangles per segment j join edge j (vertices 2j, 2j+1) to edge j+1 (vertices
            // 2j+2, 2j+3).
            triangles[j*6] = j*2;                                     	                        
            triangles[j*6+1] = j*2+1;		                        
            triangles[j*6+2] = j*2+2;

            triangles[j*6+3] = j*2+2;
            triangles[j*6+4] = j*2+1;
            triangles[j*6+5] = j*2+3;                                                                                                
        }            
        
        // Because enabled decides whether LateUpdate runs, emitFromStart false keeps the trail
        // idle until StartAnimating.
        enabled = emitFromStart;                                                                           
    }

    void SetNewEdgeLine(Vector3 topPoint, Vector3 bottomPoint){
        // True after Init unless trailLength is changed later, in which case no edge is recorded.
        if(MeshData.Length == trailLength){
            for(int i = 0 ; i < MeshData.Length-1 ; ++i){
                MeshData[i].top = MeshData[i+1].top;
                MeshData[i].bottom = MeshData[i+1].bottom;
            }                                              
            MeshData[MeshData.Length-1].top = topPoint;
            MeshData[MeshData.Length-1].bottom = bottomPoint;     
        }
    }

 	public void StartAnimating(){
		// A missing end point destroys the whole GameObject at once instead of at frame end.
		if(topPoint == null || bottomPoint == null){			                       
            DestroyImmediate(this.gameObject);																		
            return;                 
        }                                         
        
        // Collapses the whole history onto the current edge so the first frame does not draw a
        // ribbon from stale positions; this is skipped when the trail is already running.
        if(!enabled){
            for(int i = 0 ; i < MeshData.Length ; ++i){
                MeshData[i].top = transform.InverseTransformPoint(topPoint.position);
                MeshData[i].bottom = transform.InverseTransformPoint(bottomPoint.position);
            }
            enabled = true;
        }                     
    }

	public void StopAnimating(){
        if(enabled){
            // Clearing removes the vertices along with the triangles, colors and UVs, which is why
            // buffersUploaded is reset here.
            if(mesh) {
                mesh.Clear();						
            }                       
            buffersUploaded = false;
            enabled = false;
        }
    }

	
	void LateUpdate()
	{
		if (topPoint == null || bottomPoint == null || this.transform == null)
		{
			Destroy(gameObject);
			return;
		}
		
		// Init put the mesh child at zero local position and identity rotation, so points in this
		// object's local space line up with the mesh.
		Vector3 topPointPos = transform.InverseTransformPoint(topPoint.position);
		Vector3 bottomPointPos = transform.InverseTransformPoint(bottomPoint.position);
    
		// Positive when the top keeps moving the way it moved between the last two edges and
		// negative when it turns back; it reduces the push-back of the arc centers below. Because
		// it reads index Length - 2, trailLength must be at least 2.
		float d1 = Vector3.Dot(topPointPos - MeshData[MeshData.Length - 1].top, MeshData[MeshData.Length - 1].top - MeshData[MeshData.Length - 2].top);
		// p steps through 0.2, 0.4, 0.6 and 0.8, adding four interpolated edges before the real
		// one, so the history advances five edges per frame.
		for (float p = 0.2f; p < 1; p += 0.2f)
		{
			// Each pass reads the last history entry, which the previous pass just replaced, so
			// every step arcs from the previous interpolated edge toward the new point rather than
			// from the frame's starting edge.
			Vector3 middle = ((MeshData[MeshData.Length - 1].top + topPointPos) * 0.5f) - (mod - d1) * (MeshData[MeshData.Length - 1].top - MeshData[MeshData.Length - 1].bottom);
			Vector3 dir = MeshData[MeshData.Length - 1].top - middle;
			Vector3 dirToTopPointPos = topPointPos - middle;

			// Slerp turns the offset to the old point toward the offset to the new point by
			// fraction p and blends their lengths, tracing an arc around middle.
			Vector3 tempV = Vector3.Slerp(dir, dirToTopPointPos, p);
			tempV += middle;

			// The bottom end uses the fixed factor 2 where the top uses mod.
			middle = ((MeshData[MeshData.Length - 1].bottom + bottomPointPos) * 0.5f) - (2 - d1) * (MeshData[MeshData.Length - 1].top - MeshData[MeshData.Length - 1].bottom);

			dir = MeshData[MeshData.Length - 1].bottom - middle;
			dirToTopPointPos = bottomPointPos - middle;

			Vector3 tempV2 = Vector3.Slerp(dir, dirToTopPointPos, p);
			tempV2 += middle;

			SetNewEdgeLine (tempV, tempV2);


		}
		
		SetNewEdgeLine (topPointPos, bottomPointPos);
		
		// The loop stops one short of the last edge and writes that edge during its final pass, so
		// all trailLength edges reach the vertex array.
		for(int i = 0 ; i < MeshData.Length-1 ; ++i)
		{
			vertices[i * 2] = MeshData[i].top;
			vertices[i * 2 + 1] = MeshData[i].bottom;
			
			if(i == MeshData.Length-2){										
				vertices[i*2+2] = MeshData[i+1].top;	                        
                vertices[i*2+3] = MeshData[i+1].bottom;	                                    															
			}
		}        
		
		// Vertices are assigned before triangles so the indices refer to existing vertices on the
		// first upload and after StopAnimating.
		mesh.vertices = vertices;
		if (!buffersUploaded)
		{
			mesh.triangles = triangles;
			mesh.colors = colors;
			mesh.uv = uvs;
			buffersUploaded = true;
		}
	}

}
