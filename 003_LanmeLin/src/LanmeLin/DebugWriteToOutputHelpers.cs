/*
 * Formats a Vector3 as comma-separated components with a given numeric format, two decimals by
 * default: (1, 2.5, −0.25) gives "1.00, 2.50, -0.25".
 */
using Microsoft.Xna.Framework;

namespace LanmeLin
{
    public static class DebugWriteToOutputHelpers
    {
        public static string VectorToString( Vector3 vec3, string format_str )
        {
            return vec3.X.ToString( format_str ) + ", " + vec3.Y.ToString( format_str ) + ", " + vec3.Z.ToString( format_str );
        }

        public static string VectorToString( Vector3 vec3 ) 
        {
            return VectorToString(vec3, "F2");
        }
    }
}
