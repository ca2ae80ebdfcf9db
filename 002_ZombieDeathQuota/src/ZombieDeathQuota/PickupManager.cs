/*
 * Keeps a fixed pool of pickup items placed in the voxel world, plus the shared spin and bob
 * animation for weapon pickups. Items are appended at iNextPickupToAdd and are never compacted.
 * Collecting one turns its slot back into a not-in-use item, and that slot is not reused until
 * ClearUpRemoveAllPickupsFromWorldAndCollision resets the whole pool. Cube-type pickups also mark
 * their world cube as a pickup cube and go to the pickup renderer each Update. Weapon pickups
 * leave the cube alone, get only a shadow in Update, and are drawn by DrawWeaponTypePickups with
 * the shared rotation and bounce.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using LanmeLin;




namespace ZombieDeathQuota
{
    //--------------------------------------------------------------
    public class PickupManager
    {
        /// <summary>
        /// This limit counts every pickup added since the last clear, including ones already
        /// collected, because slots are not reused.
        /// </summary>
        public const int MaxNumberOfPickups = 70;//should be enough--all over the level

        public PickupItem[] pickups;
        /// <summary>
        /// Number of slots used so far; loops scan only 0 up to this value, and it grows only when
        /// an add succeeds.
        /// </summary>
        public int iNextPickupToAdd;

        float weaponRotation;
        float weaponFloatBounce;

        //-------------------------------------------
        public PickupManager()
        {
            pickups = new PickupItem[MaxNumberOfPickups];
            for (int i = 0; i < MaxNumberOfPickups; i++)
            {
                pickups[i] = new PickupItem(PickupItemNames.NotInUse);
            }
            iNextPickupToAdd = 0;

            weaponRotation = 0.0f;
            weaponFloatBounce = 0.0f;
        }



        //---------------------------------------------------------------------
        public void ClearUpRemoveAllPickupsFromWorldAndCollision()
        {
            for (int i = 0; i < MaxNumberOfPickups; i++)
            {
                // Slots are replaced with fresh not-in-use items, and no world cubes are reset
                // here.
                pickups[i] = new PickupItem(PickupItemNames.NotInUse);
            }
            iNextPickupToAdd = 0;

            weaponRotation = 0.0f;
            weaponFloatBounce = 0.0f;
        }



        //---------------------------------------------------------------------
        public void AddPickupToWorld(PickupItemNames item_type, CanvasInt3 pos)
        {
            AddPickupToWorld(item_type, pos.iX, pos.iY, pos.iZ);
        }



        //---------------------------------------------------------------------
        public bool AddPickupToWorld_RobotDrop(Vector3 pos)
        {
            PickupItemNames item;

            // works as follows
            // 1 in 5 = biohazard
            // (1 in 3) & not biohazard = grenade
            // otherwise ammo, but on a pistol only level grenades instead of ammo.

            if (GenerateRandom.Chance_OneOutOf(5) == true)
            {
                //drops a bio hazard
                item = PickupItemNames.BioHazard;
            }
            else
            {
                if (GenerateRandom.Chance_OneOutOf(3) == true)
                {
                    //draops a grenade
                    item = PickupItemNames.Grenades;
                }
                else
                {
                    item = PickupItemNames.Ammo;
                }


                //but if the player is on pistol only level ... make bonus items of grenades ALWAYS
                if (PlayerBadgesLevelsScoringAndSettings.IsOn_PistolOnlyLevel() == true)
                {
                    item = PickupItemNames.Grenades;
                }

            }


            // The 0.2 is added before truncating to an integer cell, so a robot at Y 4.85 gives
            // 5.05 and drops into cell 5, not 4; the return value reports whether the add
            // succeeded.
            return AddPickupToWorld(item, (int)pos.X, (int)(pos.Y + 0.2f), (int)pos.Z);
        }



        //---------------------------------------------------------------------
        public bool AddPickupToWorld(PickupItemNames item_type, int ix, int iy, int iz)
        {
            // Rejects the add when the pool is full, the cell is outside the cube grid or the cell
            // is not empty; each case returns false without touching the pool.
            if (iNextPickupToAdd >= PickupManager.MaxNumberOfPickups)
            {
                return false;
            }

            if (World.Cubes.IsValidIndex(ix, iy, iz) == false)
            {
                return false;
            }

            if (World.Cubes.IsSpaceEmpty(ix, iy, iz) == false)
            {
                return false;//not suitable space for a pickup - eg new to hold a cube under or in the way of another pickup etc
            }


            // These four weapon types are stored without changing the cube grid; every other item
            // type becomes a pickup cube.
            if (item_type == PickupItemNames.Shotgun || item_type == PickupItemNames.Rifle ||
                 item_type == PickupItemNames.MachineGun || item_type == PickupItemNames.FlameThrower)
            {
                return AddPickupToWorld_WeaponType(item_type, ix, iy, iz);
            }
            else
            {
                return AddPickupToWorld_CubeType(item_type, ix, iy, iz);
            }

        }


        //---------------------------------------------------------------------
        bool AddPickupToWorld_CubeType(PickupItemNames item_type, int ix, int iy, int iz)
        {
            if (iNextPickupToAdd >= PickupManager.MaxNumberOfPickups)
            {
                return false;
            }

            // The pool slot is used only if the world accepts the cube change; otherwise false is
            // returned and the count is unchanged.
            if (World.Cubes.SetCubeTypeToPickupItem(ix, iy, iz) == true)
            {
                pickups[iNextPickupToAdd] = new PickupItem(ix, iy, iz, item_type);
                iNextPickupToAdd++;
                return true;
            }

            return false;
        }



        //---------------------------------------------------------------------
        bool AddPickupToWorld_WeaponType(PickupItemNames item_type, int ix, int iy, int iz)
        {
            if (iNextPickupToAdd >= PickupManager.MaxNumberOfPickups)
            {
                return false;
            }

            pickups[iNextPickupToAdd] = new PickupItem(ix, iy, iz, item_type);
            iNextPickupToAdd++;
            return true;
        }



        //---------------------------------------------------------------------
        public void Update()
        {
            // The pickup renderer's list is rebuilt from scratch every frame, so items collected
            // since the last frame drop out.
            Renderer.pickupRenderer.ResetForThisFrame();

            for (int i = 0; i < iNextPickupToAdd; i++)
            {
                if (pickups[i].IsInUse() == true)
                {

                    if (pickups[i].IsCubeTypePickup() == true)
                    {
                        //cube type pickup
                        Renderer.pickupRenderer.AddPickupToDrawThisFrame(pickups[i].pickupType, pickups[i].position);
                    }
                    else//weapon type pickper
                    {
                        // Weapon pickups only queue a shadow here; the weapon itself is drawn in
                        // DrawWeaponTypePickups.
                        Renderer.shadowRenderer.AddShadowToDrawThisFrame(pickups[i].position);
                    }
                }
            }

            UpdateWeaponRotaionAndBounce();
        }



        const float MaxWeaponFloatBounceHeight = 0.1f;
        const float WeaponRotataionRate = 0.02094395f;
        const float WeaponFloatBounceRate = 0.0418879f;


        //---------------------------------------------------------------------
        void UpdateWeaponRotaionAndBounce()
        {
            weaponRotation += WeaponRotataionRate;
            weaponFloatBounce += WeaponFloatBounceRate;


            // Subtracting 2π keeps both phases near the range 0 to 2π, so the floats do not keep
            // growing and lose precision.
            if (weaponRotation > MathHelper.TwoPi)
            {
                weaponRotation -= MathHelper.TwoPi;
            }


            if (weaponFloatBounce > MathHelper.TwoPi)
            {
                weaponFloatBounce -= MathHelper.TwoPi;
            }

        }

        //---------------------------------------------------------------------
        public float HACK_GetShadowStrengthUndulator()
        {
            // Maps the bounce sine from -1..1 to 0..0.2: a phase of 0 gives 0.1, π/2 gives 0.2 and
            // 3π/2 gives 0.
            return (((float)(Math.Sin(weaponFloatBounce)) * 0.5f) + 0.5f) * 0.2f;
        }


        //---------------------------------------------------------------------
        public void DrawWeaponTypePickups()
        {
            Vector3 pos;
            Vector3 lightness;

            // One rotation matrix is shared by all weapon pickups, so they spin in step; only its
            // translation is overwritten for each weapon.
            Matrix mat = Matrix.CreateRotationY(weaponRotation);

            float half_height = MaxWeaponFloatBounceHeight;
            // With a half height of 0.1, height runs from 0 to 0.2, so a weapon floats between 0.2
            // and 0.4 above its cell's base.
            float height = (float)(Math.Sin(weaponFloatBounce)) * half_height + half_height;

            for (int i = 0; i < iNextPickupToAdd; i++)
            {
                if (pickups[i].IsInUse() == true)
                {
                    if (pickups[i].IsCubeTypePickup() == false)
                    {
                        //weapon type
                        pos = pickups[i].position.ToVec3() + new Vector3(0.5f, 0.2f + height, 0.5f);
                        mat.Translation = pos;


                        // The cell's ambient light is used for both lighting arguments, so the
                        // weapon is shaded to match the cubes around it.
                        float light = World.Cubes.GetAmbientLightTransferAmount(pickups[i].position.iX, pickups[i].position.iY, pickups[i].position.iZ);
                        lightness = new Vector3(light, light, light);

                        Renderer.DrawWeapon(pickups[i].GetWeaponType(), ref mat, lightness, lightness);
                    }
                }
            }
        }

        //---------------------------------------------------------------------
        internal bool GetAnyCloseByPickup(Vector3 player_pos, out PickupItemNames picked_up)
        {
            picked_up = PickupItemNames.NotInUse;


            float radius_pickup = 0.85f;
            // The box reaches 2.3 below the player's position and 0.1 above it, and 0.85 to each
            // side, so a pickup's cube centre must be within about a body height below that point.
            BoundingBox bb = new BoundingBox(player_pos - new Vector3(radius_pickup, 2.3000002f, radius_pickup), player_pos + new Vector3(radius_pickup, 0.1f, radius_pickup));


            // Only the first matching pickup in array order is collected per call; any others in
            // range wait for a later call.
            for (int i = 0; i < iNextPickupToAdd; i++)
            {
                if (pickups[i].IsInUse() == true)
                {
                    ContainmentType containment = bb.Contains(pickups[i].position.GetCenteOfCubeVec3());
                    if (containment == ContainmentType.Contains)
                    {
                        //Picked up!

                        picked_up = pickups[i].pickupType;



                        PlayPickupSound(picked_up);

                        //addRumble
                        RumbleManager.AddRumbleForce(RumblerType.Pickup);



                        // Collecting the pickup in this one cell also awards the Explorer badge.
                        if (pickups[i].position.IsEqualTo(new CanvasInt3(87, 14, 151)) == true)
                        {
                            //Explorer
                            PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.Explorer);
                        }


                        // The world cube is cleared before the slot is overwritten, because the
                        // new not-in-use item no longer holds the position.
                        World.Cubes.SetPickupItemCubeBackToAnEmptySpace(pickups[i].position);
                        pickups[i] = new PickupItem(PickupItemNames.NotInUse);//no longer in use

                        return true;

                    }
                }
            }



            return false;
        }


        //-------------------------------------------------------------------------
        void PlayPickupSound(PickupItemNames picked_up)
        {
            switch (picked_up)
            {
                case PickupItemNames.Ammo:
                    AudioManager.PlaySound(SoundNames.PickupAmmo);
                    break;
                case PickupItemNames.BioHazard:
                    AudioManager.PlaySound(SoundNames.PickupBiohazard);
                    break;
                case PickupItemNames.Heatlh_FirstAidPack:
                case PickupItemNames.Grenades:
                case PickupItemNames.Shotgun:
                case PickupItemNames.Rifle:
                case PickupItemNames.MachineGun:
                    AudioManager.PlaySound(SoundNames.PickupGeneral);
                    break;

                // The flamethrower plays the general pickup sound and then its own sound; items
                // not listed here, including not-in-use, play nothing.
                case PickupItemNames.FlameThrower:
                    AudioManager.PlaySound(SoundNames.PickupGeneral);
                    AudioManager.PlaySound(SoundNames.PickupFlameThrower);
                    break;

                default:
                    break;
            }

        }



    }



    //---------------------------------------------------------------------
    public static class SplitscreenMultiplayer
    {
        static SplitscreenMultiplayer()
        {
        }

        /// <summary>
        /// Two-player mode is treated as multiplayer mode; this only passes through the World
        /// check.
        /// </summary>
        public static bool IsInMultiplayerMode()
        {
            return World.IsTwoPlayerGame();
        }





    }


}
