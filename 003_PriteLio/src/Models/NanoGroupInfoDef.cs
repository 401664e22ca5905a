/*
 * Holds a nano group's name and its icon texture as plain data.
 */
using UnityEngine;

namespace Models
{
	public class NanoGroupInfoDef
	{
		public string NanoGroupName;
		public Texture2D NanoGroupIcon;
	}
}
