using UnityEngine;

/// <summary>
/// A bundle download that may be answered from the cache: the same url at the same version is
/// fetched once and then served again; a new version, or a fetch that failed, fetches anew.
/// </summary>
public class WWWCached
{
	static System.Collections.Generic.Dictionary<string, WWW> ms_Cache = new System.Collections.Generic.Dictionary<string, WWW>();
	static System.Collections.Generic.Dictionary<string, int> ms_Versions = new System.Collections.Generic.Dictionary<string, int>();

	WWW m_WWW;
	public bool useLowPriorityDecompression;

	public WWWCached(string url, int version)
	{
		// A fetch that failed is not kept: the caller's retry fetches again.
		WWW cached;
		if (ms_Cache.TryGetValue(url, out cached) && ms_Versions[url] == version && cached.error == null)
		{
			m_WWW = cached;
			return;
		}
		m_WWW = new WWW(url);
		ms_Cache[url] = m_WWW;
		ms_Versions[url] = version;
	}

	public bool isDone { get { return m_WWW.isDone; } }
	// Still coming over the wire, as opposed to unpacking what has arrived.
	public bool isDownloading { get { return !m_WWW.isDone && m_WWW.progress < 1.0f; } }
	public float progress { get { return m_WWW.progress; } }
	public AssetBundle assetBundle { get { return m_WWW.assetBundle; } }
	public string error { get { return m_WWW.error; } }
}
