/*
 * Turns six-digit hex colour strings into XNA colours and vectors, and converts between RGB and
 * HSV with every channel, hue included, in 0 to 1. The hex path builds each channel from two
 * digits through HexToInt, then lets Color produce the Vector3 or Vector4 form. The Vector3 and
 * Vector4 HSV overloads unpack into the float versions, and the Vector4 ones carry W through
 * untouched as alpha.
 */
using System;
using Microsoft.Xna.Framework;

namespace LanmeLin
{
    /// <summary>
    /// To find hexadecimal representation of the color, 
    /// visit http://www.endlessicons.com/color-codeset/ 
    /// and select your colour
    /// </summary>
    public static class ColourHelpers
    {
        /// <summary>
        /// Converts a hex "ff00cc" to a Colour
        /// </summary>
        public static Color HexTripletToColor(string hexTriplet)
        {
            // Any string that is not exactly six characters yields new Color() rather than an
            // exception.
            if (hexTriplet.Length != 6) { return new Color(); }

            // Each pair is high digit times 16 plus low digit; for "ff00cc" red is 15*16+15 = 255,
            // green is 0 and blue is 12*16+12 = 204.
            int r1 = HexToInt(hexTriplet[0]) * 16 + HexToInt(hexTriplet[1]);
            int g1 = HexToInt(hexTriplet[2]) * 16 + HexToInt(hexTriplet[3]);
            int b1 = HexToInt(hexTriplet[4]) * 16 + HexToInt(hexTriplet[5]);
            return new Color(r1, g1, b1);
        }

        /// <summary>
        /// Converts a hex ff00cc to a Colour
        /// </summary>
        public static Vector4 HexTripletToVec4(string hexTriplet)
        {
            return HexTripletToColor(hexTriplet).ToVector4();
        }

        /// <summary>
        /// Converts a hex ff00cc to a Colour
        /// </summary>
        public static Vector3 HexTripletToVec3(string hexTriplet)
        {
            return HexTripletToColor(hexTriplet).ToVector3();
        }

        /// <summary>
        /// Utility function for HexTripletToColor
        /// </summary>
        private static int HexToInt(char c)
        {
            if (c >= '0' && c <= '9')
            {
                return c - 48;  // '0'
            }
            if (c >= 'a' && c <= 'f')
            {
                return (c - 97) + 10;   //  'a'
            }
            if (c >= 'A' && c <= 'F')
            {
                return (c - 65) + 10;  // 'A'
            }
            // Characters outside 0-9, a-f and A-F count as 0 instead of failing, so a malformed
            // digit darkens that channel.
            return 0;
        }

        public static Vector3 RGBToHSV(Vector3 rgb)
        {
            return RGBToHSV(rgb.X, rgb.Y, rgb.Z);
        }

        public static Vector4 RGBToHSV(Vector4 rgba)
        {
            return new Vector4(RGBToHSV(rgba.X, rgba.Y, rgba.Z), rgba.W);
        }

        public static Vector3 RGBToHSV(float r, float g, float b)
        {
            float minVal = GeneralMathsHelpers.Min(r, g, b);
            float maxVal = GeneralMathsHelpers.Max(r, g, b);
            float delta;

            // Value and saturation calculations
            Vector3 hsv = new Vector3();
            hsv.Z = maxVal;  // Value

            // Black returns all zeros early, which also keeps the minVal / maxVal division below
            // from dividing by zero.
            if (maxVal < float.Epsilon) // .Z is maxVal
            {
                return new Vector3();
            }
            hsv.Y = 1 - (minVal / maxVal); // .Y is Saturation
            if (hsv.Y < float.Epsilon)
            {
                hsv.X = 0; // .X is Hue
                hsv.Z = minVal; // .Z is maxVal, equal to minVal here
                return hsv;
            }

            // Hue calculations
            delta = maxVal - minVal;  // .Z is maxVal
            // The largest channel picks the hue sector; for r=1, g=0.5, b=0 this gives (0.5-0)/1 =
            // 0.5, and the division by 6 below makes it about 0.083.
            if (r == maxVal) // .X is current Hue
            {
                hsv.X = (g - b) / delta;
            }
            else if (g == maxVal)
            {
                hsv.X = 2 + (b - r) / delta;
            }
            else
            {
                hsv.X = 4 + (r - g) / delta;
            }
            hsv.X /= 6; // .X is Hue
            // Red-dominant colours with g below b give a negative hue, which adding one brings
            // back into 0 to 1.
            if (hsv.X < 0)
            {
                hsv.X++;
            }

            return hsv;
        }

        public static Vector3 HSVToRGB(Vector3 hsv)
        {
            return HSVToRGB(hsv.X, hsv.Y, hsv.Z);
        }

        public static Vector4 HSVToRGB(Vector4 hsva)
        {
            return new Vector4(HSVToRGB(hsva.X, hsva.Y, hsva.Z), hsva.W);
        }

        public static Vector3 HSVToRGB(float h, float s, float v)
        {
            if (s < float.Epsilon)
            {
                return new Vector3(v, v, v);
            }

            // After scaling, any value of 6 or more or below 0 is reset to 0, so hue 1 lands in
            // the same sector as hue 0 and out-of-range hues are not wrapped.
            h *= 6; // sector h 0-5
            if ((h >= 6) || (h < 0))
            {
                h = 0;
            }

            int i = (int)Math.Floor(h);
            float f = h - i;
            float p = v * (1.0f - s);
            float q = v * (1.0f - (s * f));
            float t = v * (1.0f - (s * (1.0f - f)));
            Vector3 rgb = new Vector3();

            // Each sector arranges v, p, q and t; continuing the example, h=0.5 gives i=0, f=0.5,
            // p=0, t=0.5 and so (1, 0.5, 0) again.
            switch (i)
            {
                case 0:
                    rgb.X = v;
                    rgb.Y = t;
                    rgb.Z = p;
                    break;
                case 1:
                    rgb.X = q;
                    rgb.Y = v;
                    rgb.Z = p;
                    break;
                case 2:
                    rgb.X = p;
                    rgb.Y = v;
                    rgb.Z = t;
                    break;
                case 3:
                    rgb.X = p;
                    rgb.Y = q;
                    rgb.Z = v;
                    break;
                case 4:
                    rgb.X = t;
                    rgb.Y = p;
                    rgb.Z = v;
                    break;
                default:  // case 5:
                    rgb.X = v;
                    rgb.Y = p;
                    rgb.Z = q;
                    break;
            }

            return rgb;
        }
    }
}
