using UnityEngine;

/// <summary>
/// Rasterizes renderers into a texture by their second UV set (the lightmap layout; the first set
/// when there is none): renderer i fills rects[i] of the texture, given in 0..1. Each covered texel
/// gets the world position and normal of the surface at its centre, the triangle and the renderer.
/// </summary>
public class RasterizeWorldPosition
{
	public static RasterizedPixel[] ComputePixels(Renderer[] renderers, Rect[] rects, int width, int height)
	{
		RasterizedPixel[] pixels = new RasterizedPixel[width * height];

		for (int r = 0; r < renderers.Length; r++)
		{
			MeshFilter filter = renderers[r].GetComponent(typeof(MeshFilter)) as MeshFilter;
			if (filter == null || filter.sharedMesh == null)
				continue;

			Mesh mesh = filter.sharedMesh;
			Vector3[] vertices = mesh.vertices;
			Vector3[] normals = mesh.normals;
			Vector2[] uvs = (mesh.uv2 != null && mesh.uv2.Length == vertices.Length) ? mesh.uv2 : mesh.uv;
			int[] triangles = mesh.triangles;
			Transform t = renderers[r].transform;
			Rect rect = rects[r];

			for (int k = 0; k + 2 < triangles.Length; k += 3)
			{
				int i0 = triangles[k], i1 = triangles[k + 1], i2 = triangles[k + 2];
				// Texel space of this renderer's rect.
				Vector2 a = ToTexel(uvs[i0], rect, width, height);
				Vector2 b = ToTexel(uvs[i1], rect, width, height);
				Vector2 c = ToTexel(uvs[i2], rect, width, height);
				float area = (b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y);
				if (Mathf.Abs(area) < 1e-8f)
					continue;

				int minX = Mathf.Max(0, Mathf.FloorToInt(Mathf.Min(a.x, Mathf.Min(b.x, c.x))));
				int maxX = Mathf.Min(width - 1, Mathf.CeilToInt(Mathf.Max(a.x, Mathf.Max(b.x, c.x))));
				int minY = Mathf.Max(0, Mathf.FloorToInt(Mathf.Min(a.y, Mathf.Min(b.y, c.y))));
				int maxY = Mathf.Min(height - 1, Mathf.CeilToInt(Mathf.Max(a.y, Mathf.Max(b.y, c.y))));

				for (int y = minY; y <= maxY; y++)
				{
					for (int x = minX; x <= maxX; x++)
					{
						// Barycentric weights of the texel centre.
						Vector2 p = new Vector2(x + 0.5f, y + 0.5f);
						float w1 = ((p.x - a.x) * (c.y - a.y) - (c.x - a.x) * (p.y - a.y)) / area;
						float w2 = ((b.x - a.x) * (p.y - a.y) - (p.x - a.x) * (b.y - a.y)) / area;
						float w0 = 1f - w1 - w2;
						if (w0 < 0f || w1 < 0f || w2 < 0f)
							continue;

						RasterizedPixel pixel;
						pixel.position = t.TransformPoint(vertices[i0] * w0 + vertices[i1] * w1 + vertices[i2] * w2);
						Vector3 n = (normals != null && normals.Length == vertices.Length)
							? normals[i0] * w0 + normals[i1] * w1 + normals[i2] * w2
							: Vector3.Cross(vertices[i1] - vertices[i0], vertices[i2] - vertices[i0]);
						pixel.normal = t.TransformDirection(n).normalized;
						pixel.triangle = k / 3;
						pixel.renderer = renderers[r];
						pixels[y * width + x] = pixel;
					}
				}
			}
		}

		return pixels;
	}

	static Vector2 ToTexel(Vector2 uv, Rect rect, int width, int height)
	{
		return new Vector2((rect.x + uv.x * rect.width) * width, (rect.y + uv.y * rect.height) * height);
	}
}
