/*
 * Static helpers that turn text into numbers and colours and back. ParseColor handles the '#'
 * forms through ParseHex, and ColorToStr writes the eight-digit form that ParseColor reads back
 * with the same channel values.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace UIEdit
{
    public class TWHelper
    {
        public static int ParseHex(string p_String)
        {
            int ret = 0;

            // Any text that does not parse yields 0 instead of throwing: empty text, null, a
            // non-hex character, or more than eight digits (overflow).
            try
            {
                ret = Int32.Parse(p_String, NumberStyles.HexNumber, null);
            }
            catch (Exception) { }


            return ret;
        }

        // parse colors like #AARRGGBB, #RRGGBB or color name like white
        // 
        public static Color ParseColor(string p_Col)
        {
            if (p_Col == "")
                return Color.White;

            if (p_Col[0] == '#')
            {
                string fixedCol = p_Col.TrimStart('#');

                int val = ParseHex(fixedCol);

                // Six digits or fewer carry no alpha, so full opacity is forced: #FF0000 becomes
                // 0xFFFF0000, opaque red. Unparsable text becomes 0 and so opaque black.
                if (fixedCol.Length <= 6)
                    val |= unchecked((int)0xFF000000);

                // Each shift and byte cast takes one byte: alpha from bits 24-31, then red, green
                // and blue.
                return Color.FromArgb((byte)(val >> 24), (byte)(val >> 16), (byte)(val >> 8), (byte)val);
            }
            else
            {
                p_Col = p_Col.ToLower();

                if (p_Col == "black")
                    return Color.Black;

                if (p_Col == "white")
                    return Color.White;

                if (p_Col == "red")
                    return Color.Red;

                if (p_Col == "green")
                    return Color.Green;

                if (p_Col == "blue")
                    return Color.Blue;

                if (p_Col == "gray")
                    return Color.Gray;
            }

            // Names other than the six above fall through to black.
            return Color.Black;
        }

        // return a color string in the format like #AARRGGBB
        public static string ColorToStr(Color p_Col)
        {
            return String.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", p_Col.A, p_Col.R, p_Col.G, p_Col.B);
        }
    }
}
