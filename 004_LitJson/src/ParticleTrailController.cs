/*
 * Builds a ribbon mesh that trails this object's position from a fixed-length history of points.
 * Each point becomes a pair of vertices offset across the camera's right direction and twisted
 * around the direction of travel. Init must run before the first LateUpdate, because it creates
 * the mesh, sizes every array from trailLength, fills the history with the current position and
 * writes the fixed colors, UVs and triangles. Each LateUpdate pushes interpolated points through
 * SetNewEdgeLine and rebuilds the vertex positions.
 */
using UnityEngine;

public class ParticleTrailController : MonoBehaviour {		

    Mesh mesh;

    Color[] colors;
    Vector2[] uvs;
    Vector3[] vertices;
    int[] triangles;

    Vector3[] MeshData;
    float[] uvFactors;

	public float fHeight = 1.0f;		
	public int trailLength = 30;
	public float fTimes = 0.25f;
	public float fTeleportDist = 3.5f;
	public bool bUVScroll = false;		
	public bool bTeleportReset = false;
	
	private float dTime = 0;
	
	public void Init()
	{		
		mesh = new Mesh();
		(GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = mesh;

		MeshData = new Vector3[trailLength];
		
		uvFactors = new float[trailLength];
		uvs = new Vector2[trailLength*2];
		vertices = new Vector3[trailLength*2];
		
		colors = new Color[trailLength*2];
		triangles = new int[trailLength*6];
		
		for (int iLoop = 0; iLoop < MeshData.Length; iLoop++)
		{						
			SetNewEdgeLine(transform.position);
		}
		
		for (int iLoop = 0; iLoop < MeshData.Length; iLoop++)
		{						
			// U falls from 1 - 1/N at the oldest point to 0 at the newest; with N 30, index 0 gets
			// about 0.967.
			uvFactors[iLoop] = 1.0f - ((iLoop+1.0f) / (MeshData.Length));			
		}	    							
		
		int nVerticesIndex = 0;
		for (int iLoop = 0; iLoop < MeshData.Length -1; iLoop++)
		{			
			// Color and alpha ramp from 0 at the oldest point up to (N-2)/(N-1). Each step writes
			// four entries and the next overwrites two, so the final pair keeps the last step's
			// value.
			float lifeTime = iLoop/(MeshData.Length-1.0f);
			
			colors[iLoop*2] = new Color(lifeTime, lifeTime, lifeTime, lifeTime);		
			colors[(iLoop*2)+1] = new Color(lifeTime, lifeTime, lifeTime, lifeTime);
			colors[(iLoop*2)+2] = new Color(lifeTime, lifeTime, lifeTime, lifeTime);		
			colors[(iLoop*2)+3] = new Color(lifeTime, lifeTime, lifeTime, lifeTime);
						
			uvs[iLoop*2] = new Vector2(uvFactors[iLoop], 0);		
			uvs[iLoop*2+1] = new Vector2(uvFactors[iLoop], 1);							
			
			uvs[iLoop*2+2] = new Vector2(0, 0);		
			uvs[iLoop*2+3] = new Vector2(0, 1);							
			
			// Two triangles join each consecutive vertex pair; only (N-1)*6 of the N*6 entries are
			// written and the rest stay zero.
			triangles[iLoop*6] = nVerticesIndex;
			triangles[iLoop*6+1] = nVerticesIndex+1;
			triangles[iLoop*6+2] = nVerticesIndex+2;
			
			triangles[iLoop*6+3] = nVerticesIndex+2;
			triangles[iLoop*6+4] = nVerticesIndex+1;
			triangles[iLoop*6+5] = nVerticesIndex+3;	
			
			nVerticesIndex +=2;
		}

		dTime = 0;
	}
		
	/// <summary>
	/// Drops the oldest point at index 0 and appends Pt at the end. With bUVScroll the UV pairs
	/// shift the same way and the old first pair wraps to the end, so the texture moves one pair
	/// per call.
	/// </summary>
	private void SetNewEdgeLine(Vector3 Pt)
	{		
		Vector2 tempUV0;	//스크롤 되는 UV값이므로, 양끝에서 좌표값만 변경된다..
		Vector2 tempUV1;

		tempUV0 = uvs[0];
		tempUV1 = uvs[1];

		// mesh를 생성하는 정보들중 가장 뒷줄의 정보를 제거해 나간다.
        if (MeshData.Length == trailLength)
        {            
			for(int i = 0; i < MeshData.Length-1; ++i)
			{
				MeshData[i] = MeshData[i+1];
				
				if(bUVScroll)
				{
					uvs[i*2] = uvs[i*2+2];
					uvs[i*2+1] = uvs[i*2+2+1];
				}
			}
		
			MeshData[MeshData.Length - 1] = Pt;			
		}
		
		if(bUVScroll)
		{
			uvs[(MeshData.Length - 1)*2] = tempUV0;
			uvs[(MeshData.Length - 1)*2+1] = tempUV1;
		}
	}
	
	void Start () 
	{	
			
	}
	
	void LateUpdate () 
	{	
		// Resetting rotation keeps vertices, written relative to CurPt, aligned with world axes.
		transform.rotation = Quaternion.identity;
		
		if(transform == null)
		{
			Destroy(gameObject);
			return;
		}
			
		Vector3 CurPt = transform.position;
		Vector3 OldPt = MeshData[MeshData.Length-1];	//위치 정보가 증가해나가는 mesh의 마지막은
														//오래된 pt정보이다!!
		
		if(bTeleportReset)
		{
			// A jump longer than fTeleportDist (3.5 means a squared 12.25) collapses the whole
			// history onto the current point, so no ribbon spans the gap.
			if((CurPt - OldPt).sqrMagnitude > (fTeleportDist * fTeleportDist))
			{
				for (int iLoop = 0; iLoop < MeshData.Length; iLoop++)
				{
					MeshData[iLoop] = CurPt;
				}
				OldPt = CurPt;		
			}
		}
		{			
			// Inserts points at fTimes steps between the old and current positions, then the
			// current one: fTimes 0.25 adds 0.25, 0.5, 0.75 and CurPt, four points a frame; fTimes
			// must be above zero or the loop never ends.
			for (float iLoop = fTimes; iLoop < 1.0f; iLoop += fTimes)
			{			
				Vector3 NewPt = Vector3.Lerp(OldPt,CurPt,iLoop);
				SetNewEdgeLine(NewPt);			
			}
			SetNewEdgeLine(CurPt);						// old위치에 한번더 cur위치를 추가하여 계속 움직이는 효과
														// 새로운 위치가 추가되면 가장 old위치는 삭제한다.
			
			Vector3 axis = CurPt - OldPt;	// 실제 위치의 차이를 통해 움직이는 방향을 알아낸다.
			axis.Normalize();
			Vector3[] currentOffsetMesh = new Vector3[MeshData.Length];	// 현재 카메라 시점에서 바라보는 정면 axis에 수직한 평면
			dTime += Time.deltaTime;
			for (int iLoop = 0; iLoop < MeshData.Length; iLoop++)
			{
				// The offset twists once along the trail and spins 720 degrees per second of
				// accumulated dTime.
				Quaternion q = Quaternion.AngleAxis(iLoop / ((float)MeshData.Length - 1.0f) * 360 + (float)dTime * 720 , axis);
				currentOffsetMesh[iLoop] = q * Camera.mainCamera.transform.right;
			}			
			
			mesh.Clear();

			for (int iLoop = 0; iLoop < MeshData.Length - 1; iLoop++)
			{		
				
				int k = iLoop;
				
				vertices[iLoop*2] = MeshData[iLoop] + currentOffsetMesh[k] * (fHeight * 0.5f) - CurPt;
				vertices[iLoop*2+1] = MeshData[iLoop] - currentOffsetMesh[k] * (fHeight * 0.5f) - CurPt;

				if (iLoop == MeshData.Length - 2)
				{					

					k = iLoop + 1;
					vertices[iLoop*2+2] = MeshData[iLoop + 1] + currentOffsetMesh[k] * (fHeight * 0.5f) - CurPt;
					vertices[iLoop*2+3] = MeshData[iLoop + 1] + currentOffsetMesh[k] * (fHeight * 0.5f) - CurPt;
				}
			}
			mesh.vertices = vertices;			
            mesh.triangles = triangles;												
			mesh.colors = colors;				
			mesh.uv = uvs;			
		}				
	}
}
