/*
 * Holds the block and lighting state of one level on a 200×50×200 cell grid. It keeps a byte per
 * cell for the block type and a float per cell for how much ambient light reaches it, both stored
 * in flat arrays. The arrays are filled from level data, along with the monster spawn points and
 * the subset of them that sit in dark cells. Once loaded, the grid answers emptiness queries,
 * pushes bodies out of solid cubes, blends light between neighbouring cells, walks rays cell by
 * cell to find the first solid cube, and finds floor spots in a short vertical column. Pickup-item
 * cells placed during play are recorded so they can be reverted when a level resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using LanmeLin;
using ZDQContentPipelineFiles;

namespace ZombieDeathQuota
{
    public class WorldCubes
    {
        public const int MaximumNumVoxels = 130000;

        /// <summary>
        /// Grid size in cells. Cell (x, y, z) lives at flat index x + z·200 + y·200·200, so X
        /// varies fastest, then Z, then Y.
        /// </summary>
        public const int CanvasDimensionsX = 200;
        public const int CanvasDimensionsY = 50;
        public const int CanvasDimensionsZ = 200;

        /// <summary>
        /// Float copies of the grid size, used where world positions are compared against the
        /// canvas edges without a cast.
        /// </summary>
        public const float CanvasDimensionsXF = 200f;
        public const float CanvasDimensionsYF = 50f;
        public const float CanvasDimensionsZF = 200f;

        /// <summary>
        /// Equals 200 × 50 × 200, so every in-range cell maps to an index below this size. The
        /// largest in-range index is 199 + 199·200 + 49·40000 = 1,999,999.
        /// </summary>
        public const int SpatialLookupArraySize = 2000000;

        /// <summary>
        /// One block type per cell, stored as the byte value of ZombieLevelBlockTypeLookup and
        /// indexed through ConvertSpatialIndex.
        /// </summary>
        public byte[] voxelSpatialLookup;

        /// <summary>
        /// Null until Initialise_Cubes or InitialiseLoadContent fills it.
        /// </summary>
        public CanvasInt3[] monsterSpawnPositions = null;
        /// <summary>
        /// Per-cell ambient light amount in the same flat layout as voxelSpatialLookup. 0 means no
        /// light and 1 means full light; the loader scales stored bytes into this range.
        /// </summary>
        public float[] lightTransferSpatialLookup;

        /// <summary>
        /// Spawn points whose raw light value is below 128. Only BuildDarkSpawnLocationsList2 fills
        /// it, and it stays null until level content is loaded.
        /// </summary>
        public CanvasInt3[] darkMonsterSpawnPositions = null;

        /// <summary>
        /// Flat indices of cells turned into pickup items, so they can be emptied again on reset.
        /// There are 70 slots, and numItemsInPickupItemsToClearList counts the ones in use.
        /// </summary>
        private int[] listOfPickupItemsToClear;
        private int numItemsInPickupItemsToClearList = 0;

        /// <summary>
        /// The horizontal plane y = 0, built from three points lying on it.
        /// </summary>
        private Plane seaLevelPlane;

        /// <summary>
        /// Allocates both full-size lookups up front, about 2 MB of bytes plus 8 MB of floats. The
        /// spawn arrays stay null until level data arrives.
        /// </summary>
        public WorldCubes()
        {
            voxelSpatialLookup = new byte[SpatialLookupArraySize];

            monsterSpawnPositions = null;

            lightTransferSpatialLookup = new float[SpatialLookupArraySize];

            darkMonsterSpawnPositions = null;

            listOfPickupItemsToClear = new int[70];
            numItemsInPickupItemsToClearList = 0;

            seaLevelPlane = new Plane(new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(1f, 0f, 1f));
        }

        /// <summary>
        /// Copies the given voxel bytes into the existing lookup from index 0; a shorter source
        /// leaves later cells untouched. Spawn points are copied into a new array.
        /// darkMonsterSpawnPositions is not rebuilt here.
        /// </summary>
        public void Initialise_Cubes(byte[] cubes_spatial_Lookup, CanvasInt3[] monster_spawn_positions)
        {
            cubes_spatial_Lookup.CopyTo(this.voxelSpatialLookup, 0);

            this.monsterSpawnPositions = new CanvasInt3[monster_spawn_positions.Length];
            monster_spawn_positions.CopyTo(this.monsterSpawnPositions, 0);
        }

        /// <summary>
        /// Copies light values from index 0 into the existing array; cells past the end of the
        /// source keep their previous values.
        /// </summary>
        public void Initialise_Lighting(float[] lighting)
        {
            lighting.CopyTo(this.lightTransferSpatialLookup, 0);
        }



        /// <summary>
        /// True only when each coordinate lies in 0..size-1 on its own axis. Callers use this
        /// before reads that must not fall back to a clamped edge cell.
        /// </summary>
        public bool IsValidIndex(short iX, short iY, short iZ)
        {
            if (iX < 0 || iX >= CanvasDimensionsX) return false;
            if (iY < 0 || iY >= CanvasDimensionsY) return false;
            if (iZ < 0 || iZ >= CanvasDimensionsZ) return false;

            return true;
        }

        public bool IsValidIndex(int iX, int iY, int iZ)
        {
            if (iX < 0 || iX >= CanvasDimensionsX) return false;
            if (iY < 0 || iY >= CanvasDimensionsY) return false;
            if (iZ < 0 || iZ >= CanvasDimensionsZ) return false;

            return true;
        }

        /// <summary>
        /// Clamps each coordinate to the nearest valid cell, so a coordinate off one side reads the
        /// edge cell on that axis.
        /// </summary>
        private void ValidateIndex_KeepAtEnds(ref short iX, ref short iY, ref short iZ)
        {
            if (iX < 0) iX = 0;
            else if (iX >= CanvasDimensionsX) iX = CanvasDimensionsX - 1;

            if (iY < 0) iY = 0;
            else if (iY >= CanvasDimensionsY) iY = CanvasDimensionsY - 1;

            if (iZ < 0) iZ = 0;
            else if (iZ >= CanvasDimensionsZ) iZ = CanvasDimensionsZ - 1;
        }

        /// <summary>
        /// Clamps first, so the result always lies inside the lookup arrays. For example, (-3, 60,
        /// 250) becomes (0, 49, 199), giving 0 + 199·200 + 49·40000 = 1,999,800.
        /// </summary>
        public int ConvertSpatialIndex(short iX, short iY, short iZ)
        {
            ValidateIndex_KeepAtEnds(ref iX, ref iY, ref iZ);

            return iX + (iZ * CanvasDimensionsX) + (iY * CanvasDimensionsX * CanvasDimensionsZ);
        }



        /// <summary>
        /// Coordinates off the canvas are clamped rather than rejected, so this reports the nearest
        /// edge cell. Use IsValidIndex first when off-canvas positions should be treated
        /// differently.
        /// </summary>
        public bool IsSpaceEmpty(short iX, short iY, short iZ)
        {
            int index = ConvertSpatialIndex(iX, iY, iZ);

            return voxelSpatialLookup[index] == ((byte)ZombieLevelBlockTypeLookup.Empty);
        }

        public bool IsSpaceEmpty(CanvasInt3 pos)
        {
            return IsSpaceEmpty((short)pos.iX, (short)pos.iY, (short)pos.iZ);
        }

        public bool IsSpaceEmpty(int iX, int iY, int iZ)
        {
            return IsSpaceEmpty((short)iX, (short)iY, (short)iZ);
        }

        /// <summary>
        /// block_type is written only when the cell is not empty; for an empty cell the caller's
        /// value is left as it was.
        /// </summary>
        public bool IsSpaceEmpty(short iX, short iY, short iZ, ref ZombieLevelBlockTypeLookup block_type)
        {
            int index = ConvertSpatialIndex(iX, iY, iZ);
            bool empty = voxelSpatialLookup[index] == ((byte)ZombieLevelBlockTypeLookup.Empty);

            if (!empty)
            {
                block_type = (ZombieLevelBlockTypeLookup)voxelSpatialLookup[index];
            }

            return empty;
        }

        /// <summary>
        /// The inverse of the overload above: true and the block type for a filled cell, false with
        /// block_type unchanged for an empty one.
        /// </summary>
        public bool IsSpaceFullGetCubeType(int iX, int iY, int iZ, ref ZombieLevelBlockTypeLookup block_type)
        {
            bool full = !IsSpaceEmpty((short)iX, (short)iY, (short)iZ, ref block_type);

            return full;
        }

        /// <summary>
        /// Reads the clamped cell, so an off-canvas position returns the type of the nearest edge
        /// cell.
        /// </summary>
        public ZombieLevelBlockTypeLookup GetCubeType(CanvasInt3 pos)
        {
            int index = ConvertSpatialIndex((short)pos.iX, (short)pos.iY, (short)pos.iZ);

            return (ZombieLevelBlockTypeLookup)voxelSpatialLookup[index];
        }




        /// <summary>
        /// Treats everything outside the canvas as open space.
        /// </summary>
        public bool IsSpaceEmptyOrOffCanvas(int ix, int iy, int iz)
        {
            if (this.IsValidIndex(ix, iy, iz) == false)
                return true;

            if (this.IsSpaceEmpty(ix, iy, iz))
                return true;


            return false;
        }

        
        /// <summary>
        /// Same test as IsSpaceFull: any non-empty block type counts, including pickup items, and
        /// off-canvas cells count as not full.
        /// </summary>
        public bool IsSpaceFullWithMostlyOpaqueCube(int ix, int iy, int iz)
        {
            if (this.IsValidIndex(ix, iy, iz) == false)
                return false;

            if (this.IsSpaceEmpty(ix, iy, iz))
                return false;

            
            return true;
        }

        public bool IsSpaceFull(int ix, int iy, int iz)
        {
            if (this.IsValidIndex(ix, iy, iz) == false)
                return false;

            if (this.IsSpaceEmpty(ix, iy, iz))
                return false;


            return true;
        }

        /// <summary>
        /// Unlike IsSpaceFull, off-canvas cells count as solid here. The light sampler relies on
        /// this to drop samples taken outside the grid.
        /// </summary>
        public bool IsSpaceFullWithMostlyOpaqueCube_Or_OffCanvas(int ix, int iy, int iz)
        {
            if (this.IsValidIndex(ix, iy, iz) == false)
                return true;

            if (this.IsSpaceEmpty(ix, iy, iz))
                return false;


            return true;
        }
        

        /// <summary>
        /// The byte coordinates widen to short and then go through the clamping conversion. Values
        /// above the grid size therefore write into an edge cell.
        /// </summary>
        public void SetCubeType(byte iX, byte iY, byte iZ, byte block_type)
        {
            int i = ConvertSpatialIndex(iX, iY, iZ);

            voxelSpatialLookup[i] = block_type;
        }

        /// <summary>
        /// Places a pickup item only in a valid, empty cell; it returns false and changes nothing
        /// otherwise. The flat index is recorded so ResetForNewLevel can empty the cell again.
        /// </summary>
        public bool SetCubeTypeToPickupItem(int iX, int iY, int iZ)
        {
            if (!IsValidIndex(iX, iY, iZ))
                return false;

            if (!IsSpaceEmpty(iX, iY, iZ))
                return false;
            
            byte block_type = (byte)ZombieLevelBlockTypeLookup.PickupItem;
            voxelSpatialLookup[ConvertSpatialIndex((short)iX, (short)iY, (short)iZ)] = block_type ;

            AddToClearPickupItemsList(ConvertSpatialIndex((short)iX, (short)iY, (short)iZ));

            return true;
        }

        /// <summary>
        /// When all 70 slots are used, further indices are not recorded. Those cells keep their
        /// pickup type through a reset.
        /// </summary>
        private void AddToClearPickupItemsList(int i)
        {
            if (numItemsInPickupItemsToClearList >= listOfPickupItemsToClear.Length)
                return;

            this.listOfPickupItemsToClear[this.numItemsInPickupItemsToClearList] = i;
            numItemsInPickupItemsToClearList++;
        }

        /// <summary>
        /// Each recorded cell is emptied only if it still holds a pickup item, so cells overwritten
        /// since then keep their new type. The slots are zeroed and the count returns to 0.
        /// </summary>
        private void ClearAllPickupItemsAndResetList()
        {
            for (int i = 0; i < numItemsInPickupItemsToClearList; i++)
            {
                int item = this.listOfPickupItemsToClear[i];
                this.SetPickupItemCubeBackToAnEmptySpace(item);
                listOfPickupItemsToClear[i] = 0;
            }

            numItemsInPickupItemsToClearList = 0;
        }

        public void SetPickupItemCubeBackToAnEmptySpace(CanvasInt3 pos)
        {
            int index = ConvertSpatialIndex((short)pos.iX, (short)pos.iY, (short)pos.iZ);

            SetPickupItemCubeBackToAnEmptySpace(index);
        }

        /// <summary>
        /// Ignores indices outside the lookup. A cell is changed only when it currently holds
        /// PickupItem, so calling this on any other block is harmless.
        /// </summary>
        public void SetPickupItemCubeBackToAnEmptySpace(int i)
        {
            if (i < 0 || i >= this.voxelSpatialLookup.Length)
                return; //invalid index

            if (voxelSpatialLookup[i] == ((byte)ZombieLevelBlockTypeLookup.PickupItem))
            {
                voxelSpatialLookup[i] = ((byte)ZombieLevelBlockTypeLookup.Empty);
            }
        }



        /// <summary>
        /// 0f is no light
        /// 1f is full light
        /// </summary>
        /// <param name="iX"></param>
        /// <param name="iY"></param>
        /// <param name="iZ"></param>
        /// <returns></returns>
        public float GetAmbientLightTransferAmount(int iX, int iY, int iZ)
        {
            // With no light array the method reports full light. Otherwise the coordinates are
            // clamped, so off-canvas queries return the light of the nearest edge cell.
            if (this.lightTransferSpatialLookup == null)
                return 1f;

            int spat_number = ConvertSpatialIndex((short)iX, (short)iY, (short)iZ);

            return lightTransferSpatialLookup[spat_number];
        }

        /// <summary>
        /// Flags positions on or beyond the X and Z edges, or at or above the top of the canvas.
        /// Positions below y = 0 are not flagged.
        /// </summary>
        private bool JetpackHack_IsOutOfBounds_NotIncludingDownwards(float xx, float yy, float zz)
        {
            if (xx <= 0f)
                return true;
            if (xx >= CanvasDimensionsXF)
                return true;

            if (yy >= CanvasDimensionsYF)
                return true;

            if (zz <= 0f)
                return true;
            if (zz >= CanvasDimensionsZF)
                return true;

            return false;
        }

        /// <summary>
        /// Bilinear blend of light over X and Z at a fixed height, returning full light (1) for
        /// positions the bounds check flags. Samples in solid or off-canvas cells are replaced by
        /// the first usable sample. If all four samples are unusable, the result is 0.
        /// </summary>
        public float GetAmbientLightTransferAmountFiltered(float xx, float yy, float zz)
        {
            if (JetpackHack_IsOutOfBounds_NotIncludingDownwards(xx, yy, zz))
                return 1f;

            //Bilinear filtering:

            float ffractionT = xx - ((int)(xx - 0.5f) + 0.5f); //3.9f - 3.5f;

            // Each fraction is measured from the cell centre at or below the point. For xx 3.9:
            // (int)(3.4) = 3, plus 0.5 gives 3.5, so the fraction is 0.4. For zz 7.2: (int)(6.7) +
            // 0.5 = 6.5, so the fraction is 0.7.
            float ffractionUpDown = zz - ((int)(zz - 0.5f) + 0.5f);

            ///////////////////////////////////////////////////////////////////////////

            float bridgeXLeft = xx;
            float bridgeYUp = yy;
            float bridgeZUp = zz;

            // Adding 1 selects the next cell, because the sampler subtracts 0.5 and truncates. xx
            // 3.9 samples cells 3 and 4, whose centres 3.5 and 4.5 bracket the point.
            float bridgeXRight = xx + 1;
            float bridgeZDown = zz + 1;


            float xyz_left_down = 0f;
            float xyz_right_down = 0f;

            float xyz_left_up = 0f;
            float xyz_right_up = 0f;

            bool c1, c2, c3, c4;

            // Each flag is true only when its cell is on the canvas and empty. The light value is
            // read in every case, but a false flag means that value must not be used.
            c1 = this.GetAmbientLightTransferAmount_Offset(bridgeXLeft, bridgeYUp, bridgeZUp, out xyz_left_down);
            c2 = this.GetAmbientLightTransferAmount_Offset(bridgeXRight, bridgeYUp, bridgeZUp, out xyz_right_down);
            c3 = this.GetAmbientLightTransferAmount_Offset(bridgeXLeft, bridgeYUp, bridgeZDown, out xyz_left_up);
            c4 = this.GetAmbientLightTransferAmount_Offset(bridgeXRight, bridgeYUp, bridgeZDown, out xyz_right_up);

            // The fallback is the first usable sample, tried in the order c1, c2, c3, c4.
            float backup_lightnot_in_bounds = 0f;
            if (c1)
                backup_lightnot_in_bounds = xyz_left_down;
            else if (c2)
                backup_lightnot_in_bounds = xyz_right_down;
            else if (c3)
                backup_lightnot_in_bounds = xyz_left_up;
            else if (c4)
                backup_lightnot_in_bounds = xyz_right_up;
            else
            {
                return 0f;
            }

            // Replacing unusable samples with the fallback keeps light stored for solid or
            // off-canvas cells out of the blend. A point next to a wall therefore takes its light
            // from the open side.
            if (!c1)
                xyz_left_down = backup_lightnot_in_bounds;

            if (!c2)
                xyz_right_down = backup_lightnot_in_bounds;

            if (!c3)
                xyz_left_up = backup_lightnot_in_bounds;

            if (!c4)
                xyz_right_up = backup_lightnot_in_bounds;

            // lerpbottom blends the two X samples in the lower Z cell, and lerptop blends them in
            // the upper Z cell. The final lerp mixes these two by the Z fraction.
            float lerpbottom = MathHelper.Lerp(xyz_left_down, xyz_right_down,  ffractionT);
            float lerptop    = MathHelper.Lerp(xyz_left_up,   xyz_right_up,    ffractionT);
            
            return MathHelper.Lerp(lerpbottom,
                                   lerptop,
                                   ffractionUpDown);
        }



        /// <summary>
        /// Trilinear version of the filtered sampler, blending eight cells across X, Y and Z.
        /// Unlike the bilinear version, it has no early bounds check, so it relies on the
        /// per-sample flags alone. If none of the eight samples is usable, it returns 0.
        /// </summary>
        public float GetAmbientLightTransferAmountFiltered_8TapIsNotNecessaryWithoutLights(float xx, float yy, float zz)
        {
            float ffractionT = xx - ((int)(xx - 0.5f) + 0.5f); //3.9f - 3.5f;

            // The same centre-relative fraction as for X and Z. For example, yy 10.2 gives
            // (int)(9.7) + 0.5 = 9.5 and a fraction of 0.7.
            float ffractionYVertical = yy - ((int)(yy - 0.5f) + 0.5f);

            float ffractionUpDown = zz - ((int)(zz - 0.5f) + 0.5f);


            float bridgeXLeft = xx;
            float bridgeYUp = yy;
            float bridgeZUp = zz;

            // The groups are split by height in the code: the "up" samples use yy, and the "di"
            // samples use yy + 1, which selects the next cell upward.
            float bridgeXRight = xx + 1;
            float bridgeYDown = yy + 1;
            float bridgeZDown = zz + 1;

            //  xyz up = - z
            //  xyz di = + z

            float xyz_up_left_top = 0f;
            float xyz_up_right_top = 0f;
            float xyz_up_left_down = 0f;
            float xyz_up_right_down = 0f;

            float xyz_di_left_top = 0f;
            float xyz_di_right_top = 0f;
            float xyz_di_left_down = 0f;
            float xyz_di_right_down = 0f;

            bool c1, c2, c3, c4, c5, c6, c7, c8;

            // c1..c4 cover the lower Y layer and c5..c8 the upper one; each flag means an empty,
            // on-canvas cell.
            c1 = this.GetAmbientLightTransferAmount_Offset(bridgeXLeft,  bridgeYUp,   bridgeZUp,    out xyz_up_left_top);
            c2 = this.GetAmbientLightTransferAmount_Offset(bridgeXRight, bridgeYUp,   bridgeZUp,    out xyz_up_right_top);
            c3 = this.GetAmbientLightTransferAmount_Offset(bridgeXLeft,  bridgeYUp,   bridgeZDown,  out xyz_up_left_down);
            c4 = this.GetAmbientLightTransferAmount_Offset(bridgeXRight, bridgeYUp,   bridgeZDown,  out xyz_up_right_down);

            c5 = this.GetAmbientLightTransferAmount_Offset(bridgeXLeft,  bridgeYDown, bridgeZUp,    out xyz_di_left_top);
            c6 = this.GetAmbientLightTransferAmount_Offset(bridgeXRight, bridgeYDown, bridgeZUp,    out xyz_di_right_top);
            c7 = this.GetAmbientLightTransferAmount_Offset(bridgeXLeft,  bridgeYDown, bridgeZDown,  out xyz_di_left_down);
            c8 = this.GetAmbientLightTransferAmount_Offset(bridgeXRight, bridgeYDown, bridgeZDown,  out xyz_di_right_down);


            // The fallback is the first usable sample, searched through the lower layer before the
            // upper.
            float backup_lightnot_in_bounds = 0f;
            if (c1)
                backup_lightnot_in_bounds = xyz_up_left_top;
            else if (c2)
                backup_lightnot_in_bounds = xyz_up_right_top;
            else if (c3)
                backup_lightnot_in_bounds = xyz_up_left_down;
            else if (c4)
                backup_lightnot_in_bounds = xyz_up_right_down;
            //-------------- layer 1 --------------
            else if (c5)
                backup_lightnot_in_bounds = xyz_di_left_top;
            else if (c6)
                backup_lightnot_in_bounds = xyz_di_right_top;
            else if (c7)
                backup_lightnot_in_bounds = xyz_di_left_down;
            else if (c8)
                backup_lightnot_in_bounds = xyz_di_right_down;

            else
            {
                return 0f;
            }

            // Unusable samples take the fallback value, so solid or off-canvas cells do not add
            // their stored light.
            if (!c1) xyz_up_left_top    = backup_lightnot_in_bounds;
            if (!c2) xyz_up_right_top   = backup_lightnot_in_bounds;
            if (!c3) xyz_up_left_down   = backup_lightnot_in_bounds;
            if (!c4) xyz_up_right_down  = backup_lightnot_in_bounds;

            if (!c5) xyz_di_left_top    = backup_lightnot_in_bounds;
            if (!c6) xyz_di_right_top   = backup_lightnot_in_bounds;
            if (!c7) xyz_di_left_down   = backup_lightnot_in_bounds;
            if (!c8) xyz_di_right_down  = backup_lightnot_in_bounds;
            
            /////////////////////////////

            float layer1_left_down  = MathHelper.Lerp(xyz_up_left_top,     xyz_up_right_top,     ffractionT);
            // Each layer is reduced in two steps: first by the X fraction in its lower and upper Z
            // cells, then across Z. The last step lerps the two layers by the Y fraction.
            float layer1_right_down = MathHelper.Lerp(xyz_up_left_down,    xyz_up_right_down,    ffractionT);

            float layer2_left_down  = MathHelper.Lerp(xyz_di_left_top,     xyz_di_right_top,     ffractionT);
            float layer2_right_down = MathHelper.Lerp(xyz_di_left_down,    xyz_di_right_down,    ffractionT);

            float output_from_top   = MathHelper.Lerp(layer1_left_down,    layer1_right_down,    ffractionUpDown);
            float output_from_down  = MathHelper.Lerp(layer2_left_down,    layer2_right_down,    ffractionUpDown);

            return MathHelper.Lerp(output_from_top, output_from_down, ffractionYVertical);

        }

        /// <summary>
        /// Maps a sample point to a cell by subtracting 0.5 and truncating toward zero, then reads
        /// the clamped light of that cell.
        /// </summary>
        private bool GetAmbientLightTransferAmount_Offset(float xx, float yy, float zz, out float light_transfer)
        {
            int ic = (int)(xx - 0.5f);
            int jc = (int)(yy - 0.5f);
            int kc = (int)(zz - 0.5f);

            light_transfer = GetAmbientLightTransferAmount(ic,jc,kc);

            // Reports whether the sample may be used: false for solid cells and for cells off the
            // canvas.
            return !this.IsSpaceFullWithMostlyOpaqueCube_Or_OffCanvas(ic, jc, kc);
        }


        /// <summary>
        /// Pushes the body out of every solid cube it overlaps and returns the combined push.
        /// </summary>
        /// <param name="selfPos"></param>
        /// <param name="selfDimensions"></param>
        /// <param name="useLegLength"></param>
        /// <param name="legLength"></param>
        /// <param name="push"></param>
        /// <param name="is_touching_ground"></param>
        public bool CollisionResponse_SelfVsCubes(Vector3 selfPos, Vector3 selfDimensions, bool useLegLength, float legLength, ref Vector3 push, ref bool is_touching_ground)
        {
            // The scan half-size is the largest extent among the three half-dimensions and the leg
            // length. With half-sizes (0.4, 0.9, 0.4) and leg 0.9, biggestDim is 0.9.
            float biggestDim = System.Math.Max(
                GeneralMathsHelpers.Max(selfDimensions.X, selfDimensions.Y, selfDimensions.Z),
                legLength);   //this is a fudge - because the legLength would be for instance half the y dimension

            // One extra unit of margin. In the example above, the scan box spans selfPos ± 1.9, or
            // 3.8 units on each axis.
            Vector3 radiusUnits = new Vector3(biggestDim + 1f);

            CanvasInt3 min = new CanvasInt3(selfPos - radiusUnits);
            CanvasInt3 max = new CanvasInt3(selfPos + radiusUnits);

            bool hasCollided = false;
            Vector3 combinedPushFCache = new Vector3();

            // The ground flag is recomputed on every call; it starts false and becomes true only
            // through a contact found below.
            is_touching_ground = false;

            for (int iX = min.iX; iX <= max.iX; iX++)
            {
                for (int iY = min.iY; iY <= max.iY; iY++)
                {
                    for (int iZ = min.iZ; iZ <= max.iZ; iZ++)
                    {
                        //bounds check
                        if (this.IsValidIndex(iX, iY, iZ) && this.IsSpaceEmpty(iX, iY, iZ) == false)
                        {
                            if (useLegLength)
                            {
                                // The leg check can only push upward. It is applied before the box
                                // pushout so the box test sees the raised position.
                                if (this.CollisionResponseSelfVsCubePushUp_Suspension(new CanvasInt3(iX, iY, iZ), selfPos, legLength, ref push))
                                {
                                    // selfPos is advanced after each push, so later cells are
                                    // tested against the corrected position. The result therefore
                                    // depends on the x, y, z scan order.
                                    selfPos += push;

                                    // we still need to pushout to prevent player getting half buried, unless we set the player to "on cube" state
                                    // to set to "on cube", when jumping from the very edge of a cube, it will cause timebombing at the next rise-level...

                                    combinedPushFCache += push;

                                    hasCollided = true;

                                    is_touching_ground = true;
                                }
                            }

                            // Box pushout along the single axis of least overlap. This call can
                            // overwrite the push set by the leg check, but that value has already
                            // been added to the total.
                            if (this.CollisionResponseSelfVsCube(new CanvasInt3(iX, iY, iZ), selfPos, selfDimensions, ref push))
                            {
                                // A positive Y push means the cube lies below the body, so the
                                // body is resting on it.
                                if (push.Y > 0.001f)
                                {
                                    is_touching_ground = true;
                                }

                                selfPos += push;
                                combinedPushFCache += push;
                                hasCollided = true;

                            }
                        }
                    }
                }
            }

            // The output is the sum of all pushes. When nothing collided, push is left exactly as
            // the caller passed it.
            if (hasCollided)
                push = combinedPushFCache;

            return hasCollided;
        }



        /// <summary>
        /// Pushes a zombie out of every solid cube it overlaps, lifting it by its legs where it stands on one.
        /// </summary>
        /// <param name="selfPos"></param>
        /// <param name="selfDimensions"></param>
        /// <param name="legLength"></param>
        /// <param name="push"></param>
        /// <param name="is_touching_ground"></param>
        public bool CollisionResponse_ZombieVsCubes(Vector3 selfPos, Vector3 selfDimensions, float legLength, ref Vector3 push, ref bool is_touching_ground)
        {
            // The scan box reaches down by the leg length and up by the body half-height, with X
            // and Z spanning ± the half-dimensions.
            CanvasInt3 min = new CanvasInt3(selfPos - new Vector3(selfDimensions.X, legLength, selfDimensions.Z));

            CanvasInt3 max = new CanvasInt3(selfPos + selfDimensions);

            bool hasCollided = false;
            Vector3 combinedPushFCache = new Vector3();

            is_touching_ground = false;

            for (int iX = min.iX; iX <= max.iX; iX++)
            {
                for (int iY = min.iY; iY <= max.iY; iY++)
                {
                    for (int iZ = min.iZ; iZ <= max.iZ; iZ++)
                    {
                        //bounds check
                        if (this.IsValidIndex(iX, iY, iZ) && this.IsSpaceEmpty(iX, iY, iZ) == false)
                        {
                            // The leg check always runs for zombies, and it is the only contact
                            // that sets the ground flag in this method.
                            if (this.CollisionResponseSelfVsCubePushUp_Suspension(new CanvasInt3(iX, iY, iZ), selfPos, legLength, ref push))
                            {
                                selfPos += push;

                                // we still need to pushout to prevent player getting half buried, unless we set the player to "on cube" state
                                // to set to "on cube", when jumping from the very edge of a cube, it will cause timebombing at the next rise-level...

                                combinedPushFCache += push;

                                hasCollided = true;


                                is_touching_ground = true;
                            }

                            // Unlike the player version, upward box pushes here do not mark the
                            // zombie as touching ground.
                            if (this.CollisionResponseSelfVsCube(new CanvasInt3(iX, iY, iZ), selfPos, selfDimensions, ref push))
                            {
                                selfPos += push;
                                combinedPushFCache += push;
                                hasCollided = true;
                            }
                        }
                    }
                }
            }

            if (hasCollided)
                push = combinedPushFCache;

            return hasCollided;
        }

        /// <summary>
        /// Models the legs as a vertical segment of zero width that runs from selfPosCentre down to
        /// legLength below it. On overlap with the cube, it returns an upward push.
        /// </summary>
        public bool CollisionResponseSelfVsCubePushUp_Suspension(CanvasInt3 worldCube, Vector3 selfPosCentre, float legLength, ref Vector3 push)
        {
            // Moves the test centre to the middle of the leg segment; the half-height below makes
            // the segment cover the full leg length.
            selfPosCentre -= new Vector3(0F, legLength/2f, 0F);
            //-----------------------------------------
            Vector3 selfDimensionsRadius = new Vector3(0F, legLength/2f, 0F);
            //-----------------------------------------
            Vector3 worldCubePos = worldCube.GetCenteOfCubeVec3();
            Vector3 worldDimensionsRadius = new Vector3(0.5f);

            //checks min and maxes on all axis, if they coincide then its potentially a collision
            Vector3 p = (worldCubePos - selfPosCentre);
            
            // (p - a) - (b + a) < 0 to meet x,y,z to meet our requirement

            Vector3 lhs = GeneralMathsHelpers.Abs(p);
            lhs -= (Vector3.Add(worldDimensionsRadius, selfDimensionsRadius));
            
            // X and Z must overlap strictly, meaning the leg lies inside the cube's footprint. Y
            // uses <= so a leg just touching the cube's top still counts. The sign of p.Y is not
            // checked, so the push is upward wherever the cube overlaps the leg.
            if (lhs.X < 0f && lhs.Y <= 0f && lhs.Z < 0f)
            {
                float yy = -lhs.Y;
                // The lift per cube is capped at 0.23. For example, a cube centre 0.2 below the
                // leg centre with leg 1 gives an overlap of 0.2 − (0.5 + 0.5) = −0.8. The depth is
                // 0.8, but only 0.23 is applied.
                yy = System.Math.Min(0.23f, yy);

                push = new Vector3(0F, yy, 0F);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Axis-aligned box against a unit cube. On overlap it writes the smallest push that
        /// separates them along one axis and returns true; otherwise push is untouched.
        /// </summary>
        public bool CollisionResponseSelfVsCube(CanvasInt3 worldCube, Vector3 selfPosCentre, Vector3 selfDimensionsRadius, ref Vector3 push)
        {
            Vector3 worldCubePos = worldCube.GetCenteOfCubeVec3();
            Vector3 worldDimensionsRadius = new Vector3(0.5f);

            //checks min and maxes on all axis, if they coincide then its potentially a collision
            Vector3 p = (worldCubePos - selfPosCentre);

            // (p - a) - (b + a) < 0 to meet x,y,z to meet our requirement
            
            Vector3 lhs = GeneralMathsHelpers.Abs(p);
            lhs -= (Vector3.Add(worldDimensionsRadius, selfDimensionsRadius));

            // Each component of lhs is the gap between the boxes on that axis. All three must be
            // negative, and touching faces do not count.
            if (lhs.X < 0f && lhs.Y < 0f && lhs.Z < 0f)
            {
                // The signs point from the body toward the cube; a zero offset counts as negative.
                float signX = p.X > 0F ? 1f : -1f;
                float signY = p.Y > 0F ? 1f : -1f;
                float signZ = p.Z > 0F ? 1f : -1f;

                Vector3 pushCandidate = new Vector3(lhs.X * signX,
                                                    lhs.Y * signY,
                                                    lhs.Z * signZ);

                Vector3 pushCandidateAbs = GeneralMathsHelpers.Abs(pushCandidate);

                // Keeps only the axis with the smallest overlap; ties go to X, then Y. Example:
                // half-sizes (0.4, 0.9, 0.4) and cube offset (0.7, 0.2, 0) give lhs (−0.2, −1.2,
                // −0.9). The candidate is (−0.2, −1.2, 0.9), so the push is (−0.2, 0, 0), away
                // from the cube.
                if (pushCandidateAbs.X <= pushCandidateAbs.Y && pushCandidateAbs.X <= pushCandidateAbs.Z)
                {
                    pushCandidate.Y = 0f;
                    pushCandidate.Z = 0f;

                    push = pushCandidate;
                    return true;
                }
                else if (pushCandidateAbs.Y <= pushCandidateAbs.X && pushCandidateAbs.Y <= pushCandidateAbs.Z)
                {
                    pushCandidate.X = 0f;
                    pushCandidate.Z = 0f;

                    push = pushCandidate;
                    return true;
                }
                else if (pushCandidateAbs.Z <= pushCandidateAbs.X && pushCandidateAbs.Z <= pushCandidateAbs.Y)
                {
                    pushCandidate.X = 0f;
                    pushCandidate.Y = 0f;

                    push = pushCandidate;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The same strict overlap test as the pushout, returning only whether the boxes intersect.
        /// </summary>
        public bool CollisionDetection_SelfVsCube(CanvasInt3 worldCube, Vector3 selfPosCentre, Vector3 selfDimensionsRadius)
        {
            Vector3 worldCubePos = worldCube.GetCenteOfCubeVec3();
            Vector3 worldDimensionsRadius = new Vector3(0.5f);

            //checks min and maxes on all axis, if they coincide then its potentially a collision
            Vector3 p = (worldCubePos - selfPosCentre);

            // (p - a) - (b + a) < 0 to meet x,y,z to meet our requirement
            
            Vector3 lhs = GeneralMathsHelpers.Abs(p);
            lhs -= (Vector3.Add(worldDimensionsRadius, selfDimensionsRadius));

            if (lhs.X < 0f && lhs.Y < 0f && lhs.Z < 0f)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Quick single cube check below the character's feet, found by lowering the eye position
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool IsCubeNextToGround_DellaCharacter(Vector3 pos)
        {
            // Tests the single cell 1.8 units below the given position, with the coordinates
            // truncated to integers. Off-canvas cells report no ground.
            pos.Y = pos.Y - 1.8f;

            int iX = (int)pos.X;
            int iY = (int)pos.Y;
            int iZ = (int)pos.Z;

            if (this.IsValidIndex(iX, iY, iZ))
                    return !this.IsSpaceEmpty(iX, iY, iZ);
            
            return false;
        }


        // Raytracing


        public bool CD_IsPointInsideCanvas(ref Vector3 pos)
        {
            // The bounds are inclusive at both ends, so a point at exactly 200 on X still passes,
            // even though no cell 200 exists.
            if(pos.X > CanvasDimensionsXF)
                return false;
            if(pos.Y > CanvasDimensionsYF)
                return false;
            if(pos.Z > CanvasDimensionsZF)
                return false;

            if (pos.X < 0)
                return false;
            if (pos.Y < 0)
                return false;
            if (pos.Z < 0)
                return false;

            return true;
        }

        /// <summary>
        /// Ray.Intersects gives the distance along the ray, in units of the direction length, or
        /// null when the ray misses the plane. The hit must lie within rayLength and within the
        /// canvas box.
        /// </summary>
        public bool CD_IsRayCollidingWithPlaneAndAlsoInsideCanvas(ref Plane plane, ref Ray ray, float rayLength)
        {
            float? colt = ray.Intersects(plane);

            if (colt.HasValue && colt.Value <= rayLength)
            {
                Vector3 collisionPoint = ray.Position + (ray.Direction * colt.Value);

                bool insideBox = CD_IsPointInsideCanvas(ref collisionPoint);

                return insideBox;
            }

            return false;
        }

        /// <summary>
        /// Like the overload above, but the hit point must convert to a valid canvas cell.
        /// outCanvasPos is written only when the method returns true.
        /// </summary>
        public bool CD_IsRayCollidingWithPlaneAndAlsoInsideCanvas(ref Plane plane, ref Ray ray, float rayLength, ref CanvasInt3 outCanvasPos)
        {
            float? colt = ray.Intersects(plane);

            if (colt.HasValue && colt.Value <= rayLength)
            {
                Vector3 collisionPoint = ray.Position + (ray.Direction * colt.Value);

                CanvasInt3 candidate = CD_ConvertPositionUnValidated(ref collisionPoint);

                if(candidate.IsValidCanvasPosition())
                {
                    outCanvasPos = candidate;
                    return true;
                }
            }

            return false;
        }

        public CanvasInt3 CD_ConvertPositionUnValidated(ref Vector3 pos)
        {
            return new CanvasInt3(pos);
        }
        /// <summary>
        /// Marches the ray from minDistance outward, one cell boundary at a time, and stops at the
        /// first solid cube. The result records that cube, the boundary point where the ray entered
        /// it, and, when one is found, the neighbouring cell and face. The cell holding the start
        /// point is never tested, because a cell is checked only after a step enters it.
        /// </summary>
        public CDSnappingCollision CD_CastRay(ref Ray ray, float minDistance, float maxDistance)
        {
            CDSnappingCollision snp = new CDSnappingCollision();
            snp.Clear();

            // 1) project ray to min
            // 2) castray until hit
            // 3) get position where hit occured
            // 4) nudge along ray by small amount to be on cube
            // 5) get neighbour via object option

            Vector3 curpos = ZombieDeathQuota.WorldCubes.CD_RayProject(ref ray, minDistance);
            // The direction is treated as normalised, so step lengths add up as world distances in
            // distCounter.
            Vector3 curdir = ray.Direction;

            float distToNextVoxel = 0f;

            // init..
            Vector3 distPoint = new Vector3();

            int iterations = 0;

            float distCounter = minDistance;

            ///////////////////////////
            CanvasInt3 curposInt3 = new CanvasInt3();
            CanvasInt3 neighbourPosOut = new CanvasInt3();
            CD_CubeFace faceOut = CD_CubeFace.NoValidNeighbour;

            // Stops after 300 steps or once the travelled distance reaches maxDistance. When no
            // boundary is found, the position does not move and only the step count advances.
            while (iterations < 300 && distCounter < maxDistance)
            {
                if (this.DistanceToNextBoundary(ref curpos, ref curdir, ref distToNextVoxel))
                {
                    //move along ray

                    distPoint = curpos + (curdir * distToNextVoxel);
                    // distPoint stays on the boundary and is used as the hit point. curpos moves
                    // 0.01 past it, so the truncated cell is the one just entered, and a start
                    // exactly on a boundary still makes progress.
                    curpos = curpos + (curdir * (distToNextVoxel + 0.01f));

                    distCounter += (distToNextVoxel + 0.01f);

                    // The cell is taken from the nudged position, not from the boundary point.
                    curposInt3.Set(curpos);

                    //get voxelposition

                    if (curposInt3.IsValidCanvasPosition() && !this.IsSpaceEmpty(curposInt3))
                    {
                        // The cube and hit point are stored before the neighbour lookup, so they
                        // remain valid even when no neighbour is found.
                        snp.haveValidSelectedCube = true;

                        snp.selectedCube = curposInt3;
                        snp.collisionPoint = distPoint;

                        //neighbour

                        bool flag = CD_FindNeighbour(curposInt3, distPoint, ref neighbourPosOut, ref faceOut);

                        // Without a neighbour, the result keeps only the cube data; the neighbour
                        // fields stay as Clear left them.
                        if(!flag)
                            break;

                        snp.haveValidSelectedNeighbourToAdd = faceOut;
                        snp.selectedNeighbourToAdd = neighbourPosOut;

                        break;
                    }
                }

                iterations++;
            }
            
            return snp;
        }


        private bool CD_FindNeighbour(CanvasInt3 curposInt3, Vector3 onBoundaryPos, ref CanvasInt3 neighbourPosOut, ref CD_CubeFace faceCol)
        {
            return curposInt3.IsCollidingWithAnySideGetNeighbour(onBoundaryPos, ref neighbourPosOut, ref faceCol);
        }


        /// <summary>
        /// Returns the distance along the ray to the nearest axis-aligned cell boundary. Axes with
        /// near-zero direction keep the 10000 placeholder and are flagged invalid. False means no
        /// axis moves.
        /// </summary>
        public bool DistanceToNextBoundary(ref Vector3 pos, ref Vector3 dir, ref float dist)
        {
            //assume normalized

            float distX = 10000f;
            bool validX = false;

            float distY = 10000f;
            bool validY = false;

            float distZ = 10000f;
            bool validZ = false;

            validX = this.DistanceToNextComponentBoundary(pos.X, dir.X, ref distX);
            validY = this.DistanceToNextComponentBoundary(pos.Y, dir.Y, ref distY);
            validZ = this.DistanceToNextComponentBoundary(pos.Z, dir.Z, ref distZ);

            // Ties between axes resolve in the order X, Y, Z; each branch also requires its axis
            // to be valid.
            if(distX <= distY && distX <= distZ)
            {
                if (validX)
                {
                    dist = distX;
                    return true;
                }
            }

            if (distY <= distX && distY <= distZ)
            {
                if (validY)
                {
                    dist = distY;
                    return true;
                }
            }

            if (distZ <= distY && distZ <= distX)
            {
                if (validZ)
                {
                    dist = distZ;
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Distance to the next integer on one axis, scaled by the speed. For start 3.25 and speed
        /// 0.5 the result is (4 − 3.25) / 0.5 = 1.5; for speed −0.5 it is |3 − 3.25| / 0.5 = 0.5.
        /// Speeds the helper treats as near zero return false.
        /// </summary>
        public bool DistanceToNextComponentBoundary(float start, float speed, ref float dist)
        {
            if (CDHelpers.IsCloseToZero(speed))
                return false;

            float speedUnsigned = System.Math.Abs(speed);
            CD_Direction direction = CDHelpers.GetDirection(speed);

            float distFCache = 0f;

            if (direction == CD_Direction.Positive)
            {
                // A start that is already an integer gives a distance of 0. The caller's 0.01
                // nudge is what moves the ray past it.
                distFCache = (float)System.Math.Ceiling((double)start);
            }
            else
            {
                distFCache = (float)System.Math.Floor((double)start);
            }

            float d1 = (distFCache - start);

            dist = System.Math.Abs(d1 / speedUnsigned);

            return true;
        }



        /// <summary>
        /// The point at distanceToProject along the ray, measured in units of the direction length.
        /// </summary>
        public static Vector3 CD_RayProject(ref Ray ray, float distanceToProject)
        {
            return ray.Position + (ray.Direction * distanceToProject);
        }

        #region Loading, serialising.

        /// <summary>
        /// Fills the grid from level data in a set order: voxels, spawn points, light, then the
        /// dark-spawn list. That last step reads the spawn points and raw light built just before
        /// it.
        /// </summary>
        internal void InitialiseLoadContent(ZombieLevelFile zombielevel)
        {
            //load voxxels
            int iterMaxCD = zombielevel.collisionCubeData.Length;

            // The cube data is packed as x, y, z, type groups of four bytes, so its length must be
            // a multiple of four. Only listed cells are written; every other cell keeps whatever
            // the lookup already held.
            for (int i = 0; i < iterMaxCD; i = i + 4)
            {
                this.SetCubeType(zombielevel.collisionCubeData[i],
                                 zombielevel.collisionCubeData[i + 1],
                                 zombielevel.collisionCubeData[i + 2],
                                 zombielevel.collisionCubeData[i + 3]);
            }



            //load monster spawns
            int numMonStands = zombielevel.spawnPositionData.Length / 3;

            // Spawn data is packed as x, y, z triples; integer division drops any trailing partial
            // triple.
            this.monsterSpawnPositions = new CanvasInt3[numMonStands];
            
            int counter = 0;
            int monsterSpawnPositionNumber = 0;

            for (int i = 0; i < numMonStands; i++)
            {
                monsterSpawnPositionNumber = i * 3;
                
                this.monsterSpawnPositions[counter] = new CanvasInt3((short)zombielevel.spawnPositionData[monsterSpawnPositionNumber],
                                                                     (short)zombielevel.spawnPositionData[monsterSpawnPositionNumber + 1],
                                                                     (short)zombielevel.spawnPositionData[monsterSpawnPositionNumber + 2]);

                counter++;
            }
            
            //load light levels
            int iterMax = zombielevel.lightTransferData.Length;

            for (int i = 0; i < iterMax; i++)
            {
                // Scales stored values into 0..1: 255 gives 1.0, 0 gives 0, and 128 gives about
                // 0.502.
                lightTransferSpatialLookup[i] = ((float)zombielevel.lightTransferData[i]) / 255f;
            }


            // Must run after monsterSpawnPositions is filled above.
            this.BuildDarkSpawnLocationsList2(zombielevel);
        }

        /// <summary>
        /// Keeps the spawn points whose raw light is below 128, meaning scaled light under about
        /// 0.502. At most 2578 are kept, in their original order.
        /// </summary>
        private void BuildDarkSpawnLocationsList2(ZombieLevelFile zombielevel)
        {
            int iterMax = this.monsterSpawnPositions.Length;

            CanvasInt3[] spawnList = new CanvasInt3[2578];

            int cnter = 0;

            for (int i = 0; i < iterMax; i++)
            {
                // Indexes the raw light data with the grid's X + Z·200 + Y·40000 layout, but
                // without the clamping ConvertSpatialIndex applies.
                if(zombielevel.lightTransferData[this.monsterSpawnPositions[i].iX +
                                                 this.monsterSpawnPositions[i].iZ * CanvasDimensionsX +
                                                 this.monsterSpawnPositions[i].iY * CanvasDimensionsX * CanvasDimensionsZ] < 128 && cnter < 2578)
                {
                    spawnList[cnter] = this.monsterSpawnPositions[i];
                    cnter++;
                }
            }

            // Copies the matches into an array of exact length, so its Length equals the number of
            // dark spawn points.
            darkMonsterSpawnPositions = new CanvasInt3[cnter];

            for (int i = 0; i < cnter; i++)
            {
                darkMonsterSpawnPositions[i] = spawnList[i];
            }
        }


        #endregion




        /// <summary>
        /// Searches the column under a point for a floor, scanning from 3 cells below to 3 above.
        /// The result is the first non-full cell sitting directly on a full one, given as the
        /// bottom of that cell, along with that cell's light. It returns false if the point is off
        /// the canvas or no such pair exists.
        /// </summary>
        public bool CD_GetGhostDogSpawnPoint(Vector3 pos_in_front_of_player, ref Vector3 dog_spawn_pos, ref float light_at_spawn_pos)
        {
            int iX = (int)System.Math.Floor(pos_in_front_of_player.X);
            int iY = (int)System.Math.Floor(pos_in_front_of_player.Y);
            int iZ = (int)System.Math.Floor(pos_in_front_of_player.Z);

            if (!this.IsValidIndex(iX, iY, iZ))
                return false;

            // The scan is kept inside 0..49. For a point at y 10.3 it covers cells 7 to 13.
            int minYValue = System.Math.Max(iY - 3, 0);
            int maxYValue = System.Math.Min(iY + 3, 49);

            if (minYValue >= maxYValue)
                return false;


            bool full_thisCube = false;
            bool full_lastCube = false;

            // The flag for the cell below starts false, so the lowest scanned cell cannot qualify;
            // its support would lie outside the scan. Pickup items count as full here.
            for (int dogYDepth = minYValue; dogYDepth <= maxYValue; dogYDepth++)
            {
                full_lastCube = full_thisCube;

                full_thisCube = this.IsSpaceFull(iX, dogYDepth, iZ);

                if (!full_thisCube)
                {
                    if (full_lastCube)
                    {
                        dog_spawn_pos = new CanvasInt3(iX, dogYDepth, iZ).GetCenteOfCubeVec3();
                        // Cubes are unit-sized, so half a unit below the centre is the cell's
                        // base, on top of the solid cube below it.
                        dog_spawn_pos.Y = dog_spawn_pos.Y - 0.5f;

                        light_at_spawn_pos = this.GetAmbientLightTransferAmount(iX, dogYDepth, iZ);

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same column search as the ghost dog spawn, returning the base of the first open cell
        /// above a full one, but without reading light.
        /// </summary>
        public bool CD_GetRobotTeleportPoint(Vector3 pos_in_front_of_player, ref Vector3 robot_teleport_pos)
        {
            int iX = (int)System.Math.Floor(pos_in_front_of_player.X);
            int iY = (int)System.Math.Floor(pos_in_front_of_player.Y);
            int iZ = (int)System.Math.Floor(pos_in_front_of_player.Z);

            if (!this.IsValidIndex(iX, iY, iZ))
                return false;

            int minYValue = System.Math.Max(iY - 3, 0);
            int maxYValue = System.Math.Min(iY + 3, 49);

            if (minYValue >= maxYValue)
                return false;


            bool full_thisCube = false;
            bool full_lastCube = false;

            for (int dogYDepth = minYValue; dogYDepth <= maxYValue; dogYDepth++)
            {
                full_lastCube = full_thisCube;

                full_thisCube = this.IsSpaceFull(iX, dogYDepth, iZ);

                if (!full_thisCube)
                {
                    if (full_lastCube)
                    {
                        robot_teleport_pos = new CanvasInt3(iX, dogYDepth, iZ).GetCenteOfCubeVec3();
                        robot_teleport_pos.Y = robot_teleport_pos.Y - 0.5f;

                        return true;
                    }
                }
            }

            return false;
        }



        private void DebugCheckValue(byte ll)
        {
            if (ll > CanvasDimensionsY && ll < CanvasDimensionsX)
                ll = ll;
        }

        /// <summary>
        /// Only reverts the recorded pickup-item cells. Voxels, lighting and spawn lists are left
        /// for the next load to overwrite.
        /// </summary>
        public void ResetForNewLevel()
        {
            this.ClearAllPickupItemsAndResetList();
        }
    }
}
