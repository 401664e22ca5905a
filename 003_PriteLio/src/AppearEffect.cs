/*
 * Fades a character in over two seconds after Appear, or out over two seconds after Delete, then
 * removes it from the container matching its type. Start picks the type from which component is
 * present, and the fade writes alpha into a material cache built on first use.
 */
using UnityEngine;
using System.Collections;

public class AppearEffect : MonoBehaviour 
{
	private enum eCharacterType
	{
		eNPC,
		eUSER,
		eBUS,
		eNANO
	}

	int iType;
	
	void Start () 
	{
		// Checks run in order, so an object with several of these components takes the first
		// match; with none it is eNANO.
		if(GetComponent(typeof(cnAvatarStatus)))
		{
			iType = (int)eCharacterType.eUSER;
			return;
		}
		if(GetComponent(typeof(NpcAnimation)))
		{
			iType = (int)eCharacterType.eNPC;
			return;
		}
		if(GetComponent(typeof(cnBusMoveController)))
		{
			iType = (int)eCharacterType.eBUS;
			return;
		}
		iType = (int)eCharacterType.eNANO;
	}

	bool bAppear = false;
	bool bDelete = false;
	float fTimer = 0.0f;

	// fade targets, built lazily once
	private UnityEngine.Material[] fadeMats;
	private bool[] fadeHasColor;
	private bool[] fadeHasOutline;

	// on Appear
	public void Appear()
	{
		bAppear = true;
		fTimer = 2.0f;

		// Zero alpha at once so the character does not show opaque before the first Update.
		ApearFunc(0.0f);
	}
	
	// on Delete
	public void Delete()
	{
		bDelete = true;
		fTimer = 2.0f;
	}

	private void EnsureFadeCache()
	{
		// Built once, so renderers added later are not faded.
		if (fadeMats != null)
			return;
		Component[] renderers = GetComponentsInChildren(typeof(Renderer));
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		for (int i = 0; i < renderers.Length; i++)
		{
			Renderer r = (Renderer)renderers[i];
			Material[] ms = r.materials;
			for (int j = 0; j < ms.Length; j++)
			{
				if (ms[j] != null)
					list.Add(ms[j]);
			}
		}
		int n = list.Count;
		fadeMats = new Material[n];
		fadeHasColor = new bool[n];
		fadeHasOutline = new bool[n];
		for (int i = 0; i < n; i++)
		{
			Material m = (Material)list[i];
			fadeMats[i] = m;
			fadeHasColor[i] = m.HasProperty("_Color");
			fadeHasOutline[i] = m.HasProperty("_OutlineColor");
		}
	}

	void ApearFunc(float fAlpha)
	{
		// Non-bus ramps are halved: the final value 2 becomes 1, while a bus gets 2 on _Color.
		if (iType != (int)eCharacterType.eBUS)
			fAlpha *= 0.5f;
		EnsureFadeCache();
		// Outline alpha is capped at 1, e.g. a bus at 2 still gets 1.
		float oa = Mathf.Min(1.0f, fAlpha);
		for (int i = 0; i < fadeMats.Length; i++)
		{
			Material m = fadeMats[i];
			if (m == null) continue;
			if (fadeHasColor[i])
			{
				Color c = m.GetColor("_Color");
				c.a = fAlpha;
				m.SetColor("_Color", c);
			}
			if (fadeHasOutline[i])
			{
				Color o = m.GetColor("_OutlineColor");
				o.a = oa;
				m.SetColor("_OutlineColor", o);
			}
		}
	}

	void Update () 
	{
		// Appearing wins: a Delete during the fade-in only starts after it ends.
		if(bAppear)
		{
			fTimer -= Time.deltaTime;
			// E.g. fTimer 1.0 gives 0.5, halved to 0.25 for non-bus.
			float fAlpha = 1.0f - fTimer*0.5f;
			if(fTimer <= 0.0f)
			{
				fTimer = 0.0f;
				bAppear = false;

				fAlpha = 2.0f;
			}
		
			ApearFunc(fAlpha);
		}
		else if(bDelete)
		{
			fTimer -= Time.deltaTime;
			if(fTimer <= 0.0f)
			{
				fTimer = 0.0f;
				bAppear = false;

				Status stus = (GetComponent(typeof(Status)) as Status);
				
				// eNANO removes nothing from any container.
				if(iType == (int)eCharacterType.eNPC)
				{	
					NpcContainer.DeleteNpc(stus.iID);
				}
				else if(iType == (int)eCharacterType.eUSER)
				{
					UserContainer.DeletePlayer(stus.iID);
				}
				else if(iType == (int)eCharacterType.eBUS)
				{
					cnBusContainer.DeleteBus ((GetComponent(typeof(cnBusMoveController)) as cnBusMoveController).iD);
				}
			}
			else
			{
				// E.g. fTimer 1.0 gives 0.5, halved to 0.25 for non-bus.
				float fAlpha = fTimer*0.5f;
			
				ApearFunc(fAlpha);
			}
		}
	}
}
