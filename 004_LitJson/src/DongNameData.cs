/*
 * Serializable table row pairing a rectangle area with a dong name and a zone name.
 */
using System;
using UnityEngine;

[Serializable]
public class DongNameData : BaseTableElement
{
    public Rect Area;
    public string DongName;
    public string ZoneName;
}
