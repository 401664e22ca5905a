/*
 * Shows a timed ground mark centred on kTargetPos. Start loads a shader and texture, then raycasts
 * down to the surface under the target. On a mesh collider it reuses that collider's mesh; on
 * terrain it builds a heightmap patch around the target. In both cases it sets a _TexGen matrix
 * that centres the texture on the target. Update destroys the object once fMaxTimer seconds have
 * run out.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MegaAttackMark : MonoBehaviour {
	public float scale = 1;
	public float maxDistance = 8;
	public float maxNegDistance = 1;
	public float offsetTerrain = 0.05f;
	public float offsetMesh = 0.07f;
	public int maxVertices = 6 * 256;
	private const float maxVertexDist = 0.70710677f;
	/// <summary>
	/// Read in Start, so it must be set before Start runs.
	/// </summary>
	public Vector3 kTargetPos;

	public float fMaxTimer = 5.0f;

	Texture2D m_Texture;
	Shader m_Shader;
	
	Mesh mesh;
	// Use this for initialization
	IEnumerator Start () {
		m_Shader = Shader.Find ("shadow");
 		if (!m_Shader)
		{
			// Shader not found: remove the mark
			Destroy (gameObject);
			yield break;
		}

		// Load the effect texture
		{
			AssetLoader.ResultHolder holder = new AssetLoader.ResultHolder();
 			holder.result = null;
			yield return AssetLoader.RequestLoad("Texture/mega_area_e01_1.dds", typeof(Texture2D), holder);
			if( holder.result != null ) {
				m_Texture = (Texture2D)holder.result;
			}else{
				// The same holder is reused for the fallback texture; if both loads fail, the
				// material gets no texture.
				yield return AssetLoader.RequestLoad("Texture/char_shadow.dds", typeof(Texture2D), holder);
				if( holder.result != null ) {
	 				m_Texture = (Texture2D)holder.result;
				}
			}
			if (m_Texture != null) {
				// Clamp keeps UVs outside 0..1 on the edge texels instead of repeating the texture
				// across the mesh.
				m_Texture.wrapMode = TextureWrapMode.Clamp;
			}
		}

		mesh = new Mesh();
		GetComponent<Renderer> ().enabled = true;
		GetComponent<Renderer> ().material = new Material (m_Shader);
		GetComponent<Renderer> ().material.mainTexture = m_Texture;

		var mf = (MeshFilter)GetComponent (typeof(MeshFilter));
		// Cleared first so that a miss, a Water-tagged mesh or any other collider type leaves
		// nothing drawn.
		mf.sharedMesh = null;

		RaycastHit hitInfo;
		// The ray starts maxNegDistance above the target and runs maxDistance down; with the
		// defaults it covers from 1 above to 7 below.
		if (Physics.Raycast (kTargetPos + Vector3.up * maxNegDistance, Vector3.down, out hitInfo, maxDistance)) {
			if (hitInfo.collider.GetType() == typeof(MeshCollider)) {
				var t = hitInfo.collider.transform;
				if (t.tag != "Water") {
					transform.position = t.position + Vector3.up * offsetMesh;
					transform.rotation = t.rotation;
					transform.localScale = t.lossyScale;

					Matrix4x4 lurf = transform.localToWorldMatrix;
					Matrix4x4 tg = Matrix4x4.identity;
					// Using the object's world x and z rows gives u = 0.5 + (worldX - target.x) /
					// scale. The target therefore maps to 0.5, and a square scale units wide spans
					// 0..1.
					tg.m00 = lurf.m00 / scale; tg.m01 = lurf.m01 / scale; tg.m02 = lurf.m02 / scale; tg.m03 = 0.5f - (kTargetPos.x - lurf.m03) / scale;
					tg.m10 = lurf.m20 / scale; tg.m11 = lurf.m21 / scale; tg.m12 = lurf.m22 / scale; tg.m13 = 0.5f - (kTargetPos.z - lurf.m23) / scale;
					GetComponent<Renderer>().material.SetMatrix("_TexGen", tg);

					mf.sharedMesh = ((MeshCollider)hitInfo.collider).sharedMesh;
				}
			} else if (hitInfo.collider.GetType() == typeof(TerrainCollider)) {
				transform.position = hitInfo.transform.position + Vector3.up * offsetTerrain;
				transform.rotation = hitInfo.transform.rotation;
				transform.localScale = Vector3.one;

				Vector3 knMegaPos = kTargetPos-transform.position;

				Matrix4x4 tg = Matrix4x4.identity;
				// Vertex x and z relative to this transform get the same mapping: u = 0.5 + (x -
				// knMegaPos.x) / scale.
				tg.m00 = 1f/scale; tg.m01 = 0; tg.m02 = 0; tg.m03 = 0.5f - knMegaPos.x / scale;
				tg.m10 = 0; tg.m11 = 0; tg.m12 = 1f/scale; tg.m13 = 0.5f - knMegaPos.z / scale;
				GetComponent<Renderer>().material.SetMatrix("_TexGen", tg);

				var tData = ((TerrainCollider)hitInfo.collider).terrainData;
				float stepXf = tData.size.x / (tData.heightmapWidth-1);
				float stepZf = tData.size.z / (tData.heightmapHeight-1);
				// These are heightmap indices covering the square, padded by one cell on each
				// side. Example: with size.x 500, width 513 (step about 0.977), knMegaPos.x 10 and
				// scale 1, minX = floor(9.73) - 1 = 8 and maxX = ceil(10.75) + 1 = 12.
				int minX = (int)Mathf.Floor((knMegaPos.x - scale * 0.5f) / stepXf) - 1;
				int minZ = (int)Mathf.Floor((knMegaPos.z - scale * 0.5f) / stepZf) - 1;
				int maxX = (int)Mathf.Ceil((knMegaPos.x + scale * 0.5f)/ stepXf) + 1;
				int maxZ = (int)Mathf.Ceil((knMegaPos.z + scale * 0.5f)/ stepZf) + 1;
				if (minX < 0) minX = 0;
				if (minZ < 0) minZ = 0;
				if (maxX > tData.heightmapWidth - 1) maxX = tData.heightmapWidth - 1;
				if (maxZ > tData.heightmapHeight - 1) maxZ = tData.heightmapHeight - 1;

				mf.sharedMesh = mesh;
				// Width and height are inclusive counts: 12 - 8 + 1 = 5 in that example.
				tData.GetSubMesh(minX, minZ, maxX-minX+1, maxZ-minZ+1, mesh);
			}
		}

		yield return 0;
	}

	void Update () {
		// Counts down from fMaxTimer, 5 seconds by default, and removes the mark once the timer
		// goes negative.
		fMaxTimer -= Time.deltaTime;
		if( fMaxTimer < 0.0f ) {
			Destroy(gameObject);
		}
	}
}
