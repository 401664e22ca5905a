/*
 * Answers two questions from one asset: the cached version of a file, and whether a map cell
 * belongs to a zone type. Versions are searched by file name across seven Data lists. Zone tests
 * check flat arrays of x,y pairs, or a fixed range for the tutorial.
 */
using UnityEngine;

public class CachingManifest : ScriptableObject
{
	[System.Serializable]
	public class Data
	{
		public int version;
		public string fileName;
	}

	public static CachingManifest singleton;

	public Data[] m_CharacterCreation;
	public Data[] m_Tutorial;
	public Data[] m_CharacterSelection;
	public Data[] m_FreeZone;
	public Data[] m_FreeZoneComplete;
	public Data[] m_PaidZone;
	public Data[] m_PaidZoneComplete;
	public int[] m_PaidZoneCoordinates;

	/// <summary>
	/// Not serialized, so this list always comes from code and never from the asset. It holds flat
	/// x,y pairs, and (11,3) is the pair at indices 12 and 13.
	/// </summary>
	[System.NonSerialized]
	public int[] m_FreeZoneCoordinates = new int[] {
		10, 0, 10, 1, 10, 2,
		11, 0, 11, 1, 11, 2, 11, 3, 11, 4,
		12, 0, 12, 1, 12, 2, 12, 3, 12, 4,
		13, 0, 13, 1, 13, 2, 13, 3, 13, 4,
		14, 0, 14, 1, 14, 2, 14, 3,
		15, 0, 15, 1, 15, 2, 15, 3,
		14, 14, 14, 12, 15, 12
	};

	public bool HasDongInZoneType(int x, int y, ZoneType type)
	{
		switch(type)
		{
		case ZoneType.Tutorial:
			return IsTutorialZone(x, y);

		case ZoneType.FreeZone:
			return IsFreeZone(x, y);

		case ZoneType.PaidZone:
			return IsPaidZone(x, y);
		}

		// Any other ZoneType is never a zone here.
		return false;
	}

	public bool IsPaidZone(int x, int y)
	{
		return ContainsCoordinate(m_PaidZoneCoordinates, x, y);
	}

	public bool IsFreeZone(int x, int y)
	{
		return ContainsCoordinate(m_FreeZoneCoordinates, x, y);
	}

	public bool IsTutorialZone(int x, int y)
	{
		// Any cell with both coordinates at most 2, negatives included, counts as tutorial.
		return x <= 2 && y <= 2;
	}

	/// <summary>
	/// Lists are searched in this order and the first nonzero version wins. 0 means not found, so
	/// an entry whose version is 0 reads as missing.
	/// </summary>
	public int GetVersion(string fileName)
	{
		Data[][] lists = new Data[][] {
			m_CharacterCreation,
			m_Tutorial,
			m_CharacterSelection,
			m_FreeZone,
			m_FreeZoneComplete,
			m_PaidZone,
			m_PaidZoneComplete
		};

		foreach(Data[] list in lists)
		{
			int version = GetVersionInternal(list, fileName);
			if(version != 0)
				return version;
		}

		return 0;
	}

	private int GetVersionInternal(Data[] arr, string fileName)
	{
		foreach(Data data in arr)
		{
			if(data.fileName == fileName)
				return data.version;
		}

		return 0;
	}

	private static bool ContainsCoordinate(int[] coordinates, int x, int y)
	{
		// Steps two at a time, because even indices hold x and the next index holds its y.
		for(int i = 0; i < coordinates.Length; i += 2)
		{
			if(coordinates[i] == x && coordinates[i + 1] == y)
				return true;
		}

		return false;
	}
}
