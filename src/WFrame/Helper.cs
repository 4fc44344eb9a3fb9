using System.Globalization;
using UnityEngine;

namespace WFrame {
    /// <summary>
    /// Small conversions used by the popups.
    /// </summary>
    public class Helper {
        /// <summary>
        /// "#rrggbb" or "#rrggbbaa" (the '#' optional) to a colour; anything else gives white.
        /// </summary>
        public Color HexToColor(string hex) {
            if (string.IsNullOrEmpty(hex)) {
                return Color.white;
            }
            string s = hex.StartsWith("#") ? hex.Substring(1) : hex;
            uint value;
            if ((s.Length != 6 && s.Length != 8) || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)) {
                return Color.white;
            }
            if (s.Length == 6) {
                value = (value << 8) | 0xFF;
            }
            return new Color(
                ((value >> 24) & 0xFF) / 255f,
                ((value >> 16) & 0xFF) / 255f,
                ((value >> 8) & 0xFF) / 255f,
                (value & 0xFF) / 255f);
        }
    }
}
