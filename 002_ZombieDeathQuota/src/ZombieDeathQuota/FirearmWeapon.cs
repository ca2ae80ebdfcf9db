using System;
using Microsoft.Xna.Framework;
using LanmeLin;

namespace ZombieDeathQuota
{
    public class FirearmWeapon
    {
        public WeaponNames weaponType;
        public WeaponState weaponState;
        
        /// <summary>
        /// number of bullets currently loaded, for example a gun cartridge
        /// </summary>
        public int numBulletsLeftInCartridge;

        /// <summary>
        /// capacity of bullets per cartridge, for example a gun cartridge has 8/10/12/32 bullets per cartridge when full
        /// </summary>
        public int maxCartridgeCapacity;



        /// <summary>
        /// the amount of bullets left.  Shown in the rucksack, not in actual cartridge. Goes  down until it is empty.  Then reload has no meaning
        /// </summary>
        public int numRucksackBulletsLeft;

        /// <summary>
        /// the total num of bullets you can hold
        /// if a weapon uses a cartridge, this would be maxbulletspercart * numcarts allowed
        /// </summary>
        public int maxRucksackBulletsCarried;


        /// this is the recoil counter which reacts when you fire the weapon with recoil time
        public int recoilCounter;
        //how long the recoil lasts
        public int recoilDuration;
        //how long before you can fire again - rapid fire weapons are 1 - keep firing
        public int recoilCanFireAgainDuration;
        //counts up while reloading
        public int reloadCounter;
        //how long the reload lasts
        public int reloadDuration;

        /// <summary>
        /// count the number of frames from you press reach for gun and the gun is full back up
        /// </summary>
        public int swapWeaponInCounter;
        //this counter goes from 0 to the max duration to empty your hand before you put it away
        public int swapWeaponOutCounter;
        //how long it takes to swap the weapon
        public int swapWeaponInDuration;
        //how long it takes to swap the weapon
        public int swapWeaponOutDuration;

        /// <summary>
        /// how many shots you have fired in this current repeating burst
        /// </summary>
        public int numShotsUsedInRepeatingBurst;

        /// <summary>
        /// hack is used to stop fire button if up from firing bullets
        /// </summary>
        public bool isFireButtonHeldDown;

        public int flameThrowerLightFadeOut;
        private float machineGunMuzzleFlashIntensityHack;

        #region Standard Methods

        public FirearmWeapon(WeaponNames weapon_name)
        {
            this.Clear();
            switch (weapon_name)
            {
                case WeaponNames.Pistol:
                    this.Initialise_Pistol();
                    break;
                case WeaponNames.MachineGun:
                    this.Initialise_MachineGun();
                    break;
                case WeaponNames.FlameThrower:
                    this.Initialise_FlameThrower();
                    break;
                case WeaponNames.Rifle:
                    this.Initialise_Rifle();
                    break;
                case WeaponNames.Shotgun:
                    this.Initialise_Shotgun();
                    break;
                default:
                    this.Initialise_Pistol();
                    break;

            }
        }

        public void Clear()
        {
            weaponType = WeaponNames.NotSet;
            weaponState = WeaponState.ReadyToFire;
            numBulletsLeftInCartridge = 0;
            maxCartridgeCapacity = 0;
            numRucksackBulletsLeft = 0;
            maxRucksackBulletsCarried = 0;
            recoilCounter = 0;
            recoilDuration = 0;
            recoilCanFireAgainDuration = 0;
            reloadCounter = 0;
            reloadDuration = 0;
            swapWeaponInCounter = 0;
            swapWeaponOutCounter = 0;
            swapWeaponInDuration = 10;
            swapWeaponOutDuration = 10;
            numShotsUsedInRepeatingBurst = 0;
            isFireButtonHeldDown = false;
            flameThrowerLightFadeOut = 0;
            machineGunMuzzleFlashIntensityHack = 0;
        }

        public void ResetStateMakeFull()
        {
            weaponState = WeaponState.ReadyToFire;
            numBulletsLeftInCartridge = maxCartridgeCapacity;
            numRucksackBulletsLeft = maxRucksackBulletsCarried;
            recoilCounter = 0;
            reloadCounter = 0;
            swapWeaponInCounter = 0;
            swapWeaponOutCounter = 0;
            numShotsUsedInRepeatingBurst = 0;
            isFireButtonHeldDown = false;
            flameThrowerLightFadeOut = 0;
            machineGunMuzzleFlashIntensityHack = 0;
        }



        #endregion

