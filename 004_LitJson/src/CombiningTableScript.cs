/*
 * Serializable table data: CombiningElement holds one row of level-gap and grade values plus
 * constants, and CombiningTableScript exposes its rows through GetAt.
 */
using UnityEngine;
using System;
using MySql.Data;

	
	[System.Serializable]
	public class CombiningElement:BaseTableElement 
	{
		public int m_iLevelGap;
		public float m_fSameGrade; 
		public float m_fOneGrade;
		public float m_fTwoGrade;
		public float m_fThreeGrade; 
		
		// 常量 
		public float m_fLevelGapStandard; 
		public int m_iLookConstant;
		public int m_iStatConstant;
    
   }
   
	[System.Serializable]
	public class CombiningTableScript: BaseTableObject 
	{
		public CombiningElement[] m_pCombiningData;
		
		public override BaseTableElement GetAt(int iTable,int iIndex)
		{
			// Indexes by iIndex alone; an index out of range throws.
			return (BaseTableElement) m_pCombiningData[iIndex];
		}
	};
