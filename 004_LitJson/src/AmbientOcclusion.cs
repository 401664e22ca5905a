/*
 * Bakes ambient occlusion into a texture. Renderers are rasterized into per-pixel positions and
 * normals, and a fixed set of weighted rays is cast from each pixel. The weighted fraction of rays
 * that hit nothing becomes the pixel's gray level. GetRays builds the rays around +Z, and
 * CalculateAmbientOcclusion rotates them onto each pixel's normal.
 */
using UnityEngine;

public class AmbientOcclusion : MonoBehaviour
{
	public struct WeightedRay
	{
		public float weight;
		public Vector3 direction;
	}

	private static WeightedRay[] GetRays(int numDivisions)
	{
		// The size is one quadrant grid of n*n, three mirrored copies of it, and five axis rays.
		// For n=2 that is 21.
		Vector3[] directions = new Vector3[numDivisions * numDivisions * 4 + 5];

		float div = numDivisions + 1;

		int k = 0;
		for (int p = 0; p < numDivisions; p++)
		{
			// z = (p+1)/(n+1) never reaches 0 or 1; n=2 gives 1/3 and 2/3. Using asin(z) as the
			// elevation makes cos(alpha) scale x and y so each direction has unit length.
			float z = ((float)(p+1)) / div;
			float alpha = Mathf.Asin(z);
			for (int q = 0; q < numDivisions; q++)
			{
				// beta stays strictly inside (0, π/2), which covers only the +x,+y quadrant; the
				// three loops below mirror it into the other quadrants.
				float beta = ((float)(q+1)) / div * (Mathf.PI / 2);
				directions[k].x = Mathf.Cos(alpha) * Mathf.Cos(beta);
				directions[k].y = Mathf.Cos(alpha) * Mathf.Sin(beta);
				directions[k].z = z;
				k++;
			}
		}

		int stopP = k;
		for (int p = 0; p < stopP; p++)
		{
			directions[k].x = directions[p].x;
			directions[k].y = -directions[p].y;
			directions[k].z = directions[p].z;
			k++;
		}

		for (int p = 0; p < stopP; p++)
		{
			directions[k].x = -directions[p].x;
			directions[k].y = directions[p].y;
			directions[k].z = directions[p].z;
			k++;
		}
		
		for (int p = 0; p < stopP; p++)
		{
			directions[k].x = -directions[p].x;
			directions[k].y = -directions[p].y;
			directions[k].z = directions[p].z;
			k++;
		}

		// The ±x and ±y axis rays are horizontal and get weight 0; the +z ray gets weight 1.
		directions[k].x = 1.0f;
		directions[k].y = 0.0f;
		directions[k].z = 0.0f;
		k++;
		directions[k].x = -1.0f;
		directions[k].y = 0.0f;
		directions[k].z = 0.0f;
		k++;
		directions[k].x = 0.0f;
		directions[k].y = 1.0f;
		directions[k].z = 0.0f;
		k++;
		directions[k].x = 0.0f;
		directions[k].y = -1.0f;
		directions[k].z = 0.0f;
		k++;
		directions[k].x = 0.0f;
		directions[k].y = 0.0f;
		directions[k].z = 1.0f;
		k++;
		
		WeightedRay[] rays = new WeightedRay[k];
		for (int p = 0; p < k; p++)
		{
			rays[p].direction = directions[p];
			// The weight is the cosine to +Z (the z component), so rays near the normal count
			// most.
			rays[p].weight = Vector3.Dot(Vector3.forward, directions[p]);
		}
		
		return rays;
	}

	public static void CalculateAmbientOcclusion(Renderer[] renderers, Rect[] rects, Texture2D ambient, int sampleCount, float rayLength)
	{
		RasterizedPixel[] rasterizedPixels = RasterizeWorldPosition.ComputePixels(renderers, rects, ambient.width, ambient.height);
		
		WeightedRay[] rays = GetRays(sampleCount);
		
		for (int j=0; j<ambient.height; j++)
		{
			for (int i=0; i<ambient.width; i++)
			{
				RasterizedPixel rasterizedPixel = rasterizedPixels[j*ambient.width + i];
				float t = 0.0f;
				float w = 0.0f;
				
				for (int p = 0; p < rays.Length; p++)
				{
					// FromToRotation maps +Z onto the pixel normal, so the hemisphere faces
					// outward from the surface.
					Vector3 rayVector = Quaternion.FromToRotation(Vector3.forward, rasterizedPixel.normal) * rays[p].direction;

					if (!Physics.Raycast(rasterizedPixel.position, rayVector, rayLength))
					{
						t += rays[p].weight;
					}
					
					w += rays[p].weight;
				}
				
				// t/w is in [0,1], with 1 meaning fully unblocked. w is always positive because
				// the +z ray adds weight 1.
				ambient.SetPixel(i, j, Color.white * (t/w));
			}
		}

		// Apply uploads the SetPixel changes to the texture.
		ambient.Apply();
	}
}
