/*
 * Holds a style number, its text, background texture and color.
 */
using UnityEngine;

namespace Models
{
	public class NanoStyleDef
	{
		public int style;
		public string styleStr;
		public Texture2D backTexture;
		public Color styleColor;
	}
}
