/*
 * Keeps at most three live warheads, one per slot. IsShootable returns the first slot that holds
 * no object, or -1 when all three are occupied; a warhead destroyed by Unity compares equal to
 * null, so its slot frees itself. AddWarHead destroys any object still in the chosen slot,
 * instantiates the prefab there and sets pParent before InitInfo. LoadEffect places hit effects in
 * the world with no parent, so they outlive the warhead.
 */
using UnityEngine;

public class cnWarHeadContainer : MonoBehaviour
{
	public GameObject[] pWarHead = new GameObject[3];

	public GameObject pWarHeadPrefab;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public int IsShootable()
	{
		int result = -1;
		for (int i = 0; i < 3; i++)
		{
			if (pWarHead[i] == null)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	public void AddWarHead(sWarheadInfo info)
	{
		if ((bool)pWarHead[info.iID])
		{
			Object.Destroy(pWarHead[info.iID]);
		}
		pWarHead[info.iID] = Object.Instantiate(pWarHeadPrefab, info.kStartPos, Quaternion.identity) as GameObject;
		cnWarHead cnWarHead = (pWarHead[info.iID].GetComponent(typeof(cnWarHead)) as cnWarHead);
		cnWarHead.pParent = this;
		cnWarHead.InitInfo(info);
	}

	public void ReceiveWarHeadAdd(CnEvent myEvent)
	{
		sWarheadInfo info = (sWarheadInfo)myEvent[1];
		AddWarHead(info);
	}

	public System.Collections.IEnumerator LoadEffect(int iNum, Vector3 pos, float scale)
	{
		AssetBundleRequest req;
		GameObject PEffect;
		req = EffectController.PreloadEffect(iNum);
		if (req != null)
		{
			while (!req.isDone)
			{
				yield return 0;
			}
		}
		PEffect = EffectController.InstantiateEffect(iNum, pos, Quaternion.identity);
		if ((bool)PEffect)
		{
			(PEffect.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController).SetParticleScale(scale);
		}
	}
}
