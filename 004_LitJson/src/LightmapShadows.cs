using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Edits the shadows baked into a terrain's lightmap when the overlay or the map editor moves,
/// adds or removes props. A prop's footprint is its renderers' bounds seen from above, mapped onto
/// the lightmap. PaintShadow darkens the footprint (keeping the texels it covered, so RestoreProp
/// can put them back); HealProp fills it with the light around it, wiping a baked shadow; a flatten
/// mask lifts masked texels toward that light. Edits reach the texture on FlushAll. Between
/// BeginDeferred and RunDeferred edits are queued and then run a few per frame.
/// </summary>
public static class LightmapShadows
{
	// How much light a painted prop shadow leaves.
	const float ShadowLight = 0.6f;
	const int DeferredPerFrame = 8;

	/// <summary>
	/// True while the map editor shows the edited lightmaps; ShowEdited turns it on.
	/// </summary>
	public static bool DisplayEdited = false;

	struct Area { public int x, y, width, height; }
	class Painted { public Terrain terrain; public Area area; public Color[] saved; }

	static Dictionary<Transform, Painted> s_painted = new Dictionary<Transform, Painted>();
	static Dictionary<Terrain, byte[]> s_maskRef = new Dictionary<Terrain, byte[]>();
	static Dictionary<Terrain, Vector2> s_maskSize = new Dictionary<Terrain, Vector2>();
	static List<Texture2D> s_dirty = new List<Texture2D>();
	static List<System.Action> s_deferred = null;

	public static void BeginDeferred()
	{
		s_deferred = new List<System.Action>();
	}

	/// <summary>
	/// Runs the queued edits a few per frame, then uploads the terrain's lightmap.
	/// </summary>
	public static IEnumerator RunDeferred(Terrain terrain)
	{
		List<System.Action> queue = s_deferred;
		s_deferred = null;
		if (queue == null)
			yield break;
		for (int i = 0; i < queue.Count; i++)
		{
			queue[i]();
			if ((i + 1) % DeferredPerFrame == 0)
				yield return null;
		}
		FlushAll();
	}

	public static void ShowEdited()
	{
		DisplayEdited = true;
		FlushAll();
	}

	public static void FlushAll()
	{
		foreach (Texture2D lm in s_dirty)
			if (lm != null) lm.Apply();
		s_dirty.Clear();
	}

	/// <summary>
	/// Forgets props and terrains that have been destroyed (a dong was unloaded).
	/// </summary>
	public static void PurgeDead()
	{
		List<Transform> dead = new List<Transform>();
		foreach (KeyValuePair<Transform, Painted> p in s_painted)
			if (p.Key == null || p.Value.terrain == null) dead.Add(p.Key);
		foreach (Transform t in dead) s_painted.Remove(t);
		List<Terrain> gone = new List<Terrain>();
		foreach (Terrain t in s_maskRef.Keys)
			if (t == null) gone.Add(t);
		foreach (Terrain t in gone) { s_maskRef.Remove(t); s_maskSize.Remove(t); }
	}

	public static void PaintShadow(Terrain terrain, Transform prop)
	{
		if (Defer(() => PaintShadow(terrain, prop))) return;
		Texture2D lm = Lightmap(terrain);
		if (lm == null || prop == null) return;
		Area area = Footprint(terrain, lm, prop, prop.position);
		Color[] saved = new Color[area.width * area.height];
		for (int y = 0; y < area.height; y++)
			for (int x = 0; x < area.width; x++)
			{
				Color c = lm.GetPixel(area.x + x, area.y + y);
				saved[y * area.width + x] = c;
				lm.SetPixel(area.x + x, area.y + y, new Color(c.r * ShadowLight, c.g * ShadowLight, c.b * ShadowLight, c.a));
			}
		s_painted[prop] = new Painted { terrain = terrain, area = area, saved = saved };
		Dirty(lm);
	}

	/// <summary>
	/// Puts back the texels a PaintShadow covered; a prop that was never painted is healed instead.
	/// </summary>
	public static void RestoreProp(Terrain terrain, Transform prop)
	{
		Painted p;
		if (prop == null || !s_painted.TryGetValue(prop, out p)) { HealProp(terrain, prop); return; }
		Texture2D lm = Lightmap(p.terrain);
		s_painted.Remove(prop);
		if (lm == null) return;
		for (int y = 0; y < p.area.height; y++)
			for (int x = 0; x < p.area.width; x++)
				lm.SetPixel(p.area.x + x, p.area.y + y, p.saved[y * p.area.width + x]);
		Dirty(lm);
	}

	public static void HealProp(Terrain terrain, Transform prop)
	{
		if (prop != null) HealPropAt(terrain, prop, prop.position);
	}

