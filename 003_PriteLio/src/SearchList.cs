/*
 * Keeps a growable list of Transforms whose used length is iCount. iMaxList is the array size, and
 * it doubles as the list fills. Add appends, Insert moves an entry to the front without
 * duplicating it, and Sort orders entries by their Status distance. Init and Clear only reset the
 * count, so old references stay in the array until overwritten.
 */
using UnityEngine;

public class SearchList 
{
	public int			iMaxList	= 100;
	public Transform[] SearchedList = new Transform[100];
	public int			iCount		= 0;

	public void Insert(Transform	first)
	{
		if (iCount + 1 >= iMaxList)
		{
			Expand();
		}

		// Rebuilds the array with first at index 0 and the rest in their old order; if first was
		// already present, its old slot is dropped and the count stays the same.
		Transform[] reList	= new Transform[iMaxList];

		reList[0]	= first;
		int iCounter	= 1;

		bool bAdd = true;
		for (int i = 0; i < iCount; i++)
		{
			if (SearchedList[i] == first)
			{
				bAdd = false;
				continue;
			}
			reList[iCounter++]	= SearchedList[i];
		}
		SearchedList = reList;

		if (bAdd)
			iCount++;
	}

	public void Expand()
	{
		Transform[] reList	= new Transform[iMaxList * 2];

		for (int i = 0; i < iMaxList; i++)
			reList[i]	= SearchedList[i];

		iMaxList	*= 2;
		SearchedList =  reList;
	}

	public void Add(Transform	obj)
	{
		SearchedList[iCount] =  obj;
		++iCount;

		if (iCount >= iMaxList)
		{
			Expand();
		}
	}

	public void Init()
	{
		iCount	 =  0;
	}

	public void Clear()
	{
		iCount	=  0;
	}	

	public void Sort()
	{
		// Exchange sort by Status.fDistance, nearest first; every entry needs a Status component.
		for (int i = 0; i < iCount - 1; i++)
		{
			Status	Now1	= (SearchedList[i].GetComponent(typeof(Status)) as Status);
			
			for (int j = i + 1; j < iCount; j++)
			{
				Status	Now2	= (SearchedList[j].GetComponent(typeof(Status)) as Status);
				if ( Now1.fDistance > Now2.fDistance )
				{
					Transform	pTr;
					pTr							=  SearchedList[i];
					SearchedList[i]				=  SearchedList[j];
					SearchedList[j]				=  pTr;			
					Now1						=  Now2;
				}
			}
		}
	}

	public bool IsMember(Transform	tr)
	{
		for (int i = 0; i < iCount; i++)
		{
			if(SearchedList[i]	==	tr)
				return true;
		}
		return false;
	}
}
