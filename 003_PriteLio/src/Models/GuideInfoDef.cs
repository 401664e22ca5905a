/*
 * Holds a guide's name and its icon texture as plain data.
 */
using UnityEngine;

namespace Models
{
	public class GuideInfoDef
	{
		public string GuideName;
		public Texture2D GuideIcon;
	}
}