	/// <summary>
	/// Heals the footprint the prop had when it stood at position.
	/// </summary>
	public static void HealPropAt(Terrain terrain, Transform prop, Vector3 position)
	{
		if (Defer(() => HealPropAt(terrain, prop, position))) return;
		Texture2D lm = Lightmap(terrain);
		if (lm == null || prop == null) return;
		Area area = Footprint(terrain, lm, prop, position);
		Color light = RingAverage(lm, area);
		for (int y = 0; y < area.height; y++)
			for (int x = 0; x < area.width; x++)
				lm.SetPixel(area.x + x, area.y + y, light);
		s_painted.Remove(prop);
		Dirty(lm);
	}

	/// <summary>
	/// The prop moved from oldPosition: its old shadow is healed and a shadow painted where it is.
	/// </summary>
	public static void MoveShadow(Terrain terrain, Transform prop, Vector3 oldPosition)
	{
		HealPropAt(terrain, prop, oldPosition);
		PaintShadow(terrain, prop);
	}

	/// <summary>
	/// Lifts the lightmap toward its brightest light where the w x h mask is set: a mask byte of 255
	/// gives that light times mul, lower bytes blend in proportion.
	/// </summary>
	public static void FlattenMask(Terrain terrain, byte[] mask, int w, int h, float mul)
	{
		if (Defer(() => FlattenMask(terrain, mask, w, h, mul))) return;
		Texture2D lm = Lightmap(terrain);
		if (lm == null || mask == null || w <= 0 || h <= 0) return;
		Color light = Color.black;
		for (int y = 0; y < lm.height; y++)
			for (int x = 0; x < lm.width; x++)
			{
				Color c = lm.GetPixel(x, y);
				if (c.grayscale > light.grayscale) light = c;
			}
		light = new Color(Mathf.Clamp01(light.r * mul), Mathf.Clamp01(light.g * mul), Mathf.Clamp01(light.b * mul), light.a);
		for (int y = 0; y < lm.height; y++)
			for (int x = 0; x < lm.width; x++)
			{
				byte m = mask[(y * h / lm.height) * w + (x * w / lm.width)];
				if (m == 0) continue;
				lm.SetPixel(x, y, Color.Lerp(lm.GetPixel(x, y), light, m / 255f));
			}
		Dirty(lm);
	}

	/// <summary>
	/// Remembers the flatten mask a terrain was given, so the editor can show and save it.
	/// </summary>
	public static void SetFlattenMaskRef(Terrain terrain, byte[] mask, int w, int h)
	{
		if (terrain == null) return;
		s_maskRef[terrain] = mask;
		s_maskSize[terrain] = new Vector2(w, h);
	}

	static bool Defer(System.Action edit)
	{
		if (s_deferred == null) return false;
		s_deferred.Add(edit);
		return true;
	}

	static Texture2D Lightmap(Terrain terrain)
	{
		if (terrain == null || terrain.terrainData == null) return null;
		return terrain.terrainData.lightmap;
	}

	static void Dirty(Texture2D lm)
	{
		if (!s_dirty.Contains(lm)) s_dirty.Add(lm);
	}

	/// <summary>
	/// The texels under the prop's renderers (seen from above) when the prop stands at position;
	/// a prop without renderers covers one world unit.
	/// </summary>
	static Area Footprint(Terrain terrain, Texture2D lm, Transform prop, Vector3 position)
	{
		Bounds b = new Bounds(prop.position, Vector3.one);
		bool first = true;
		foreach (Component c in prop.GetComponentsInChildren(typeof(Renderer)))
		{
			Renderer r = (Renderer)c;
			if (first) { b = r.bounds; first = false; } else b.Encapsulate(r.bounds);
		}
		b.center += position - prop.position;
		Vector3 origin = terrain.transform.position;
		Vector3 size = terrain.terrainData.size;
		int x0 = Mathf.Clamp(Mathf.FloorToInt((b.min.x - origin.x) / size.x * lm.width), 0, lm.width);
		int x1 = Mathf.Clamp(Mathf.CeilToInt((b.max.x - origin.x) / size.x * lm.width), 0, lm.width);
		int y0 = Mathf.Clamp(Mathf.FloorToInt((b.min.z - origin.z) / size.z * lm.height), 0, lm.height);
		int y1 = Mathf.Clamp(Mathf.CeilToInt((b.max.z - origin.z) / size.z * lm.height), 0, lm.height);
		return new Area { x = x0, y = y0, width = x1 - x0, height = y1 - y0 };
	}

	/// <summary>
	/// The average of the texels on the ring just outside area: the light around a footprint.
	/// </summary>
	static Color RingAverage(Texture2D lm, Area area)
	{
		Color sum = Color.black;
		int n = 0;
		for (int y = area.y - 1; y <= area.y + area.height; y++)
			for (int x = area.x - 1; x <= area.x + area.width; x++)
			{
				bool inside = x >= area.x && x < area.x + area.width && y >= area.y && y < area.y + area.height;
				if (inside || x < 0 || y < 0 || x >= lm.width || y >= lm.height) continue;
				sum += lm.GetPixel(x, y);
				n++;
			}
		return n > 0 ? sum / n : Color.white;
	}
}
