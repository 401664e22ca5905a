/*
 * Color utilities parse hex strings, scale 0–255 components to Unity's 0–1 range, darken colors
 * and pick a color for each nano type.
 */
using System.Globalization;
using UnityEngine;

namespace Helpers
{
    public class ColorHelper
    {
        public static Color Hex(string hex)
        {
            if (hex.StartsWith("#"))
            {
                hex = hex.Substring(1);
            }

            // Two hex digits are read per channel after an optional #, so "#FF8000" gives r 255, g
            // 128 and b 0. Fewer than six digits make Substring throw.
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            byte a = 255;
            
            // Alpha stays 255 unless exactly eight digits are given.
            if (hex.Length == 8)
            {
                a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
            }

            return new Color(r, g, b, a);
        }
        
        public static Color RGBToColor(Color _color)
        {
            // Each component is divided by 255, so 61 becomes about 0.24, and alpha stays at the
            // constructor's 1.
            return new Color(_color.r / 255, _color.g / 255, _color.b / 255);
        }
        
        public static Color DarkenColor(Color color, float percentage)
        {
            percentage = Mathf.Clamp01(percentage); // Make sure the percentage is between 0 and 1
            // A percentage of 0.25 scales r, g and b by 0.75 and keeps alpha.
            return new Color(color.r * (1 - percentage), color.g * (1 - percentage), color.b * (1 - percentage),
                color.a);
        }
        
        public static Color GetNanoTypeColor(int typeNum)
        {
            switch (typeNum)
            {
                case 2:
                    return Color.yellow;
                case 1:
                    return Color.red;
                case 0:
                    return RGBToColor(new Color(61f, 119f, 255f));
                default:
                    return Color.black;
            }
        }
    }
}
