/*
 * Keeps one player's combat state: health, grenades, first aid packs, the firearms carried and
 * which one is selected, the rifle zoom, and per-level statistics that feed badges. Input and game
 * events call the DelaAttempt_, Pickup and Message_ methods, which change these fields, while
 * Update and UpdateWeapons are called every frame to advance rampage counters, hit protection, the
 * death fade, the zoom and any pending weapon swap. A swap happens in two phases: the selected
 * weapon is told to swap out, and only when it later reports SwappedOut does UpdateWeapons choose
 * the next slot and swap it in. Damage goes through private TakeDamage methods that clamp health
 * at zero and report a death to World only on the hit that crosses zero. Badge awards go to
 * PlayerBadgesLevelsScoringAndSettings and UI highlights to UIRenderer as events happen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LanmeLin;


namespace ZombieDeathQuota
{
    //Dela's Health Level 
    //List of current weapon/guns he has readily accessable
    //Index of current active gun
    //Booleans set to let other classes know a gun has just fired/swapped etc

    public class DelaHealthWeaponsItemsAndScore
    {
        /// <summary>
        /// Number of zoom steps to go fully in or out; GetSniperTransitionPosition divides by it to
        /// give a fraction from 0 to 1.
        /// </summary>
        private const int SniperTransitionEndValue = 10;
        /// <summary>
        /// Update calls while dead before the red fade reaches full strength and
        /// IsDeadFadeToRedComplete turns true.
        /// </summary>
        private const int FadeToRedDuration = 60;
        /// <summary>
        /// Ceiling applied by UseFirstAidPack, which also refuses a pack when health is already at
        /// this value.
        /// </summary>
        public const int player_HealthMax = 99;
        /// <summary>
        /// Cap enforced by PickupGrenades and SetNumberOfGrenadesCarried.
        /// </summary>
        public const int player_MaxNumGrenadeCarried = 20;
        /// <summary>
        /// Cap enforced by PickupFirstAidPack and SetNumberOfFirstAidPackCarried.
        /// </summary>
        public const int player_MaxNumFirstAidPacksCarried = 5;

        /// <summary>
        /// One instance per firearm type, kept for the life of this object; the held list stores
        /// references to these, so refilling or updating one here changes the held entry as well.
        /// </summary>
        public FirearmWeapon weaponPistol;
        public FirearmWeapon weaponShotgun;
        public FirearmWeapon weaponMachineGun;
        public FirearmWeapon weaponRifle;
        public FirearmWeapon weaponFlameThrower;

        /// <summary>
        /// Ten-slot array filled from index 0 upward by AddToWeaponsHeldList; only indices below
        /// numWeaponsHeld are used, and slot 0 holds the pistol after construction and after
        /// ResetForNewLevel.
        /// </summary>
        public FirearmWeapon[] weaponsCurrentlyHeld;
        public int numWeaponsHeld;
        /// <summary>
        /// Index into weaponsCurrentlyHeld for the selected weapon, not a WeaponNames value.
        /// </summary>
        public int currentWeapon;

        /// <summary>
        /// Zoom state machine (NotInSniperMode, TransitionIn, InPlaceReadyToFire, TransitionOut)
        /// advanced one step per UpdateSniperState call.
        /// </summary>
        private DelaSniperState sniperState;
        /// <summary>
        /// Zoom progress from 0 to SniperTransitionEndValue; it counts up while going in and counts
        /// down from wherever it stands while leaving.
        /// </summary>
        private int sniperTransition;

        /// <summary>
        /// Machete swing state; SwingMachete sets the counter and duration and
        /// GetMacheteSwingPosition turns them into a fraction.
        /// </summary>
        public bool isMacheteBeingSwung;
        public int macheteSwingCounter;
        public int macheteSwingDuration;

        /// <summary>
        /// Death fade state; the counter rises in Update while dead and is cleared only by the
        /// constructor and ResetForNewLevel.
        /// </summary>
        private bool IsDieing_fadingToRed;
        private int fadingToRedCounter;

        /// <summary>
        /// Kept between 0 and player_HealthMax by the damage methods and UseFirstAidPack.
        /// </summary>
        public int player_Health;
        public int player_NumGrenadeCarried;
        public int player_NumFirstAidPacksCarried;

        /// <summary>
        /// Per-level kill counts; only RedJumper and GreenRunner deaths reach them, through
        /// Message_ZombieDied.
        /// </summary>
        public int stats_NumRedZombieHeadshotsDeaths;
        public int stats_NumGreenZombieHeadshotsDeaths;
        public int stats_NumRedZombiesDeaths;
        public int stats_NumGreenZombiesDeaths;
        public int stats_NumBiohazardContainersCollected;

        public int stats_Accuracy_ShotsFired;
        public int stats_Accuracy_ShotsHit;
        /// <summary>
        /// These three are cleared together by Stats_ResetPerFrameCounters, so their badge
        /// thresholds count only events since the last reset.
        /// </summary>
        public int stats_ZombiesBurningCurrentlyCounter;
        public int stats_ZombiesRifleHeadshotDeathsCounter;
        public int stats_ZombiesGrenadeDeathsCounter_CurrentFrame;

        /// <summary>
        /// Rolling kill counters checked in Update for the Rampage and MachineRampage badges.
        /// </summary>
        public RampageCounter stats_RampageAnyDeath;
        public RampageCounter stats_RampageMachineGunDeath;

        /// <summary>
        /// Set to true by the Stats_WeaponUsed_ methods and read by the only-used and used-all
        /// checks at level end.
        /// </summary>
        public bool stats_WeaponUsed_Pistol;
        public bool stats_WeaponUsed_Shotgun;
        public bool stats_WeaponUsed_MachineGun;
        public bool stats_WeaponUsed_Rifle;
        public bool stats_WeaponUsed_FlameThrower;
        public int stats_NumberOfGrenadesUsed;
        public int stats_NumberFirstAidPacksTaken;
        public bool stats_HasTakenDamage;
        public int stats_NumberOfZombiesSetAlight;
        public int stats_NumberOfZombiesBurntToDeath;
        public int stats_NumberOfZombiesBlownUp;
        public int stats_AmountOfHealthLost;

        /// <summary>
        /// Hit cooldown constructed with 5; Message_DelaHasBeenHit starts it and ignores further
        /// punches while it is counting, and Update advances it.
        /// </summary>
        public CounterStopAtEnd multiHitProtection;
        /// <summary>
        /// Owning player, used for invulnerability, field of view, screen shakes and picking which
        /// split-screen blood haze renderer to draw on.
        /// </summary>
        public Dela parentPlayer;

        /// <summary>
        /// Builds all five firearms and hands the player every one of them, pistol first so it sits
        /// in slot 0. ClearPlayerStats leaves health at 0, so IsDead reports true until
        /// SetPlayerStats_SensibleDefault or ResetForNewLevel runs.
        /// </summary>
        public DelaHealthWeaponsItemsAndScore( Dela parentplayer )
        {
            parentPlayer = parentplayer;

            weaponPistol = new FirearmWeapon(WeaponNames.Pistol);
            weaponShotgun = new FirearmWeapon(WeaponNames.Shotgun);
            weaponMachineGun = new FirearmWeapon(WeaponNames.MachineGun);
            weaponRifle = new FirearmWeapon(WeaponNames.Rifle);
            weaponFlameThrower = new FirearmWeapon(WeaponNames.FlameThrower);

            weaponsCurrentlyHeld = new FirearmWeapon[10];
            numWeaponsHeld = 0;
            currentWeapon = 0;
            sniperState = DelaSniperState.NotInSniperMode;
            sniperTransition = 0;

            isMacheteBeingSwung = false;
            macheteSwingCounter = 0;
            macheteSwingDuration = 10;

            IsDieing_fadingToRed = false;
            fadingToRedCounter = 0;

            // The rampage counters are created before ClearPlayerStats runs, because it calls
            // Reset on both of them.
            multiHitProtection = new CounterStopAtEnd(5);
            stats_RampageAnyDeath = new RampageCounter();
            stats_RampageMachineGunDeath = new RampageCounter();

            ClearPlayerStats();
            AddToWeaponsHeldList(weaponPistol); //always carry this
            // The add order fixes the swap cycle: Pistol, FlameThrower, MachineGun, Rifle,
            // Shotgun.
            AddToWeaponsHeldList(weaponFlameThrower);
            AddToWeaponsHeldList(weaponMachineGun);
            AddToWeaponsHeldList(weaponRifle);
            AddToWeaponsHeldList(weaponShotgun);
        }

        /// <summary>
        /// Empties every slot and selects index 0; while slot 0 is empty, GetCurrentWeapon falls
        /// back to the pistol.
        /// </summary>
        public void ClearWeaponsHeldList()
        {
            for (int wp = 0; wp < weaponsCurrentlyHeld.Length; wp++)
            {
                weaponsCurrentlyHeld[wp] = null;
            }
            numWeaponsHeld = 0;
            currentWeapon = 0;
        }

        /// <summary>
        /// Zeroes health, carried items and every per-level statistic, rampage counters included;
        /// weapons and the held list are left alone.
        /// </summary>
        public void ClearPlayerStats()
        {
            player_Health = 0;
            player_NumGrenadeCarried = 0;
            player_NumFirstAidPacksCarried = 0;

            stats_NumRedZombieHeadshotsDeaths = 0;
            stats_NumGreenZombieHeadshotsDeaths = 0;
            stats_NumRedZombiesDeaths = 0;
            stats_NumGreenZombiesDeaths = 0;
            stats_NumBiohazardContainersCollected = 0;

            stats_Accuracy_ShotsFired = 0;
            stats_Accuracy_ShotsHit = 0;
            stats_ZombiesBurningCurrentlyCounter = 0;
            stats_ZombiesRifleHeadshotDeathsCounter = 0;
            stats_ZombiesGrenadeDeathsCounter_CurrentFrame = 0;

            stats_RampageAnyDeath.Reset();
            stats_RampageMachineGunDeath.Reset();

            stats_WeaponUsed_Pistol = false;
            stats_WeaponUsed_Shotgun = false;
            stats_WeaponUsed_MachineGun = false;
            stats_WeaponUsed_Rifle = false;
            stats_WeaponUsed_FlameThrower = false;
            stats_NumberOfGrenadesUsed = 0;
            stats_NumberFirstAidPacksTaken = 0;
            stats_HasTakenDamage = false;
            stats_NumberOfZombiesSetAlight = 0;
            stats_NumberOfZombiesBurntToDeath = 0;
            stats_NumberOfZombiesBlownUp = 0;
            stats_AmountOfHealthLost = 0;
        }

        /// <summary>
        /// Clears the stats, then loads health, grenades and first aid packs from the level start
        /// values in PlayerBadgesLevelsScoringAndSettings.
        /// </summary>
        public void SetPlayerStats_SensibleDefault()
        {
            ClearPlayerStats();

            player_Health = PlayerBadgesLevelsScoringAndSettings.initLevel_StartWith_Health;
            player_NumGrenadeCarried = PlayerBadgesLevelsScoringAndSettings.initLevel_StartWith_NumGrenades;
            player_NumFirstAidPacksCarried = PlayerBadgesLevelsScoringAndSettings.initLevel_StartWith_NumFirstAidPacks;
        }

        /// <summary>
        /// Start-of-level reset: refills all five weapons, restores default health and items,
        /// strips the held list back to the pistol alone, and clears zoom, death fade and hit
        /// protection, so weapons picked up in the previous level are not kept.
        /// </summary>
        internal void ResetForNewLevel()
        {
            weaponPistol.ResetStateMakeFull();
            weaponShotgun.ResetStateMakeFull();
            weaponMachineGun.ResetStateMakeFull();
            weaponRifle.ResetStateMakeFull();
            weaponFlameThrower.ResetStateMakeFull();

            SetPlayerStats_SensibleDefault();
            ClearWeaponsHeldList();
            AddToWeaponsHeldList(weaponPistol);

            sniperState = DelaSniperState.NotInSniperMode;
            sniperTransition = 0;

            IsDieing_fadingToRed = false;
            fadingToRedCounter = 0;
            multiHitProtection.Reset();
        }

        /// <summary>
        /// The damage methods clamp health to zero, so a dead player normally sits at exactly 0.
        /// </summary>
        public bool IsDead()
        {
            return player_Health <= 0;
        }

        /// <summary>
        /// Appends to the next free slot; a null weapon or a full ten-slot array is ignored without
        /// error. There is no duplicate check here, which is why PickupWeapon tests AreWeHolding
        /// first.
        /// </summary>
        public void AddToWeaponsHeldList(FirearmWeapon firearm)
        {
            if( firearm == null ) { return; }
            if( numWeaponsHeld >= weaponsCurrentlyHeld.Length) { return; }

            weaponsCurrentlyHeld[numWeaponsHeld] = firearm;
            numWeaponsHeld++;
        }

        /// <summary>
        /// Linear scan of the used slots, matching on weaponType and skipping empty slots.
        /// </summary>
        public bool AreWeHolding( WeaponNames weapon_name )
        {
            for (int wp = 0; wp < numWeaponsHeld; wp++)
            {
                if(weaponsCurrentlyHeld[wp] == null) { continue; }
                if(weaponsCurrentlyHeld[wp].weaponType == weapon_name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Passes the same value to AddAmmoToGun for each held weapon; how that value turns into
        /// rounds is decided inside FirearmWeapon.
        /// </summary>
        public void IncreaseAmmoInAllWeaponsHeld(float percent_increase)
        {
            for( int wp=0; wp<numWeaponsHeld; wp++) 
            {
                if (weaponsCurrentlyHeld[wp] != null)
                {
                    weaponsCurrentlyHeld[wp].AddAmmoToGun( percent_increase );
                }
            }
        }

        /// <summary>
        /// Maps a type to its single instance; NotSet or any unlisted value yields the pistol.
        /// </summary>
        private FirearmWeapon GetWeapon(WeaponNames weapon_name)
        {
            switch( weapon_name )
            {
                case WeaponNames.Pistol: return weaponPistol;
                case WeaponNames.Shotgun: return weaponShotgun;
                case WeaponNames.MachineGun: return weaponMachineGun;
                case WeaponNames.Rifle: return weaponRifle;
                case WeaponNames.FlameThrower: return weaponFlameThrower;
            }
            return weaponPistol; //default
        }

        /// <summary>
        /// Reads the slot directly rather than through GetCurrentWeapon, so an empty slot gives
        /// false instead of falling back to the pistol.
        /// </summary>
        private bool IsCurrentWeaponReadyToFireOrInRecoilState()
        {
            FirearmWeapon currentweapon = weaponsCurrentlyHeld[currentWeapon];
            if (currentweapon == null) { return false; }
            return (currentweapon.weaponState == WeaponState.CanFire || currentweapon.weaponState == WeaponState.Recoil);
        }

        /// <summary>
        /// Player request to change weapon. It goes ahead if at least two held weapons have ammo,
        /// or if two or more are held and slot 0 is not selected, so an empty weapon can still fall
        /// back to the pistol. The swap starts only while the current weapon is in CanFire or
        /// Recoil; any other state blocks it.
        /// </summary>
        public void DelaAttempt_WeaponSwap()
        {
            if (numWeaponsHeld <= 1){ return; } //optimisation, not sure needed

            // The empty blocks let execution continue; only the final else returns.
            if (AreWeCarryingMoreThanOneWeaponWithAmmo()) { }
            else if( AreWeCarryingMoreThanOneWeaponWithOrWithoutAmmo() && currentWeapon != 0 ){}
            else {return;}

            if (IsCurrentWeaponReadyToFireOrInRecoilState())
            {
                BeginSwapToNextWeapon();
            }
        }

        /// <summary>
        /// First phase of a swap: tells the current weapon to swap out. The selection itself
        /// changes later, in UpdateWeapons, once that weapon reports SwappedOut.
        /// </summary>
        private void BeginSwapToNextWeapon()
        {
            if (numWeaponsHeld <= 1) { return; } //optimisation, not sure needed

            FirearmWeapon currentweapon = GetCurrentWeapon();
            currentweapon.SwapOutWeapon();
        }

        /// <summary>
        /// Called from UpdateWeapons; delegates to the ammo-aware choice and drops its result.
        /// </summary>
        private void SwapToNextWeapon()
        {
            SwapToNextWeapon_WithAmmo();
        }

        /// <summary>
        /// Cycles to the next slot regardless of ammo, wrapping to 0 after the last, then swaps it
        /// in and starts leaving sniper mode.
        /// </summary>
        private void SwapToNextWeapon_Full_Or_Empty()
        {
            if (numWeaponsHeld <= 1) { return; } //optimisation, not sure needed
            if (currentWeapon < (numWeaponsHeld - 1))
            {
                currentWeapon++;
            }
            else
            {
                currentWeapon = 0;
            }
            
            FirearmWeapon currentweapon = GetCurrentWeapon();
            currentweapon.SwapInWeapon();
            DeactivateSniperMode(); //switching weapons, get out of sniper mode avoids confusion
        }

        /// <summary>
        /// Second phase of a swap: scans forward from the slot after the current one, then wraps
        /// from 0 up to but not including the current one, for a weapon with ammo. With Pistol,
        /// FlameThrower, MachineGun, Rifle, Shotgun held, current 2 and the rifle empty, it picks 4
        /// if the shotgun has ammo, otherwise 0 or 1. After a choice it swaps that weapon in,
        /// starts leaving zoom and returns true.
        /// </summary>
        private bool SwapToNextWeapon_WithAmmo()
        {
            bool foundsomething = false;
            for (int wp = currentWeapon + 1; wp < numWeaponsHeld; wp++)
            {
                if (weaponsCurrentlyHeld[wp] == null) { continue; }
                if (weaponsCurrentlyHeld[wp].HasAmmoLeft())
                {
                    currentWeapon = wp;
                    foundsomething = true;
                    break;
                }
            }

            if(foundsomething == false)
            {
                // Min keeps the wrap-around scan inside the used slots even if currentWeapon is
                // not below numWeaponsHeld.
                for (int wp = 0; wp < System.Math.Min(currentWeapon,numWeaponsHeld); wp++)
                {
                    if (weaponsCurrentlyHeld[wp] == null) { continue; }
                    if (weaponsCurrentlyHeld[wp].HasAmmoLeft())
                    {
                        currentWeapon = wp;
                        foundsomething = true;
                        break;
                    }
                }
            }
            
            //this one could be empty, weapon model might just not be being 
            //shown because of it (plus must still be able to fire pistol)
            ReleaseChanges.Release_2();
            // No other weapon has ammo: if the current one is empty as well, selection falls back
            // to slot 0; if it still has ammo, nothing is chosen and false is returned.
            if(foundsomething == false)
            {
                FirearmWeapon currentweapon2 = GetCurrentWeapon();
                if (currentweapon2 == null){ return false; } 

                if ( currentweapon2.IsEmpty() ) //weve run out
                {
                    currentWeapon = 0;
                    foundsomething = true;
                }
            }

            //at least one weapon must have been found, or something has gone badly wrong
            if ( foundsomething == false )
            {
                return foundsomething;
            }


            FirearmWeapon currentweapon = GetCurrentWeapon();
            if (currentweapon == null ) { return false; }

            currentweapon.SwapInWeapon();
            DeactivateSniperMode(); //switching weapons, get out of sniper mode avoids confusion
            return true;
        }

        public bool AreWeCarryingMoreThanOneWeapon()
        {
            return (numWeaponsHeld > 1 );
        }

        /// <summary>
        /// Counts held weapons with ammo and stops at the second. A null slot inside the used range
        /// ends the scan with false, whereas AreWeHolding skips such a slot.
        /// </summary>
        public bool AreWeCarryingMoreThanOneWeaponWithAmmo()
        {
            int count = 0;
            for (int wp = 0; wp < numWeaponsHeld; wp++)
            {
                if (weaponsCurrentlyHeld[wp] == null){ return false; }
                if (weaponsCurrentlyHeld[wp].HasAmmoLeft()) 
                {
                    count++;
                    if(count > 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same early-return shape without the ammo test, so it is true once the first two used
        /// slots are filled.
        /// </summary>
        public bool AreWeCarryingMoreThanOneWeaponWithOrWithoutAmmo()
        {
            int count = 0;
            for (int wp = 0; wp < numWeaponsHeld; wp++)
            {
                if (weaponsCurrentlyHeld[wp] == null) { return false; }
                count++;
                if (count > 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Predicts which weapon a swap would select. With fewer than two loaded weapons it names
        /// the pistol when two or more are held and slot 0 is not selected, NotSet otherwise; with
        /// two or more loaded it names the next loaded weapon after the current slot, wrapping
        /// round.
        /// </summary>
        public WeaponNames GetNextWeaponWithAmmoToSwapToo()
        {
            WeaponNames nextweapon = WeaponNames.NotSet;

            if( AreWeCarryingMoreThanOneWeaponWithAmmo() == false ) 
            { 
                if( AreWeCarryingMoreThanOneWeaponWithOrWithoutAmmo() == true )
                {
                    if (currentWeapon == 0) { return WeaponNames.NotSet; } //already pistol
                    return WeaponNames.Pistol;
                }
                else
                {
                    return WeaponNames.NotSet; 
                }
            }//nothing to test
            
            //startpoint: must be more than one weapon wth ammo, so guaranteed to pick a valid one
            for (int wp = currentWeapon+1; wp < numWeaponsHeld; wp++)
            {
                if (weaponsCurrentlyHeld[wp] == null) { continue; }
                if (weaponsCurrentlyHeld[wp].HasAmmoLeft())
                {
                    return weaponsCurrentlyHeld[wp].weaponType;
                }
            }
            // The wrap-around scan starts at 0 and includes the current slot; it runs only when
            // nothing later in the list has ammo.
            for (int wp = 0; wp < numWeaponsHeld; wp++)
            {
                if (weaponsCurrentlyHeld[wp] == null) { continue; }
                if (weaponsCurrentlyHeld[wp].HasAmmoLeft())
                {
                    return weaponsCurrentlyHeld[wp].weaponType;
                }
            }

            return nextweapon;
        }

        /// <summary>
        /// Plain cyclic successor that ignores ammo: the slot after the current one, or slot 0
        /// after the last; NotSet when one weapon or none is held.
        /// </summary>
        public WeaponNames GetNextWeaponToSwapToo()
        {
            WeaponNames nextweapon = WeaponNames.NotSet;

            if (AreWeCarryingMoreThanOneWeapon() == false) { return nextweapon; } //nothing to test

            if (currentWeapon < (numWeaponsHeld - 1))
            {
                return weaponsCurrentlyHeld[currentWeapon + 1].weaponType;
            }
            //else
            return weaponsCurrentlyHeld[0].weaponType; //return first one in list
        }

        /// <summary>
        /// Delegates to the selected weapon, which is the pistol if the slot is empty.
        /// </summary>
        public bool IsGoodTimeToReloadUIHint()
        {
            FirearmWeapon currentweapon = GetCurrentWeapon();
            return currentweapon.IsGoodTimeToReloadUIHint();
        }

        /// <summary>
        /// Per-frame weapon tick: every weapon instance updates, held or not, then the zoom
        /// advances one step. The SwappedOut check comes last, so it sees whatever state the weapon
        /// updates leave and can finish a swap in the same call.
        /// </summary>
        internal void UpdateWeapons()
        {
            weaponPistol.Update();
            weaponShotgun.Update();
            weaponMachineGun.Update();
            weaponRifle.Update();
            weaponFlameThrower.Update();

            UpdateSniperState();

            FirearmWeapon currentweapon = GetCurrentWeapon();
            if (currentweapon.weaponState == WeaponState.SwappedOut)
            {
                SwapToNextWeapon();
            }
        }

        /// <summary>
        /// Needs at least one grenade, but the count and the grenades-used stat drop only when
        /// ActiveAmmo accepts the throw, so a refused throw costs nothing.
        /// </summary>
        internal bool ThrowGrenade(ActiveAmmo active_ammo, Ray ray)
        {
            if (player_NumGrenadeCarried <= 0){ return false; }

            //grenade will be thrown, successfully added to the world
            if (active_ammo.ThrowGrenade(ray) )
            {
                Stats_GrenadesUsedIncreaseCounter();
                player_NumGrenadeCarried--;
                return true;
            }

            //can't be thrown now, no room in world being used up maybe
            return false;
        }

        /// <summary>
        /// Only checks that a grenade is available; nothing is consumed until GrenadePunchHasHit.
        /// </summary>
        internal bool TryToThrowGrenadePunch()
        {
            if (player_NumGrenadeCarried <= 0) { return false; }
            return true;
        }

        /// <summary>
        /// Consumes one grenade for a landed grenade punch, clamping at zero so the count never
        /// goes negative even if a hit arrives with none left.
        /// </summary>
        internal void GrenadePunchHasHit()
        {
            Stats_GrenadesUsedIncreaseCounter();
            player_NumGrenadeCarried--;
            if (player_NumGrenadeCarried < 0)
            {
                player_NumGrenadeCarried = 0;
            }
        }

        internal bool FireWeapon(Dela player_name, Ray ray)
        {
            return FireWeapon(player_name, ray, true);
        }

        /// <summary>
        /// Main fire path. The run is stopped first, and if a run is still being attempted the shot
        /// is dropped. The shotgun acts as a grenade launcher: it receives the grenade count, and
        /// each discharge throws a grenade from the throw position through ThrowGrenade. Every path
        /// returns false.
        /// </summary>
        internal bool FireWeapon(Dela player_name, Ray ray, bool restartRepeatingFirearm)
        {
            //render something to show we are firing
            player_name.Sim_StopRunning();
            if(player_name.Sim_IsAttemptingToRun()) 
            {
                //we are attempting to run, but the controls say our aim is also held
                //this clashes, lets ignore shoot
                return false;
            }

            FirearmWeapon currentweapon = GetCurrentWeapon();
            // Read before the shot, so a shot that empties the weapon does not start a swap; the
            // next trigger pull on the empty weapon does.
            bool shoot_starts_swap = currentweapon.IsEmpty();
            if (currentweapon.weaponType == WeaponNames.Shotgun) 
            {
                // For the shotgun the swap trigger is the grenade count before this shot: with 1
                // grenade the launch goes ahead and no swap starts, with 0 the swap starts.
                shoot_starts_swap = (player_NumGrenadeCarried <= 0);
                bool gundischarged = currentweapon.FireWeapon_GrenadeLauncher(player_name, ray, restartRepeatingFirearm, player_NumGrenadeCarried);
                if (gundischarged)
                {
                    ThrowGrenade(player_name.GetThisPlayersActiveAmmo(), player_name.GetShootingRayFromThrowPosition_V2());
                }
            }
            else
            {
                currentweapon.FireWeapon(player_name, ray, restartRepeatingFirearm);
            }

            if(shoot_starts_swap)
            {
                BeginSwapToNextWeapon();
            }

            return false;
        }

        /// <summary>
        /// Always fires the pistol instance, whichever weapon is selected.
        /// </summary>
        internal bool FireWeapon_OnlinePlayer(Dela player_name, Ray ray, bool restartRepeatingFirearm)
        {
            //render something to show we are firing
            weaponPistol.FireWeapon_OnlinePlayer(player_name, ray, restartRepeatingFirearm);
            return false; //wait for release
        }

        /// <summary>
        /// An empty selected slot yields the pistol, so callers never receive null.
        /// </summary>
        internal FirearmWeapon GetCurrentWeapon()
        {
            FirearmWeapon currentweapon = weaponsCurrentlyHeld[currentWeapon];
            if(currentweapon == null) { return weaponPistol; }
            return currentweapon;
        }

        public WeaponNames GetCurrentWeaponType()
        {
            FirearmWeapon currentweapon = GetCurrentWeapon();
            return currentweapon.weaponType;
        }

        /// <summary>
        /// Only the flame thrower and the machine gun count as repeating.
        /// </summary>
        internal bool IsFirearmRepeatingType()
        {
            WeaponNames wntype = GetCurrentWeaponType();
            return (wntype == WeaponNames.FlameThrower || wntype == WeaponNames.MachineGun);
        }

        /// <summary>
        /// Reload is tried only while the selected slot holds a weapon in CanFire or Recoil, and
        /// then only if the weapon's CanReloadNow agrees.
        /// </summary>
        public void DelaAttempt_ReloadWeapon()
        {
            if (IsCurrentWeaponReadyToFireOrInRecoilState() == false) 
            {
                return; 
            }

            FirearmWeapon currentweapon = GetCurrentWeapon();
            if (currentweapon.CanReloadNow())
            {
                currentweapon.Reload(parentPlayer);
            }
        }

        /// <summary>
        /// Unlike DelaAttempt_WeaponSwap, this starts a swap only from CanFire, not Recoil, and
        /// only when the selected slot is filled.
        /// </summary>
        public void DelaAttempt_AutoSwapWaponWhenAmmoIsTotallyEmpty()
        {
            ReleaseChanges.Release_2();
            FirearmWeapon currentweapon = weaponsCurrentlyHeld[currentWeapon];
            if (currentweapon == null) { return; }
            if (currentweapon.weaponState == WeaponState.CanFire)
            {
                BeginSwapToNextWeapon();
            }
        }

        /// <summary>
        /// Offsets exist only for the flame thrower, pistol and machine gun; every other type
        /// returns the zero vector.
        /// </summary>
        public Vector3 GetMuzzleFlashOffsetForFirearmType(WeaponNames firearm)
        {
            Vector3 muzzle_pos = new Vector3();
            switch (firearm)
            {
                case WeaponNames.FlameThrower:
                    muzzle_pos = new Vector3(-0.71f, 0.22f, -0.02f);
                    break;
                case WeaponNames.Pistol:
                    muzzle_pos = new Vector3(0.6f, 0.2f, 0.0f);
                    break;
                case WeaponNames.MachineGun:
                    muzzle_pos = new Vector3(0.6f, 0.2f, 0.0f);
                    break;
            }
            return muzzle_pos;
        }

        //Sniper Mode

        public void ToggleSniperMode()
        {
            // The zoom toggles only with the rifle selected. From TransitionIn or
            // InPlaceReadyToFire it starts leaving; from TransitionOut the deactivate call does
            // nothing, so the zoom keeps leaving.
            if (World.delaPlayer1.Sim_IsAttemptingToRun()) { return; } //cant toggle while running

            if (WeaponNames.Rifle == GetCurrentWeaponType())
            {
                if (sniperState == DelaSniperState.NotInSniperMode)
                {
                    ActivateSniperMode();
                }
                else
                {
                    DeactivateSniperMode();
                }
            }
        }

        /// <summary>
        /// A zoom always starts from transition 0, and only from the fully-out state.
        /// </summary>
        public void ActivateSniperMode()
        {
            if (sniperState == DelaSniperState.NotInSniperMode)
            {
                sniperState = DelaSniperState.TransitionIn;
                sniperTransition = 0;
            }
        }

        /// <summary>
        /// Leaving counts down from the current transition value, so a zoom cancelled at 5 takes 5
        /// steps to clear rather than 10.
        /// </summary>
        public void DeactivateSniperMode()
        {
            if( sniperState != DelaSniperState.TransitionOut  && sniperState != DelaSniperState.NotInSniperMode)
            {
                sniperState = DelaSniperState.TransitionOut;
            }
        }

        /// <summary>
        /// Only breaks the zoom when the rifle is the selected weapon.
        /// </summary>
        public void HitTakenKnockOutOfSniperMode()
        {
            if (WeaponNames.Rifle == GetCurrentWeaponType()) { DeactivateSniperMode(); }
        }

        /// <summary>
        /// One step per UpdateWeapons call. The field of view is lerped from the player's normal
        /// eye value toward the zoomed value by transition over 10, so at 4 the view is 40 percent
        /// of the way in. It is written on every call; when fully out the position is 0 and the
        /// normal value is set.
        /// </summary>
        private void UpdateSniperState()
        {
            if( sniperState == DelaSniperState.TransitionIn )
            {
                if(sniperTransition < SniperTransitionEndValue) { sniperTransition++; }

                if(sniperTransition >= SniperTransitionEndValue)
                {
                    sniperState = DelaSniperState.InPlaceReadyToFire;
                }
            }
            else if (sniperState == DelaSniperState.TransitionOut)
            {
                if( sniperTransition > 0 ) { sniperTransition--; }

                if ( sniperTransition == 0)
                {
                    sniperState = DelaSniperState.NotInSniperMode;
                }
            }

            float sniper_position = GetSniperTransitionPosition();
            parentPlayer.SetFOV(MathHelper.Lerp(parentPlayer.fov_just_delas_eyes, 0.19634955f, sniper_position));
        }

        public float GetSniperTransitionPosition()
        {
            return sniperTransition / (float)SniperTransitionEndValue;
        }

        /// <summary>
        /// The scope shows during both transitions as well as while fully zoomed.
        /// </summary>
        public bool IsInSniperMode_ShowScope()
        {
            return (sniperState != DelaSniperState.NotInSniperMode);
        }

        /// <summary>
        /// Weapon movement slows only once the zoom is fully in.
        /// </summary>
        public bool IsInSniperMode_SlowDownWeaponMovementSpeed()
        {
            return (sniperState == DelaSniperState.InPlaceReadyToFire);
        }

        /// <summary>
        /// The gun model is hidden only while the zoom is fully in.
        /// </summary>
        public bool SniperModeShouldWeShowGun()
        {
            return (sniperState != DelaSniperState.InPlaceReadyToFire);
        }

        /// <summary>
        /// Ignored while a swing is running; each new swing lasts 20 steps, replacing the 10 set at
        /// construction.
        /// </summary>
        public void SwingMachete()
        {
            if (isMacheteBeingSwung) { return; }
            isMacheteBeingSwung = true;
            macheteSwingCounter = 0;
            macheteSwingDuration = 20;
        }

        /// <summary>
        /// Fraction of the swing done; a counter of 5 out of 20 gives 0.25.
        /// </summary>
        public float GetMacheteSwingPosition()
        {
            return macheteSwingCounter / (float)macheteSwingDuration;
        }

        /// <summary>
        /// The counter keeps rising while it is at or below the duration, then the swing ends on
        /// the next call; with duration 20 the counter reaches 21, giving a position of 1.05,
        /// before the swing stops.
        /// </summary>
        private void UpdateMachete()
        {
            if (isMacheteBeingSwung)
            {
                if (macheteSwingCounter <= macheteSwingDuration  )
                {
                    macheteSwingCounter++;
                }
                else
                {
                    isMacheteBeingSwung = false;
                }
            }
        }

        /// <summary>
        /// Picking up a weapon already held only refills it; a new weapon is refilled and appended
        /// at the end of the swap order.
        /// </summary>
        public void PickupWeapon(WeaponNames weapon_picked_up)
        {
            if (AreWeHolding(weapon_picked_up))
            {
                FirearmWeapon weapon_getting_full_of_ammo = GetWeapon(weapon_picked_up);
                weapon_getting_full_of_ammo.ResetStateMakeFull(); //refill
                return;
            }

            FirearmWeapon weapon = GetWeapon(weapon_picked_up);
            weapon.ResetStateMakeFull();
            //True->WeHave->KeepAndRefill(pickup we already have) 
            //False-> Pickup Weapon, Add To List, Full Of Ammo
            AddToWeaponsHeldList(weapon);
        }

        /// <summary>
        /// Passes 0.4 to every held weapon through IncreaseAmmoInAllWeaponsHeld; weapons not held
        /// get nothing.
        /// </summary>
        public void PickupAmmo()
        {
            ReleaseChanges.Release_2();
            IncreaseAmmoInAllWeaponsHeld(0.4f);
        }

        /// <summary>
        /// Counts the container and passes the new total to the UI highlight;
        /// HaveHelicopterEvacuationRequiresBeenMet compares this count with the level target.
        /// </summary>
        public void PickupBioHazard()
        {
            stats_NumBiohazardContainersCollected++;
            UIRenderer.highlightBioHaz.Play(stats_NumBiohazardContainersCollected);//signal to UI to display the biohazard
        }

        /// <summary>
        /// Adds two, capped at 20: 19 grenades become 20, not 21.
        /// </summary>
        public void PickupGrenades()
        {
            player_NumGrenadeCarried += 2;
            if (player_NumGrenadeCarried > player_MaxNumGrenadeCarried)
            {
                player_NumGrenadeCarried = player_MaxNumGrenadeCarried;
            }
            UIRenderer.highlightGrenades.Play(player_NumGrenadeCarried);//signal to UI to display Grenade levels
        }

        /// <summary>
        /// A separate cap of 10 that only lowers the count and never raises it.
        /// </summary>
        public void RestrictNumberOfGrenadesCarriedByMartialArtsMaster()
        {
            int mastercap = 10;
            if (player_NumGrenadeCarried > mastercap) { player_NumGrenadeCarried = mastercap; }
        }

        /// <summary>
        /// Clamps only the top; a negative value is stored as given.
        /// </summary>
        public void SetNumberOfGrenadesCarried(int num_carried)
        {
            player_NumGrenadeCarried = num_carried;
            if (player_NumGrenadeCarried > player_MaxNumGrenadeCarried)
            {
                player_NumGrenadeCarried = player_MaxNumGrenadeCarried;
            }
        }

        /// <summary>
        /// Goes through SetNumberOfGrenadesCarried, so the sum is capped at 20.
        /// </summary>
        public void IncreaseNumberOfGrenadesCarrying(int extra_grenades)
        {
            SetNumberOfGrenadesCarried(player_NumGrenadeCarried + extra_grenades);
        }

        /// <summary>
        /// Adds one pack, capped at 5, and passes the new count to the UI highlight.
        /// </summary>
        public void PickupFirstAidPack()
        {
            player_NumFirstAidPacksCarried ++;
            if (player_NumFirstAidPacksCarried > player_MaxNumFirstAidPacksCarried)
            {
                player_NumFirstAidPacksCarried = player_MaxNumFirstAidPacksCarried;
            }
            UIRenderer.highlightHealthpacks.Play(player_NumFirstAidPacksCarried);//signal to UI to display health packs level
        }

        /// <summary>
        /// Clamps only the top; a negative value is stored as given.
        /// </summary>
        public void SetNumberOfFirstAidPackCarried(int num_carried)
        {
            player_NumFirstAidPacksCarried = num_carried;
            if (player_NumFirstAidPacksCarried > player_MaxNumFirstAidPacksCarried)
            {
                player_NumFirstAidPacksCarried = player_MaxNumFirstAidPacksCarried;
            }
        }

        public void IncreaseNumberOfFirstAidPacksCarrying(int extra_first_aid_packs)
        {
            SetNumberOfFirstAidPackCarried(player_NumFirstAidPacksCarried + extra_first_aid_packs);
        }

        /// <summary>
        /// Per-frame player tick: advances both rampage counters and awards their badges at 20
        /// kills of any kind or 10 machine-gun kills, awards the headshot badge once more than 50
        /// headshot kills are counted, drives the heartbeat from health, advances the death fade,
        /// and finally steps hit protection.
        /// </summary>
        public void Update()
        {
            stats_RampageAnyDeath.Update();
            stats_RampageMachineGunDeath.Update();

            //update achievements
            if (stats_RampageAnyDeath.GetRunningTotal() >= 20)
            {
                PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.Rampage);
            }
            if (stats_RampageMachineGunDeath.GetRunningTotal() >= 10) 
            {
                PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.MachineRampage);
            }
            //kills counter here
            if (UI_GetPlayer_NumZombiesKilled_Headshot() > 50) { PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.SharpShooter_N_PerRound); }

            
            //heart beat
            float play_heartbeat_sound = 1.0f - GeneralMathsHelpers.MapToBetween0And1(0, 30, player_Health); //below 30 once active, closer to 0
            // Intensity is 1 minus the mapped health value; at an intensity of 1 the effect
            // strength is 0.5, the speed 1.76 and the haze 0.36, and values at or below 0.01
            // switch the effect off.
            if (play_heartbeat_sound > 0.01f)
            {
                GetParentsBloodHazeRenderer().StartHeartBeatEffect(0.5f * play_heartbeat_sound);
                GetParentsBloodHazeRenderer().SetHeartBeatEffectSpeed(1.1f + (play_heartbeat_sound * 0.66f));
                GetParentsBloodHazeRenderer().haze3_ExtraController1 = 0.4f * play_heartbeat_sound * 0.9f;
            }
            else
            {
                GetParentsBloodHazeRenderer().StopHeartBeatEffect();
                GetParentsBloodHazeRenderer().haze3_ExtraController1 = 0f;
            }

            // Each Update while dead adds one to the fade counter, held at 60; the renderer
            // receives counter over 60, so 30 gives 0.5. While alive the fade is sent as 0, but
            // the counter itself is not cleared.
            if ( IsDead() )
            {
                IsDieing_fadingToRed = true;
                fadingToRedCounter++;
                
                if (fadingToRedCounter > FadeToRedDuration) { fadingToRedCounter = FadeToRedDuration; }

                GetParentsBloodHazeRenderer().SetFadeToRedDeath(fadingToRedCounter / (float)FadeToRedDuration);
            }
            else
            {
                GetParentsBloodHazeRenderer().SetFadeToRedDeath(0.0f);
            }
            multiHitProtection.Update();
        }

        /// <summary>
        /// True once 60 Update calls have passed while dead since the last reset.
        /// </summary>
        public bool IsDeadFadeToRedComplete()
        {
            if( fadingToRedCounter >= FadeToRedDuration) { return true; }
            return false;
        }

        //UI public retrievers, read don't write
        public int UI_GetPlayer_HealthLevel() { return player_Health; }
        public int UI_GetPlayer_NumGrenadesCarried() { return player_NumGrenadeCarried; }
        public int UI_GetPlayer_NumGrenadesCarried_Maximum() { return 10; }
        public int UI_GetPlayer_NumFirstAidPacksCarried() { return player_NumFirstAidPacksCarried; }
        public int UI_GetPlayer_NumBiohazardContainersCollected() { return stats_NumBiohazardContainersCollected; }
        /// <summary>
        /// The kill total counts only red and green zombies, as recorded by Message_ZombieDied.
        /// </summary>
        public int UI_GetPlayer_NumZombiesKilled() { return stats_NumGreenZombiesDeaths + stats_NumRedZombiesDeaths; }
        public int UI_GetPlayer_NumZombiesKilled_Headshot() { return stats_NumGreenZombieHeadshotsDeaths + stats_NumRedZombieHeadshotsDeaths; }

        //Controller processing helpers
        public void Message_DelaHasBeenHit(ZombieTypes zombieType)
        {
            // A punch arriving while the cooldown is counting is ignored entirely; otherwise the
            // cooldown starts, so only one punch lands per cooldown period.
            if (multiHitProtection.IsCounting == false) { multiHitProtection.Start(); }
            else{ return; }//currently protecting self, ignore strike

            // All three listed zombie types go through TakeDamageGreenZombie, which applies 30 for
            // GhostDog and 5 for the others; any other type takes no damage but still gets the
            // shake, splats, haze and thud.
            RumbleManager.AddRumbleForce(RumblerType.HitByZombie);
            if (zombieType == ZombieTypes.GreenRunner)
            {
                TakeDamageGreenZombie(zombieType);
            }
            else if (zombieType == ZombieTypes.RedJumper)
            {
                TakeDamageGreenZombie(zombieType);
            }
            else if (zombieType == ZombieTypes.GhostDog)
            {
                TakeDamageGreenZombie(zombieType);
            }
            

            HitTakenKnockOutOfSniperMode();
            parentPlayer.Sim_HeadShockBeingPunched();
            GetParentsBloodHazeRenderer().AddBloodSplats_LargeSplat2();
            GetParentsBloodHazeRenderer().StartHazeAnimation_ZombiePunch();
            AudioManager.PlaySound(SoundNames.DelaHitThud);
        }

        /// <summary>
        /// A shielded hit only shakes and plays a sound, with no damage and no cooldown.
        /// </summary>
        public void Message_DelaHasBeenHitShielded()
        {
            parentPlayer.Sim_AddShockShakeGrenade();
            AudioManager.PlaySound(SoundNames.ForceFieldHit);
        }

        /// <summary>
        /// Explosion damage does not use the punch cooldown, so several explosions in a row all
        /// deal damage.
        /// </summary>
        public void Message_DelaHasBeenHit_Explosion(bool robo_exploder_else_plasma)
        {
            TakeDamage_Explosion(robo_exploder_else_plasma);
            parentPlayer.Sim_AddShockShakeGrenade();
            GetParentsBloodHazeRenderer().AddBloodSplats_LargeSplat2();
            GetParentsBloodHazeRenderer().StartHazeAnimation_ZombiePunch();
        }

        /// <summary>
        /// The online versions only play effects and do not change health.
        /// </summary>
        public void Message_DelaHasBeenHit_OnlinePlayerVersion()
        {
            parentPlayer.Sim_HeadShockBeingShot_OnlineVersion();
            GetParentsBloodHazeRenderer().AddBloodSplats_LargeSplat2();
            GetParentsBloodHazeRenderer().StartHazeAnimation_ZombiePunch();
            AudioManager.PlaySound(SoundNames.DelaHitThud);
        }

        public void Message_DelaHasDied_OnlinePlayerVersion()
        {
            parentPlayer.Sim_HeadShockBeingKilled_OnlineVersion();
            //red out and fade in/out
            GetParentsBloodHazeRenderer().StartOnlineDeathRedOut(240);
            AudioManager.PlaySound(SoundNames.DelaDeath);
        }

        /// <summary>
        /// Player one's view uses the main renderer; every other value of playerNameAndView uses
        /// player two's.
        /// </summary>
        private BloodHazeRenderer GetParentsBloodHazeRenderer()
        {
            if (parentPlayer.playerNameAndView == SplitscreenPlayer.One_LHS_Della)
            {
                return Renderer.bloodHazeRenderer; 
            }
            return Renderer.bloodHazeRenderer_player2; //p2 is default
        }

        /// <summary>
        /// Leaves zoom only if the rifle is selected, then takes one point; play_hurt_sound only
        /// affects the sound on a bite that is not lethal.
        /// </summary>
        internal void Message_DelaHasBeenHitByPiranha(bool play_hurt_sound )
        {
            HitTakenKnockOutOfSniperMode();
            TakeDamage_Piranha(play_hurt_sound);
        }

        /// <summary>
        /// Leaves zoom only if the rifle is selected, then applies fall damage based on how long
        /// the fall lasted.
        /// </summary>
        internal void Message_DelaHasFallen(int num_frames_falling)
        {
            HitTakenKnockOutOfSniperMode();
            TakeDamage_Fall(num_frames_falling);
        }

        //-----------------------------------------------------------------------------------
        //these are private, only modifiable through message_(foo)
        private bool TakeDamageGreenZombie(ZombieTypes zom_type)
        {
            // The cheat flag skips damage and the invulnerability check but still plays the hurt
            // sound.
            if(MonsterManager.HACK_TakeNoDamage)
            {
                //cheating no damage, allow them to run away
                AudioManager.PlaySound(SoundNames.DelaHurt1);
                return false;//not killed by
            }

            int punch_damage = 5;
            if (parentPlayer.IsInvulnerable()) { return false; } //omit damage, avoid death
            // With health 20, a GhostDog hit gives 20 minus 30, which is -10, clamped to 0, and
            // the death is reported once as Dela_Punched.
            if (zom_type == ZombieTypes.GhostDog) { punch_damage = 30; }
            // wasalive makes the death messages fire only on the hit that takes health from above
            // zero to zero; later hits at zero just clamp again.
            bool wasalive = player_Health > 0;
            player_Health -= punch_damage;
            // The stats record the full damage even when it exceeds the health left.
            Stats_HasLostHealth(punch_damage);
            if (player_Health <= 0)
            {
                player_Health = 0;
                if (wasalive)
                {
                    Message_DelaHasDied(DeathType.Dela_Punched);
                    World.Message_DelaHasDied(DeathType.Dela_Punched);//trigger dela controller to destroy them
                    return true; 
                }
            }
            else
            {
                AudioManager.PlaySound(SoundNames.DelaHurt1);
            }
            return false;
        }

        /// <summary>
        /// Each bite costs exactly 1 point; returns true only for the bite that kills, reported as
        /// Dela_Drowned.
        /// </summary>
        private bool TakeDamage_Piranha(bool play_hurt_sound)
        {
            if (parentPlayer.IsInvulnerable()) { return false; } //omit damage
            bool wasalive = player_Health > 0;
            player_Health -= 1;
            Stats_HasLostHealth(1);
            if (player_Health <= 0)
            {
                player_Health = 0;
                if (wasalive)
                {
                    Message_DelaHasDied(DeathType.Dela_Drowned);
                    World.Message_DelaHasDied(DeathType.Dela_Drowned);//trigger dela controller to destroy them
                    return true;
                }
            }
            else
            {
                if( play_hurt_sound ) { AudioManager.PlaySound(SoundNames.DelaHurt1); }
            }
            return false;
        }

        /// <summary>
        /// A robo exploder deals 20 and plasma deals 10; the starting value of 20 is overwritten
        /// either way. Unlike the other damage methods it returns nothing.
        /// </summary>
        private void TakeDamage_Explosion(bool robo_exploder_else_plasma)
        {
            int explosion_damage = 20;
            if (parentPlayer.IsInvulnerable()) { return; } //omit damage, death included

            if (robo_exploder_else_plasma)
            {
                explosion_damage = 20;
            }
            else
            {
                explosion_damage = 10;
            }
            
            bool wasalive = player_Health > 0;
            player_Health -= explosion_damage;
            Stats_HasLostHealth(explosion_damage);
            if (player_Health <= 0)
            {
                player_Health = 0;
                if (wasalive)
                {
                    Message_DelaHasDied(DeathType.BlownUp);
                    World.Message_DelaHasDied(DeathType.BlownUp);//trigger dela controller to destroy them
                }
            }
            else
            {
                AudioManager.PlaySound(SoundNames.DelaHurt1);
            }
        }

        private bool TakeDamage_Fall(int num_frames_falling)
        {
            if (parentPlayer.IsInvulnerable()) { return false; } //omit damage, avoid death
            bool wasalive = player_Health > 0;

            // 19 or more frames cost 60, shorter falls 10: at health 50 a 19-frame fall leaves 0
            // and reports Dela_Falling, while a 10-frame fall leaves 40 and plays the hurt haze.
            if (num_frames_falling >= 19)
            {
                player_Health -= 60;
                Stats_HasLostHealth(60);
            }
            else
            {
                player_Health -= 10;
                Stats_HasLostHealth(10);
            }
            
            if (player_Health <= 0)
            {
                player_Health = 0;
                if (wasalive)
                {
                    Message_DelaHasDied(DeathType.Dela_Falling);
                    World.Message_DelaHasDied(DeathType.Dela_Falling);//trigger dela controller to destroy them
                    return true;
                }
            }
            else
            {
                GetParentsBloodHazeRenderer().StartHazeAnimation_ZombiePunch();
                AudioManager.PlaySound(SoundNames.DelaHurt1);
            }
            return false;
        }

        //-------------------------------------------------------------------------------------------------
        private void Message_DelaHasDied(DeathType cause_of_death)
        {
        }

        /// <summary>
        /// Refused at full health or with no packs, so no pack is wasted at 99. Heals 50 and then
        /// clamps: at 70 health the result is 99, not 120.
        /// </summary>
        public void UseFirstAidPack()
        {
            if (player_Health >= player_HealthMax) { return; }
            if (player_NumFirstAidPacksCarried <= 0) { return; }

            player_Health += 50;
            player_NumFirstAidPacksCarried--;
            AudioManager.PlaySound(SoundNames.DelaHeal);
            Stats_FirstAidPacksUsedIncreaseCounter();
            if( player_Health > player_HealthMax) { player_Health = player_HealthMax; }

            UIRenderer.highlightHeart.Play(player_Health);
        }

        /// <summary>
        /// Every zombie death, of any type, feeds the lifetime counter and the any-death rampage;
        /// only the two machine-gun death types feed the machine-gun rampage. Per-type counts cover
        /// RedJumper and GreenRunner only, and a headshot here means exactly DeathType.Headshot.
        /// </summary>
        internal void Message_ZombieDied(ZombieTypes zombie_type, DeathType cause_of_death, SplitscreenPlayer last_burnt_by_who, SplitscreenPlayer last_attacked_by_who)
        {
            //for now, include it in stats
            PlayerBadgesLevelsScoringAndSettings.AwardBadge_IncrementLifetimeCounter_ZombieDeaths();
            stats_RampageAnyDeath.AddDeath();

            if (cause_of_death == DeathType.Headshot_MachineGun || cause_of_death == DeathType.Shot_MachineGun)
            {
                stats_RampageMachineGunDeath.AddDeath();
            }

            if (zombie_type == ZombieTypes.RedJumper)
            {
                stats_NumRedZombiesDeaths++;
                if (cause_of_death == DeathType.Headshot)
                {
                    stats_NumRedZombieHeadshotsDeaths++;
                    PlayerBadgesLevelsScoringAndSettings.AwardBadge_IncrementLifetimeCounter_Headshots();
                } else if( cause_of_death == DeathType.FlamedBurnt ) { stats_NumberOfZombiesBurntToDeath++; }
                else if(cause_of_death == DeathType.BlownUp) { stats_NumberOfZombiesBlownUp++; }
            }
            else if (zombie_type == ZombieTypes.GreenRunner)
            {
                stats_NumGreenZombiesDeaths++;
                if (cause_of_death == DeathType.Headshot)
                {
                    stats_NumGreenZombieHeadshotsDeaths++;
                    PlayerBadgesLevelsScoringAndSettings.AwardBadge_IncrementLifetimeCounter_Headshots();
                }
                else if (cause_of_death == DeathType.FlamedBurnt) { stats_NumberOfZombiesBurntToDeath++; }
                else if (cause_of_death == DeathType.BlownUp) { stats_NumberOfZombiesBlownUp++; }
            }

            UIRenderer.highlightZDQ.Play( UI_GetPlayer_NumZombiesKilled() );
        }

        /// <summary>
        /// Only the biohazard container count is checked against the level requirement.
        /// </summary>
        public bool HaveHelicopterEvacuationRequiresBeenMet()
        {
            bool containersreq = (stats_NumBiohazardContainersCollected >= PlayerBadgesLevelsScoringAndSettings.initLevel_NumBiohazardContainersRequired);

            return (containersreq);
        }
        //Stat integrity methods
        public void Stats_FiredShotAccurate(bool accurate)//WasAccurate
        {
            // Each call counts one shot fired and, when accurate, one hit.
            stats_Accuracy_ShotsFired++;
            if (accurate)
            {
                stats_Accuracy_ShotsHit++;
            }
        }

        /// <summary>
        /// Adds a hit without adding a shot fired.
        /// </summary>
        public void Stats_FiredShot_Accurate()
        {
            stats_Accuracy_ShotsHit++;
        }

        /// <summary>
        /// Hits as a percentage of shots, or 0 when nothing was fired; 19 hits from 20 shots gives
        /// 95.001, which passes the greater-than-95 check in Stats_SendLevelStatsToSaveSettings.
        /// </summary>
        public float Stats_GetAccuracy()
        {
            if (stats_Accuracy_ShotsFired <= 0) { return 0; }
            float f = (100f * stats_Accuracy_ShotsHit) / stats_Accuracy_ShotsFired;
            return f + 0.001f; //round ok
        }

        /// <summary>
        /// True only when the shotgun is the sole weapon flag set and no grenades were used;
        /// Stats_OnlyUsedMachineGun below applies the same rule to the machine gun.
        /// </summary>
        public bool Stats_OnlyUsedShotgun()
        {
            bool nogrenades = stats_NumberOfGrenadesUsed == 0;
            bool ok = (!stats_WeaponUsed_Pistol && stats_WeaponUsed_Shotgun && !stats_WeaponUsed_MachineGun && !stats_WeaponUsed_Rifle && !stats_WeaponUsed_FlameThrower);
            if(ok) { return nogrenades; }
            return false;
        }

        public bool Stats_OnlyUsedMachineGun()
        {
            bool nogrenades = stats_NumberOfGrenadesUsed == 0;
            bool ok = (!stats_WeaponUsed_Pistol && !stats_WeaponUsed_Shotgun && stats_WeaponUsed_MachineGun && !stats_WeaponUsed_Rifle && !stats_WeaponUsed_FlameThrower);
            if (ok) { return nogrenades; }
            return false;
        }


        /// <summary>
        /// True only when all five weapon flags are set.
        /// </summary>
        public bool Stats_HaveUsedAllGuns()
        {
            return (stats_WeaponUsed_Pistol && stats_WeaponUsed_Shotgun && stats_WeaponUsed_MachineGun && stats_WeaponUsed_Rifle && stats_WeaponUsed_FlameThrower);
        }

        public bool Stats_HaveUsed_Shotgun_MachineGun_FlameThrower()
        {
            return (stats_WeaponUsed_Shotgun && stats_WeaponUsed_MachineGun && stats_WeaponUsed_FlameThrower);
        }

        /// <summary>
        /// The FlameGrilled badge is awarded from the sixth burning zombie counted since the last
        /// reset.
        /// </summary>
        internal void Stats_ZombiesBurningIncreaseCounter()
        {
            stats_ZombiesBurningCurrentlyCounter++;
            if (stats_ZombiesBurningCurrentlyCounter > 5) //becomes an achievement "Flame Grilled"
            {
                PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.FlameGrilled); //more than 5 burning
            }
        }

        /// <summary>
        /// The double headshot badge is awarded from the second rifle headshot death counted since
        /// the last reset.
        /// </summary>
        internal void Stats_ZombiesRifleHeadshotDeathsIncreaseCounter()
        {
            stats_ZombiesRifleHeadshotDeathsCounter++;
            if (stats_ZombiesRifleHeadshotDeathsCounter >= 2) //becomes an achievement "Whoa"
            {
                PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.SharpShooter_WhoaDoubleHeadshot); //reached 2 headshot deaths in a single shot
            }
        }

        /// <summary>
        /// The multi-hit badge is awarded from the fifth grenade death counted since the last
        /// reset.
        /// </summary>
        internal void Stats_ZombiesGrenadeDeathsIncreaseCounter()
        {
            stats_ZombiesGrenadeDeathsCounter_CurrentFrame++;
            if (stats_ZombiesGrenadeDeathsCounter_CurrentFrame >= 5)
            {
                PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.Grenade_MultiHit_5_Zombies); //reached 5 grenade deaths in a single frame
            }
        }

        /// <summary>
        /// Clears the three tallies together; the burning, single-shot and single-frame badge rules
        /// depend on the caller resetting them at that granularity.
        /// </summary>
        internal void Stats_ResetPerFrameCounters()
        {
            stats_ZombiesBurningCurrentlyCounter = 0;
            stats_ZombiesRifleHeadshotDeathsCounter = 0;
            stats_ZombiesGrenadeDeathsCounter_CurrentFrame = 0;
        }

        internal void Stats_FirstAidPacksUsedIncreaseCounter()
        {
            stats_NumberFirstAidPacksTaken++;
        }

        internal void Stats_GrenadesUsedIncreaseCounter()
        {
            stats_NumberOfGrenadesUsed++;
        }

        internal void Stats_IncreaseCounter_ZombiesSetAlight()
        {
            stats_NumberOfZombiesSetAlight++;
        }

        /// <summary>
        /// Each sets its flag to true; only ClearPlayerStats clears them.
        /// </summary>
        internal void Stats_WeaponUsed_Pistol() { stats_WeaponUsed_Pistol = true; }
        internal void Stats_WeaponUsed_Shotgun() { stats_WeaponUsed_Shotgun = true; }
        internal void Stats_WeaponUsed_MachineGun() { stats_WeaponUsed_MachineGun = true; }
        internal void Stats_WeaponUsed_Rifle() { stats_WeaponUsed_Rifle = true; }
        internal void Stats_WeaponUsed_FlameThrower() { stats_WeaponUsed_FlameThrower = true; }

        /// <summary>
        /// Zero or negative amounts are ignored, so they neither set stats_HasTakenDamage nor
        /// change the total.
        /// </summary>
        internal void Stats_HasLostHealth(int amount_of_health_lost)
        {
            if(amount_of_health_lost <= 0) { return;}
            stats_HasTakenDamage = true;
            stats_AmountOfHealthLost += amount_of_health_lost;
        }

        /// <summary>
        /// Level-end badge pass, run only for a successful mission: weapon-restriction, no-damage
        /// and accuracy badges, then AllComplete when HasFinishedLevel is true for every level
        /// index.
        /// </summary>
        internal void Stats_SendLevelStatsToSaveSettings(bool mission_success)
        {
            if (mission_success == false) { return; }

            //the badges for how the level was played
            if (Stats_OnlyUsedShotgun()) { PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.UseOnlyShotgun); }
            if (Stats_OnlyUsedMachineGun()) { PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.UseOnlyMachineGun); }
            if (stats_HasTakenDamage == false) { PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.LoseNoHealth); }
            if (Stats_GetAccuracy() > 95) { PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.Accuracy); }

            bool all_levels_finished = true;
            for (int level_index = 0; level_index < PlayerBadgesLevelsScoringAndSettings.Number_Of_Levels; level_index++)
            {
                // The && short-circuits, so once an unfinished level is found the remaining
                // HasFinishedLevel calls are skipped.
                all_levels_finished = all_levels_finished && PlayerBadgesLevelsScoringAndSettings.HasFinishedLevel(level_index, false);
            }
            if (all_levels_finished) { PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.AllComplete); }
        }
    }
}
