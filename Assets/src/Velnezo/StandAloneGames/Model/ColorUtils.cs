using System;
using UnityEngine;

namespace Velnezo.StandAloneGames.Model
{
    /// <summary>
    /// Reads colours written as hex: "RRGGBB" (opaque) or "RRGGBBAA", with or without a leading "#".
    /// </summary>
    public static class ColorUtils
    {
        public static Color HexToColor(string hex)
        {
            hex = hex.TrimStart('#');
            string alpha = hex.Length == 8 ? hex.Substring(6, 2) : "FF";
            return new Color(HexByte(hex.Substring(0, 2)), HexByte(hex.Substring(2, 2)), HexByte(hex.Substring(4, 2)), HexByte(alpha));
        }

        private static float HexByte(string digits)
        {
            return Convert.ToByte(digits, 16) / 255f;
        }
    }
}