        #region Initialise

        private void Initialise_Pistol()
        {
            weaponType = WeaponNames.Pistol;
            weaponState = WeaponState.ReadyToFire;

            this.InitialiseCapacity(10, 999999);
            this.InitialiseRecoil(4, 15, 30);
        }

        
        private void Initialise_MachineGun()
        {
            weaponType = WeaponNames.MachineGun;
            weaponState = WeaponState.ReadyToFire;

            this.InitialiseCapacity(32, 5);
            this.InitialiseRecoil(1, 20, 30);
        }
        
        private void Initialise_FlameThrower()
        {
            weaponType = WeaponNames.FlameThrower;
            weaponState = WeaponState.ReadyToFire;

            this.InitialiseCapacity(200, 0);
            this.InitialiseRecoil(4, 10, 30);
        }
        
        private void Initialise_Rifle()
        {
            weaponType = WeaponNames.Rifle;
            weaponState = WeaponState.ReadyToFire;

            this.InitialiseCapacity(12, 4);
            this.InitialiseRecoil(12, 20, 30);
        }
        
        private void Initialise_Shotgun()
        {
            weaponType = WeaponNames.Shotgun;
            weaponState = WeaponState.ReadyToFire;

            this.InitialiseCapacity(8, 5);
            this.InitialiseRecoil(14, 20, 30);
        }

        private void InitialiseCapacity(int maxBulletsPerCart, int maxNumCarts)
        {
            this.InitialiseCapacityBullets(maxBulletsPerCart, maxBulletsPerCart * maxNumCarts);
        }

        private void InitialiseCapacityBullets(int maxBulletsPerCart, int max_TotalNumberOfBullets)
        {
            numBulletsLeftInCartridge = maxBulletsPerCart;
            maxCartridgeCapacity = maxBulletsPerCart;
            numRucksackBulletsLeft = max_TotalNumberOfBullets;
            maxRucksackBulletsCarried = max_TotalNumberOfBullets;
        }

        private void InitialiseRecoil(int can_fire_again_frames, int recoil_frames, int reload_frames)
        {
            recoilCounter = 0;
            recoilDuration = recoil_frames;
            recoilCanFireAgainDuration = can_fire_again_frames; //how long to wait before you can fire again

            reloadCounter = 0;
            reloadDuration = reload_frames;
        }
        #endregion

        #region Functionality - Reloading, firing and updating

        public void SetFullAmmo()
        {
            numBulletsLeftInCartridge = maxCartridgeCapacity;
            numRucksackBulletsLeft = maxRucksackBulletsCarried;
        }


        public void AddAmmoToGun(float percent_increase)
        {
            if (weaponType == WeaponNames.Pistol)
                return;

            if (weaponType == WeaponNames.FlameThrower)
            {
                numBulletsLeftInCartridge = maxCartridgeCapacity;
                return;
            }

            numBulletsLeftInCartridge = maxCartridgeCapacity;
            numRucksackBulletsLeft += (int)((float)maxRucksackBulletsCarried * percent_increase);

            if (numRucksackBulletsLeft > maxRucksackBulletsCarried)
                numRucksackBulletsLeft = maxRucksackBulletsCarried;
        }




        public bool FireWeapon_GrenadeLauncher(Dela player_name, Ray shot_ray, bool restart_repeating_firearm, int num_grenades)
        {
            ActiveAmmo ammo = (player_name.playerNameAndView == SplitscreenPlayer.One_LHS_Della) ? World.activeAmmo : World.activeAmmo_Player2;

            // If this is a rapid fire weapon, we started firing before the recoil ended, then we need to allow rapid fire
            bool allow_rapid_fire_even_though_we_are_still_in_recoil_mode = (recoilCounter > recoilCanFireAgainDuration) && (weaponState == WeaponState.Recoil);

            // we can fire now if they are ready to fire or we are allowing rapid fire
            if (weaponState == WeaponState.ReadyToFire || allow_rapid_fire_even_though_we_are_still_in_recoil_mode)
            {
                // Restart the rapid fire count
                if (restart_repeating_firearm)
                    this.numShotsUsedInRepeatingBurst = 0;


                // if the hand has got a grenade in it
                if (num_grenades > 0)
                {
                    player_name.Sim_HeadShockShootingGun_HackForTestingGunRecoil(weaponType);
                    AudioManager.PlaySound(SoundNames.ShotgunShot);
                    RumbleManager.AddRumbleForce_Weapon(RumblerType.ShotgunShot);

                    //start doing recoil
                    weaponState = WeaponState.Recoil;
                    recoilCounter = 0;
                    numShotsUsedInRepeatingBurst++;

                    return true;
                }
                else
                {
                    AudioManager.PlaySound(SoundNames.EmptyCartridge);
                }
            }
            return false;
        }


