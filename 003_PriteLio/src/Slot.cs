/*
 * Empty class with a parameterless constructor and no state.
 */
using System.Xml.Serialization;
using UnityEngine;


public class Slot
{
      
    public Slot()
    {
    }
}
