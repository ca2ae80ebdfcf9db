/*
 * Stores a cube's integer cell coordinates in a grid that is 200 wide on X and Z and 50 high on Y.
 * A cell is built from a Vector3 by flooring each component, from ints or from shorts. It offers
 * bounds checks and clamping, lookup of the neighbouring cell across whichever face a point
 * touches, component-wise min, max and arithmetic, and a flat array index. It is a struct, so
 * assigning or passing it copies the three coordinates.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using LanmeLin;

namespace ZombieDeathQuota
{
    public struct CanvasInt3
    {
        public int iX, iY, iZ;


        #region Constructors
        /// <summary>
        /// Flooring rounds toward negative infinity, so (-0.5, 1.9, 3.0) becomes (-1, 1, 3).
        /// ToCanvasInt3 casts instead, which rounds toward zero and would give (0, 1, 3).
        /// </summary>
        public CanvasInt3(Vector3 vec)
        {
            iX = (int)Math.Floor(vec.X);
            iY = (int)Math.Floor(vec.Y);
            iZ = (int)Math.Floor(vec.Z);
        }

        public CanvasInt3(int ix, int iy, int iz)
        {
            iX = ix;
            iY = iy;
            iZ = iz;
        }

        public CanvasInt3(short ix, short iy, short iz)
        {
            iX = ix;
            iY = iy;
            iZ = iz;
        }
        #endregion

        #region Public Methods
        public void Clear() { iX = 0; iY = 0; iZ = 0; }

        public Vector3 ToVec3() { return new Vector3(iX, iY, iZ); }

        
        public bool IsValidCanvasPosition()
        {            
            // The valid ranges are 0..199 on X and Z and 0..49 on Y, the same bounds the static
            // overload checks.
            return (this.iX >= 0) && (this.iY >= 0) && (this.iZ >= 0) && (this.iX < 200 ) && (this.iY < 50) && (this.iZ < 200);
        }

        public void MakePositionValid()
        {
            // The upper bounds passed are the last valid index on each axis (199, 49, 199),
            // matching IsValidCanvasPosition.
            iX = GeneralMathsHelpers.Range(iX, 0, 200 - 1);
            iY = GeneralMathsHelpers.Range(iY, 0, 50 - 1);
            iZ = GeneralMathsHelpers.Range(iZ, 0, 200 - 1);
        }


        #region Collisions
        /// <summary>
        /// Is the position inside the unit cube space
        /// </summary>
        private bool HACKDONOTUSE_IsCollidingVolume(Vector3 pos)
        {
            
            return (pos.X >= 0) && (pos.X <= 1f) && (pos.Y >= 0) && (pos.Y <= 1f) && (pos.Z >= 0) && (pos.Z <= 1f);

        }

        private bool IsCollidingWithTop(Vector3 pos)
        {
            pos -= ToVec3();

            if (false == HACKDONOTUSE_IsCollidingVolume(pos)) return false;


            return false;
        }

        

        /// <summary>
        /// Finds the neighbouring cube on the side the position touches
        /// </summary>
        public bool IsCollidingWithAnySideGetNeighbour(Vector3 pos, ref CanvasInt3 neighbour, ref CD_CubeFace faceCol)
        {
            // Moves the point into this cube's local space, so that the cube spans 0..1 on each
            // axis. If the point lies outside that volume, the method returns false and leaves
            // both ref arguments untouched.
            pos -= ToVec3();

            // is this tiny cube overlapping with this unit cube's 
            // parent volume at all
            if (false == HACKDONOTUSE_IsCollidingVolume(pos)) return false;

            // The defaults are kept when the point is inside the cube but not within 0.0001 of any
            // face. In that case the method returns false, with neighbour equal to this cell.
            neighbour = this;
            faceCol = CD_CubeFace.NoValidNeighbour;

            // is it colliding with left side (x=0)
            if (pos.X < 0.0001f) 
            {
                // Faces are tested in the order -X, +X, -Y, +Y, -Z, +Z, and the first match wins,
                // so a point on an edge or corner reports only one face. For example, cell
                // (10,2,5) and point (10.00005, 2.5, 5.5) give neighbour (9,2,5), face NegativeX
                // and true. Off the grid, face and neighbour are still set but false is returned.
                neighbour.iX -= 1;
                faceCol = CD_CubeFace.NegativeX;
                return neighbour.IsValidCanvasPosition();
            }
            // is it colliding with right side (x=1)
            if (pos.X > 0.9999f)
            {
                neighbour.iX += 1;
                faceCol = CD_CubeFace.PositiveX;
                return neighbour.IsValidCanvasPosition();
            }
            // is it colliding with bottom side (y=0)
            if (pos.Y < 0.0001f)
            {
                neighbour.iY -= 1;
                faceCol = CD_CubeFace.NegativeY;
                return neighbour.IsValidCanvasPosition();
            }
            // is it colliding with top side (y=1)
            if (pos.Y > 0.9999f)
            {
                neighbour.iY += 1;
                faceCol = CD_CubeFace.PositiveY;
                return neighbour.IsValidCanvasPosition();
            }
            // is it colliding with front side (z=0)
            if (pos.Z < 0.0001f)
            {
                neighbour.iZ -= 1;
                faceCol = CD_CubeFace.NegativeZ;
                return neighbour.IsValidCanvasPosition();
            }
            // is it colliding with back side (z=1)
            if (pos.Z > 0.9999f)
            {
                neighbour.iZ += 1;
                faceCol = CD_CubeFace.PositiveZ;
                return neighbour.IsValidCanvasPosition();
            }

            return false;
        }


        public static CD_CubeFace GetNeighboursFace(int direction_ix, int direction_iy, int direction_iz)
        {
            // Takes the direction from a cube to its neighbour and returns the neighbour's face
            // that points back. For example, (-1,0,0) puts the neighbour on the -X side, so its
            // PositiveX face touches. X is tested before Y and Z, so (1,1,0) yields NegativeX, and
            // components other than -1 or +1, such as (2,0,0), yield NoValidNeighbour.
            if (direction_ix == 0 && direction_iy == 0 && direction_iz == 0) return CD_CubeFace.NoValidNeighbour;
            if (direction_ix == -1) return CD_CubeFace.PositiveX;
            if (direction_ix == +1) return CD_CubeFace.NegativeX;
            if (direction_iy == -1) return CD_CubeFace.PositiveY;
            if (direction_iy == +1) return CD_CubeFace.NegativeY;
            if (direction_iz == -1) return CD_CubeFace.PositiveZ;
            if (direction_iz == +1) return CD_CubeFace.NegativeZ;

            return CD_CubeFace.NoValidNeighbour;
           
        }
        #endregion

        #endregion

        #region Static Methods

        /// <summary>
        /// The component-wise minimum and maximum of two cells give the low and high corners of the
        /// cell box that encloses both.
        /// </summary>
        public static CanvasInt3 Min(CanvasInt3 a1, CanvasInt3 a2)
        {
            return new CanvasInt3(Math.Min(a1.iX, a2.iX),
                                Math.Min(a1.iY, a2.iY),
                                Math.Min(a1.iZ, a2.iZ));
        }

        public static CanvasInt3 Max(CanvasInt3 a1, CanvasInt3 a2)
        {
            return new CanvasInt3(Math.Max(a1.iX, a2.iX),
                                Math.Max(a1.iY, a2.iY),
                                Math.Max(a1.iZ, a2.iZ));
        }

        public static CanvasInt3 Min(CanvasInt3 a1, CanvasInt3 a2, CanvasInt3 a3)
        {
            int x = GeneralMathsHelpers.Min(a1.iX, a2.iX, a3.iX);
            int y = GeneralMathsHelpers.Min(a1.iY, a2.iY, a3.iY);
            int z = GeneralMathsHelpers.Min(a1.iZ, a2.iZ, a3.iZ);

            return new CanvasInt3(x, y, z);
        }

        public static CanvasInt3 Max(CanvasInt3 a1, CanvasInt3 a2, CanvasInt3 a3)
        {
            int x = GeneralMathsHelpers.Max(a1.iX, a2.iX, a3.iX);
            int y = GeneralMathsHelpers.Max(a1.iY, a2.iY, a3.iY);
            int z = GeneralMathsHelpers.Max(a1.iZ, a2.iZ, a3.iZ);

            return new CanvasInt3(x, y, z);
        }
       

        /// <summary>
        /// Neither Subtract nor Add checks the result against the grid bounds, so the result may be
        /// an invalid position.
        /// </summary>
        public static CanvasInt3 Subtract(CanvasInt3 a1, CanvasInt3 a2)
        {
            return new CanvasInt3(a1.iX - a2.iX, a1.iY - a2.iY, a1.iZ - a2.iZ);
        }

        public static CanvasInt3 Add(CanvasInt3 a1, CanvasInt3 a2)
        {
            return new CanvasInt3(a1.iX + a2.iX, a1.iY + a2.iY, a1.iZ + a2.iZ);
        }


        /// <param name="vec"></param>
        /// <returns>Canvas Integer Position</returns>
        public static CanvasInt3 ToCanvasInt3(Vector3 vec)
        {
            // Truncating, so negative fractions round up toward zero rather than down as the
            // Vector3 constructor does.
            return new CanvasInt3((int)vec.X, (int)vec.Y, (int)vec.Z);
        }

        /// <summary>
        /// Takes the cell by ref, so the struct is not copied; the bounds are the same as in the
        /// instance method.
        /// </summary>
        public static bool IsValidCanvasPosition(ref CanvasInt3 canvasInt3)
        {
            return (canvasInt3.iX >= 0) && (canvasInt3.iY >= 0) && (canvasInt3.iZ >= 0) && (canvasInt3.iX < 200) && (canvasInt3.iY < 50) && (canvasInt3.iZ < 200);
        }
        #endregion

        #region Internal Methods
        internal void Set(Vector3 vec)
        {
            iX = (int)Math.Floor(vec.X);
            iY = (int)Math.Floor(vec.Y);
            iZ = (int)Math.Floor(vec.Z);
        }

        internal void Set(CanvasInt3 canvasI3)
        {
            iX = canvasI3.iX;
            iY = canvasI3.iY;
            iZ = canvasI3.iZ;
        }

        internal BoundingBox GetBoundingBox()
        {
            Vector3 vec = ToVec3();
            // The cell occupies the unit box from its integer corner to that corner plus one on
            // each axis.
            return new BoundingBox(vec, vec + Vector3.One);
        }

        internal Vector3 GetCenteOfCubeVec3()
        {
            // For example, cell (3,0,7) has its centre at (3.5, 0.5, 7.5).
            return ToVec3() + new Vector3(0.5f, 0.5f, 0.5f);
        }

        internal bool IsEqualTo(CanvasInt3 canvasInt3)
        {
            return (canvasInt3.iX == iX && canvasInt3.iY == iY && canvasInt3.iZ == iZ);
        }

        #endregion

        public static float HackDistance(CanvasInt3 a1, CanvasInt3 a2)
        {
            int dx = a1.iX - a2.iX;
            int dy = a1.iY - a2.iY;
            int dz = a1.iZ - a2.iZ;

            // This is the Euclidean distance measured in cells; for example, (0,0,0) and (3,4,0)
            // are 5 apart.
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }


        public int HackHashIndex()
        {
            // 40000 is 200 × 200, so X varies fastest, then Z, then Y. For example, (1,2,3) maps
            // to 1 + 600 + 80000 = 80601. Valid cells map uniquely into 0..1,999,999.
            return iX + iZ * 200 + 40000 * iY;
        }

        private string ToString()
        {
            return "" + iX + ", " + iY + ", " + iZ;
        }
    }
}