        public void FireWeapon(Dela player_name, Ray shot_ray, bool restart_repeating_firearm)
        {
            ActiveAmmo ammo = (player_name.playerNameAndView == SplitscreenPlayer.One_LHS_Della) ? World.activeAmmo : World.activeAmmo_Player2;

            this.isFireButtonHeldDown = true;

            // If this is a rapid fire weapon, we started firing before the recoil ended, then we need to allow rapid fire
            bool allow_rapid_fire_even_though_we_are_still_in_recoil_mode = (recoilCounter > recoilCanFireAgainDuration) && (weaponState == WeaponState.Recoil);

            // we can fire now if they are ready to fire or we are allowing rapid fire
            if (weaponState == WeaponState.ReadyToFire || allow_rapid_fire_even_though_we_are_still_in_recoil_mode)
            {
                // Restart the rapid fire count
                if (restart_repeating_firearm)
                    this.numShotsUsedInRepeatingBurst = 0;
                

                if (HaveBulletsInCartridge())
                {
                    this.UseAmmo();     //reduce the counter for as soon as you pull the trigger - the bullet is gone.

                    player_name.Sim_HeadShockShootingGun_HackForTestingGunRecoil(weaponType);

                    if (weaponType == WeaponNames.Pistol)
                    {
                        ammo.FireShot(player_name, ActiveAmmoName.Bullet9MM, shot_ray);
                        player_name.healthWeaponsAndItems.Stats_WeaponUsed_Pistol();
                    }
                    else if (weaponType == WeaponNames.FlameThrower)
                    {
                        this.flameThrowerLightFadeOut = 20;

                        ammo.FireFlameThrower(player_name, shot_ray);
                        player_name.healthWeaponsAndItems.Stats_WeaponUsed_FlameThrower();
                    }                        
                    else if (weaponType == WeaponNames.MachineGun)
                    {
                        ammo.FireShot(player_name, ActiveAmmoName.MachineGunBullet, shot_ray);
                        player_name.healthWeaponsAndItems.Stats_WeaponUsed_MachineGun();
                    }
                    else if (weaponType == WeaponNames.Rifle)
                    {
                        ammo.FireShot(player_name, ActiveAmmoName.RifleRound, shot_ray);
                        player_name.healthWeaponsAndItems.Stats_WeaponUsed_Rifle();
                    }
                    else if (weaponType == WeaponNames.Shotgun)
                    {
                        ammo.FireShot(player_name, ActiveAmmoName.ShotgunRound, shot_ray);
                        player_name.healthWeaponsAndItems.Stats_WeaponUsed_Shotgun();
                    }
                    else
                    {
                        //default pistol
                        ammo.FireShot(player_name, ActiveAmmoName.Bullet9MM, shot_ray);
                    }


                    
                    //start doing recoil
                    weaponState = WeaponState.Recoil;
                    recoilCounter = 0;
                    numShotsUsedInRepeatingBurst++;
                }
                else
                {
                    AudioManager.PlaySound(SoundNames.EmptyCartridge);
                    this.Reload(player_name);

                    //if this is the last bullet firing, it will be reloading and just seen to be standing around!
                    //its not so obvious they ran out of ammo, but you already have a message on the clip point that yeah - the guy needs to reload
                }
            }


            
            //add extra force
            if (weaponType == WeaponNames.FlameThrower)
            {
                RumbleManager.AddRumbleForce_Weapon(RumblerType.FlameThrower);
            }
        }


