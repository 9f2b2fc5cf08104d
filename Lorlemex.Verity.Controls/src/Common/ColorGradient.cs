/*
 * Turns a signed value into a display color. The value is clamped to -1..1, and zero gets a fixed
 * color of its own. Otherwise the sign picks the blue or red table and the magnitude picks an
 * entry in it. Table entries are packed 0xRRGGBB integers, which the int overload unpacks into an
 * opaque Avalonia Color.
 */
using Avalonia.Media;
using System;
namespace Lorlemex.Verity.Controls.Common
{
    public class ColorGradient
    {
        /// <summary>
        /// A linear gradient color set going from #F7F9FE (white) –> #154D7A (blue).
        /// </summary>
        public static readonly int[] WhiteToBlue = [
            0xF7F9FE, 0xF1F7FD, 0xECF4FC, 0xE7F1FB, 0xE1EFFA, 0xDCECF9, 0xD5E8F8, 0xD0E6F7, 0xCBE3F6, 0xC7E1F6, 0xC2DEF5, 0xBCDBF4, 0xB8D9F3, 0xB4D6F2, 0xB0D4F2, 0xACD2F1,
            0xA8D0F0, 0x97C7ED, 0x8CC1EB, 0x81BBEA, 0x76B5E8, 0x6BAFE6, 0x65ACE5, 0x61AAE4, 0x5DA7E3, 0x59A5E3, 0x55A3E2, 0x51A1E1, 0x4A9DE0, 0x459ADF, 0x4097DE, 0x3B94DE, 0x3692DD,
            0x3189D2, 0x2D84CB, 0x297EC4, 0x2579BD, 0x2273B5, 0x1E6EAE, 0x1D69A7, 0x1C66A2, 0x1B639E, 0x1A6099, 0x195D94, 0x18598D, 0x185689, 0x175485, 0x165180, 0x154E7C,
            0x154D7A ];
        public static readonly int[] WhiteToRed = [
            0xFCFCFF, 0xFCFBFD, 0xFDFAFC, 0xFDF9FA, 0xFEF8F9, 0xFEF7F7, 0xFFF6F5, 0xFFF1EF, 0xFFECEA, 0xFFE7E4, 0xFFE2DE, 0xFFDBD6, 0xFFD7D1, 0xFFD3CD, 0xFFCFC8, 0xFFCAC3,
            0xFFC6BF, 0xFFC0B8, 0xFFB4AB, 0xFEA99E, 0xFE9E92, 0xFE9285, 0xFE8172, 0xFE7D6D, 0xFE7868, 0xFE7463, 0xFE705F, 0xFE6C5A, 0xFE6553, 0xFE614D, 0xFE5C48, 0xFE5742,
            0xFE533D, 0xFE4C34, 0xFB442C, 0xF73D25, 0xF4351D, 0xF12D15, 0xEE260D, 0xE91B01, 0xE41A01, 0xDE1901, 0xD91901, 0xD31801, 0xCB1701, 0xC61701, 0xC21601, 0xBD1601,
            0xB81501, 0xB41401 ];
        /// <summary>
        /// Calculate a color based on a bias value between -1.0f and 1.0f
        /// </summary>
        /// <param name="value">Represent the direction and by how much white <> (blue|red)</param>
        /// <returns>Returns a Color</returns>
        public static Color GetColor(double value)
        {
            value = Math.Clamp(value, -1.0, 1.0);
            if (value == 0)
            { // White
                return GetColor(0xFCFCFF);
            }
            else if (value < 0)
            {
                // The magnitude is scaled to an index and truncated toward zero. With 50 entries,
                // -0.5 gives (int)(0.5 * 49) = 24, and -1 gives 49, the last entry.
                return GetColor(WhiteToBlue[(int)(Math.Abs(value) * (WhiteToBlue.Length - 1))]);
            }
            // Positive values use the same mapping, so 1.0 selects the last red entry.
            return GetColor(WhiteToRed[(int)(value * (WhiteToRed.Length - 1))]);
        }
        public static Color GetColor(int value)
        {
            // The bytes come back in machine order. On little-endian hardware index 0 is the
            // lowest byte, the blue channel, and the top byte is ignored, so alpha is always 255.
            byte[] RGB = BitConverter.GetBytes(value);
            return new Color(255, RGB[2], RGB[1], RGB[0]);
        }
    }
}
