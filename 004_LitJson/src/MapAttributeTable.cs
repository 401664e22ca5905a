/*
 * Each enabled terrain registers itself in a static table keyed by the 512-unit grid cell of its
 * position. The static GetAttributes and GetHeight methods route a world position through that key
 * to the owning terrain. Attributes come from one byte per heightmap sample, and heights come from
 * terrain sampling.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapAttributeTable : MonoBehaviour
{
	private struct DongLookup
	{
		public MapAttributeTable table;
		public Rect area;

		public DongLookup(MapAttributeTable t, Rect a)
		{
			table = t;
			area = a;
		}
	}

	public byte[] attributes;

	/// <summary>
	/// Shared by all instances: OnEnable adds and OnDisable removes, so two terrains in one
	/// 512-unit cell make Add throw.
	/// </summary>
	private static Dictionary<int,DongLookup> dongLookups = new Dictionary<int,DongLookup>();
	private Terrain terrain = null;
	private TerrainData t = null; // Terrain data
	private int id;

	private byte GetAttributesFromTable(Vector3 pos)
	{
		if (terrain == null)
			terrain = (Terrain)GetComponent(typeof(Terrain));
		if (t == null)
			t = terrain.terrainData;

		// World units between heightmap samples; a 512-wide terrain with 513 samples gives 1, so a
		// local x of 10.7 lands in tileX 10.
		float	cellsX = t.size.x / (t.heightmapWidth-1);
		float	cellsZ = t.size.z / (t.heightmapHeight-1);
		float	x = pos.x - transform.position.x;
		float	z = pos.z - transform.position.z;
	
		int		tileX = (int)Mathf.Floor(x / cellsX);
		int		tileZ = (int)Mathf.Floor(z / cellsZ);

		if ((tileX < 0) || (tileZ < 0) || (tileX > t.heightmapWidth-1) || (tileZ > t.heightmapHeight-1))
		{
			Debug.LogError("Trying to access out-of-bounds terrain ("+tileX+","+tileZ+").");
			return 0;
		}

		// Rows run along z, so attributes must hold heightmapWidth times heightmapHeight bytes.
		return attributes[tileX + tileZ * t.heightmapWidth];
	}

	private float GetSampleHeight(Vector3 pos)
	{
		if (terrain == null)
			terrain = (Terrain)GetComponent(typeof(Terrain));

		return terrain.SampleHeight(pos) + transform.position.y;
	}

	void OnEnable()
	{
		if (terrain == null)
			terrain = (Terrain)GetComponent(typeof(Terrain));
		if (t == null)
			t = terrain.terrainData;

		// Additionally, store information
		Rect	r = new Rect(
			transform.position.x,
			transform.position.z,
			t.size.x,
			t.size.z
		);
		DongLookup dl = new DongLookup(this, r);

		// Add dong to the lookup table
		id = GetDongId(transform.position);
		dongLookups.Add(id, dl);
	}

	void OnDisable()
	{
		dongLookups.Remove(id);
	}

	public static byte GetAttributes(Vector3 pos)
	{
		DongLookup dl = GetDongLookup(pos);
		if (dl.table == null)
			return 0;

		// Calculate the internal position and read attribute table
		return dl.table.GetAttributesFromTable(pos);
	}

	public static float GetHeight(Vector3 pos)
	{
		DongLookup dl = GetDongLookup(pos);
		if (dl.table == null)
			return -300.0f;

		// Calculate the internal position
		return dl.table.GetSampleHeight(pos);
	}

	/// <summary>
	/// Masking keeps negative cells in 16 bits: x 1030, z -5 gives cells 2 and -1, id
	/// (2&lt;&lt;16)|0xffff.
	/// </summary>
	private static int GetDongId(Vector3 pos)
	{
		// Dongs are all 512x512, so divide to get region x/z then merge them
		return ((Mathf.FloorToInt(pos.x / 512.0f) & 0xffff) << 16) | (Mathf.FloorToInt(pos.z / 512.0f) & 0xffff);
	}

	private static DongLookup GetDongLookup(Vector3 pos)
	{
		int id = GetDongId(pos);

		// Unregistered cells return a lookup with a null table, which callers test.
		if (dongLookups.ContainsKey(id) == false)
			return new DongLookup(null, new Rect());

		return dongLookups[id];
	}
}