        public void FireWeapon_OnlinePlayer(Dela player_name, Ray shot_ray, bool restart_repeating_firearm)
        {
            ActiveAmmo ammo = (player_name.playerNameAndView == SplitscreenPlayer.One_LHS_Della) ? World.activeAmmo : World.activeAmmo_Player2;

            this.isFireButtonHeldDown = true;

            recoilCanFireAgainDuration = 3;

            // If this is a rapid fire weapon, we started firing before the recoil ended, then we need to allow rapid fire
            bool allow_rapid_fire_even_though_we_are_still_in_recoil_mode = (recoilCounter > recoilCanFireAgainDuration) && (weaponState == WeaponState.Recoil);

            // we can fire now if they are ready to fire or we are allowing rapid fire
            if (weaponState == WeaponState.ReadyToFire || allow_rapid_fire_even_though_we_are_still_in_recoil_mode)
            {
                // Restart the rapid fire count
                if (restart_repeating_firearm)
                    this.numShotsUsedInRepeatingBurst = 0;


                if (player_name.onlineExtraInfo.HaveBulletsLeft())
                {
                    player_name.onlineExtraInfo.UseBullet();
                    player_name.onlineExtraInfo.FireWeapon();

                    player_name.Sim_HeadShockShootingGun_HackForTestingGunRecoil_OnlinePlayer();

                    if (weaponType == WeaponNames.Pistol)
                    {
                        ammo.FireShot(player_name, ActiveAmmoName.Bullet9MM, shot_ray);
                        player_name.healthWeaponsAndItems.Stats_WeaponUsed_Pistol();
                    }

                    //fire beam locally
                    player_name.FireShotInOnlineWorld();

                    //fire beams for all the other players listening on other machines.
                    World.onlineWorld.PlayerHasFiredShot(player_name, shot_ray);


                    //start doing recoil
                    weaponState = WeaponState.Recoil;
                    recoilCounter = 0;
                    numShotsUsedInRepeatingBurst++;
                }
            }


            //add extra force
            if (weaponType == WeaponNames.FlameThrower)
            {
                RumbleManager.AddRumbleForce_Weapon(RumblerType.FlameThrower);
            }
        }


        /// <summary>
        /// is there any bullets left in the cartridge?
        /// </summary>
        private bool HaveBulletsInCartridge()
        {
            return (numBulletsLeftInCartridge > 0);
        }

        /// <summary>
        /// you have used one of the bullets in the cartridge
        /// </summary>
        private void UseAmmo()
        {
            numBulletsLeftInCartridge--;
            if (numBulletsLeftInCartridge < 0)
                numBulletsLeftInCartridge = 0;
        }

        /// <summary>
        /// take the left over bullets in the cartridge (they are not used when you eject the cartridge to load a new one)
        /// </summary>
        private void UseCartridge()
        {
            int num_bullets_vacant_in_cartridge = maxCartridgeCapacity - numBulletsLeftInCartridge;

            //if there is enough bullets for the new cartridge
            if (numRucksackBulletsLeft >= num_bullets_vacant_in_cartridge)
            {
                //set cartridge to full
                numBulletsLeftInCartridge = maxCartridgeCapacity;

                //take those bullets out
                numRucksackBulletsLeft -= num_bullets_vacant_in_cartridge;
            }
            else// not enough for a full cartridge, but take all of them
            if (numRucksackBulletsLeft > 0)
            {
                numBulletsLeftInCartridge += numRucksackBulletsLeft;
                numRucksackBulletsLeft = 0;
            }

            //safety to stop minus nunbers
            if (numRucksackBulletsLeft < 0)
                numRucksackBulletsLeft = 0;
        }

        private void PlayReloadSound(int reload_counter)
        {
            if (numRucksackBulletsLeft <= 0)
                return;

            if (weaponType == WeaponNames.Pistol || weaponType == WeaponNames.MachineGun)
            {
                if (reload_counter == 2)
                {
                    AudioManager.PlaySound(SoundNames.Reload3);
                }
            }
            else
            {
                if ((reload_counter % 12) == 0)
                {
                    AudioManager.PlaySound(SoundNames.ReloadShotgun);
                }
            }
        }

        private void PlaySwappingWeaponSound(int swap_weapon_counter)
        {
            if (swap_weapon_counter == 5)
            {
                AudioManager.PlaySound(SoundNames.SwapWeapon);
            }
        }


        /// <summary>
        /// switch state to reloading
        /// </summary>
        public void Reload(Dela player_name)
        {
            if (numRucksackBulletsLeft > 0)
            {
                this.weaponState = WeaponState.Reloading;
                player_name.healthWeaponsAndItems.HitTakenKnockOutOfSniperMode();
            }
        }

        public bool CanReloadNow()
        {
            bool can_reload_now = (numBulletsLeftInCartridge != maxCartridgeCapacity);
            bool have_reload_ammo = (numRucksackBulletsLeft > 0);
            return have_reload_ammo && can_reload_now && (weaponType != WeaponNames.FlameThrower);
        }

        /// <summary>
        /// checks if current weapon is empty or not - if it is, the weapon process tells you to reload or swap to another weapon
        /// </summary>
        public bool IsEmpty()
        {
            return (numRucksackBulletsLeft <= 0 && (numBulletsLeftInCartridge <= 0));
        }

        public bool HasAmmoLeft()
        {
            return !IsEmpty();
        }


        /// <summary>
        /// so cross hairs are blue, and other hub text
        /// </summary>
        public bool IsGoodTimeToReloadUIHint()
        {
            if (weaponType == WeaponNames.MachineGun)
                return (numRucksackBulletsLeft > 0 && (numBulletsLeftInCartridge <= 5));
            
            return (numRucksackBulletsLeft > 0 && (numBulletsLeftInCartridge <= 2));
        }

        /// <summary>
        /// update internal counters
        /// </summary>
        public void Update()
        {
            if (this.flameThrowerLightFadeOut > 0)
            {
                this.flameThrowerLightFadeOut--;
            }

            //before firing, so pistol will fire after we have began counter
            HACK_CalculateMachineGun_MuzzleFlashIntensity();

            if (isFireButtonHeldDown == false)
                this.numShotsUsedInRepeatingBurst = 0;
            //just before we use it, because its set to true by the firing code above

            this.isFireButtonHeldDown = false;



            //nothing happening, weapon is raring to go and should be equipt.  can fire at will
            if (weaponState == WeaponState.ReadyToFire)
            {
                //do nothing
            }
            //the gun is in its recoil animation -pistol - gun is shooting, flash is visible - also good for calculating weapon display position
            else if (weaponState == WeaponState.Recoil)
            {
                recoilCounter++;
                if (recoilCounter > recoilDuration)
                {
                    recoilCounter = 0;
                    weaponState = WeaponState.ReadyToFire;
                }

            }
            //the gun is reloading
            else if (weaponState == WeaponState.Reloading)
            {
                //if the player has just fired off some shots, and we then change the repeating burst counter to zero, when he reloads
                this.numShotsUsedInRepeatingBurst = 0;

                reloadCounter++;

                //play the shotgunm pump noise
                PlayReloadSound(reloadCounter);

                if (reloadCounter > reloadDuration)
                {
                    reloadCounter = 0;
                    weaponState = WeaponState.ReadyToFire;

                    //now we have finished reloading, we can take from the ammo the full bullets we need to fill it up
                    this.UseCartridge();
                }

                //let a recoil that was running when the reload started finish
                if (recoilCounter > 0)
                {
                    recoilCounter++;
                    if (recoilCounter > recoilDuration)
                    {
                        recoilCounter = 0;
                    }
                }

            }
            //the player has pressed the button to swap this weapon in, the weapon is animated raising to the player
            else if (weaponState == WeaponState.SwappingWeaponIn)
            {
                //if the player has just fired off some shots, and we then change the repeating burst counter to zero, when he reloads
                this.numShotsUsedInRepeatingBurst = 0;
                recoilCounter = 0;

                swapWeaponInCounter++;
                if (swapWeaponInCounter > swapWeaponInDuration)
                {
                    swapWeaponInCounter = 0;
                    weaponState = WeaponState.ReadyToFire;
                }
            }
            //the player has pressed the button to swap the weapon for another
            else if (weaponState == WeaponState.SwappingWeaponOut)
            {
                //if the player has just fired off some shots, and we then change the repeating burst counter to zero, when he reloads
                this.numShotsUsedInRepeatingBurst = 0;

                //you need to play the sound as soon as you start swapping out, not when it finishes.
                PlaySwappingWeaponSound(this.swapWeaponOutCounter);

                swapWeaponOutCounter++;
                if (swapWeaponOutCounter > swapWeaponOutDuration)
                {
                    swapWeaponOutCounter = 0;
                    weaponState = WeaponState.SwappedOut;
                    recoilCounter = 0;
                    this.numShotsUsedInRepeatingBurst = 0;                    
                }
            }
        }
        #endregion

        #region Animation methods

        internal float GetRecoil()
        {
            return (float)recoilCounter / (float)recoilDuration;
        }
        internal float GetPositionToNextFiringOpportunity()
        {
            return (float)recoilCounter / (float)recoilCanFireAgainDuration;
        }
        internal float GetReload()
        {
            return (float)reloadCounter / (float)reloadDuration;
        }

        /// <summary>
        /// This number is 0 at the start of the event, and goes to 1 at the end of your swapping duration
        /// </summary>
        internal float GetSwapOutPosition()
        {
            return (float)swapWeaponOutCounter / (float)swapWeaponOutDuration;
        }

        /// <summary>
        /// This number is 0 at the start of the event, and goes to 1 at the end of your swapping duration
        /// </summary>
        internal float GetSwapInPosition()
        {
            return (float)swapWeaponInCounter / (float)swapWeaponInDuration;
        }

        public Vector3 GetCurrentWeapon_MuzzleFlashColour()
        {
            switch (weaponType)
            {
                case WeaponNames.Pistol:
                    return Vector3.Lerp(Color.Gold.ToVector3(), Color.LightYellow.ToVector3(), GenerateRandom.Float(0.5f, 1f));

                case WeaponNames.FlameThrower:
                    return Color.Orange.ToVector3();

                default:
                    return Vector3.Lerp(Color.Gold.ToVector3(), Color.LightYellow.ToVector3(), GenerateRandom.Float(0.5f, 1f));
            }
        }


        public float GetCurrentWeapon_MuzzleFlashRange()
        {
            float muzzle_flash_range = 13;

            if (weaponType == WeaponNames.FlameThrower)
            {
                muzzle_flash_range = 18;
            }

            return muzzle_flash_range;
        }

        public float GetCurrentWeapon_MuzzleFlashIntensity()
        {
            float muzzle_flash_intensity = 0;

            if (weaponType == WeaponNames.FlameThrower)
            {
                muzzle_flash_intensity = CalculateFlameThrower_MuzzleFlashIntensity();
            }
            else if (weaponType == WeaponNames.MachineGun)
            {
                muzzle_flash_intensity = CalculateMachineGun_MuzzleFlashIntensity();
            }
            else if (weaponType == WeaponNames.Shotgun)
            {
                muzzle_flash_intensity = CalculateShotgun_MuzzleFlashIntensity();
            }
            else
            {
                muzzle_flash_intensity = CalculatePistol_MuzzleFlashIntensity();
            }

            return (muzzle_flash_intensity * 1.5f);
        }


        private void HACK_CalculateMachineGun_MuzzleFlashIntensity()
        {
            if (weaponType == WeaponNames.MachineGun)
            {
                if (weaponState == WeaponState.Recoil)
                {
                    machineGunMuzzleFlashIntensityHack = GenerateRandom.Float(0.7f, 1f);
                }
            }
        }


        private float CalculateMachineGun_MuzzleFlashIntensity()
        {
            float muzzle_flash_intensity = 0;

            if (recoilCounter >= 1 && recoilCounter < 4)
            {
                muzzle_flash_intensity = machineGunMuzzleFlashIntensityHack;
            }

            if (recoilCounter == 3)
            {
                muzzle_flash_intensity = 0.5f;
            }

            return muzzle_flash_intensity;
        }

        private float CalculatePistol_MuzzleFlashIntensity()
        {
            float muzzle_flash_intensity = 0;

            if (recoilCounter >= 1 && recoilCounter < 4)
            {
                muzzle_flash_intensity = 1;
            }

            if (recoilCounter == 3)
            {
                muzzle_flash_intensity = 0.5f;
            }

            return muzzle_flash_intensity;
        }

        private float CalculateShotgun_MuzzleFlashIntensity()
        {
            return 0;
        }


        private float CalculateFlameThrower_MuzzleFlashIntensity()
        {
            if (numShotsUsedInRepeatingBurst < 1 && this.flameThrowerLightFadeOut == 0)
                return 0;
            

            float max_intensity_count = 15;
            float duration_flame_thrower_light_fading_out = 20;            
            float range_intensity = Math.Min(flameThrowerLightFadeOut, max_intensity_count);


            float peak_intensity = range_intensity/ duration_flame_thrower_light_fading_out;

            float range_to_vary_intensity = 0.1f;
            float position_sine_value = (float)Math.Sin((double)(this.GetPositionToNextFiringOpportunity() * MathHelper.Pi));
            float intensity_sine_varianace = position_sine_value * range_to_vary_intensity + 0.9f;
            

            return (intensity_sine_varianace * peak_intensity);
        }

        #endregion


        internal void SwapOutWeapon()
        {
            weaponState = WeaponState.SwappingWeaponOut;
        }

        internal void SwapInWeapon()
        {
            this.weaponState = WeaponState.SwappingWeaponIn;
            this.recoilCounter = 0;
            this.reloadCounter = 0;
            this.swapWeaponInCounter = 0;
            this.swapWeaponOutCounter = 0;
            this.numShotsUsedInRepeatingBurst = 0;
            this.isFireButtonHeldDown = false;
            this.flameThrowerLightFadeOut = 0;            
        }
    }
}
