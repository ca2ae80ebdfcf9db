/*
 * Builds and browses the list of start-of-level extras for either the silver slot or the gold
 * slot. A static table maps each extra's enum value to its display text. The constructor fills the
 * acquired list once: it always includes the placeholder, six grenades and one first aid pack, and
 * adds each other extra only when the list is unlocked and the matching saved badge is set.
 * MoveLeft and MoveRight step a clamped cursor through the list. GetCurrentExtra and
 * GetCurrentExtraDesc report the extra under the cursor, or a locked default when the list is
 * locked or empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ZombieDeathQuota
{
    public class LevelStartExtra
    {
        /// <summary>
        /// Selects which finished state of the level unlocks this list and which locked message is
        /// shown.
        /// </summary>
        bool isGoldExtrasList;
        /// <summary>
        /// Keyed by the enum's int value; Default_Extra_Not_Available has no entry, so it must be
        /// handled before GetDesc is called.
        /// </summary>
        private static Dictionary<int, string> startExtraDescription;

        public static string silverDefault = "Complete Level To Unlock";
        public static string goldDefault = "Complete Bonus Objectives To Unlock";

        /// <summary>
        /// Holds enum values as ints in display order; the field is public, so the count checks
        /// below guard against outside edits.
        /// </summary>
        public List<int> extrasAcquiredSoFar;
        int iListPosition;
        int levelNumber;

        /// <summary>
        /// Copy of the silver or gold flag that matches isGoldExtrasList; it gates the list
        /// contents at construction and every move or read.
        /// </summary>
        bool isListUnlocked;
        bool isSilverListUnlocked;
        bool isGoldListUnlocked;

        /// <summary>
        /// Runs once for the type; AddDesc uses Dictionary.Add, so listing the same extra twice
        /// would throw.
        /// </summary>
        static LevelStartExtra()
        {
            startExtraDescription = new Dictionary<int, string>();

            AddDesc(LevelStartExtraName.NotSet_UserHasNotChoosenYet, "Choose Extra");
            AddDesc(LevelStartExtraName.HyperSpeed1, "Hyper Speed 1");
            AddDesc(LevelStartExtraName.HyperSpeed2, "Hyper Speed 2");
            AddDesc(LevelStartExtraName.HyperSpeed3_Silly, "HyperSilly");
            AddDesc(LevelStartExtraName.Shotgun, "Shotgun");
            AddDesc(LevelStartExtraName.MachineGun, "Machine Gun");
            AddDesc(LevelStartExtraName.Rifle, "Rifle");
            AddDesc(LevelStartExtraName.FlameThrower, "Flamethrower");
            AddDesc(LevelStartExtraName.Grenades_Lv1, "6 Grenades");
            AddDesc(LevelStartExtraName.Grenades_Lv2, "12 Grenades");
            AddDesc(LevelStartExtraName.FirstAid_Lv1, "First Aid Pack");
            AddDesc(LevelStartExtraName.FirstAid_Lv2, "2 First Aid Packs");
            AddDesc(LevelStartExtraName.FirearmFullLoadout, "All Firearms");
            AddDesc(LevelStartExtraName.AllFullLoadout, "Everything");
            AddDesc(LevelStartExtraName.Jetpack, "Jetpack");

        }

        public LevelStartExtra(bool is_gold_extras)
        {
            isGoldExtrasList = is_gold_extras;
            extrasAcquiredSoFar = new List<int>();
            iListPosition = 0;
            levelNumber = 0;
            isListUnlocked = false;

            // The list is built only here, with levelNumber at 0, so its contents follow level 0's
            // unlock state and the badges saved at construction time.
            FillExtrasAcquiredList();
        }

        void FillExtrasAcquiredList()
        {
            // isListUnlocked must be set before the checks below read it.
            SetCurrentLevel(levelNumber);

            // The placeholder is always added first, so position 0 is the not-yet-chosen entry.
            AddAcquiredExtra(LevelStartExtraName.NotSet_UserHasNotChoosenYet);

            if (isListUnlocked)
            {
                bool bHasKilledMany = PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_MildExterminator;
                bool bHasKilledManyThreeTimes = PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_DeathMaster;
                bool bHasLitZombiesForTen = PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_Incinerator_Lifetime;
                if (bHasKilledMany)
                    AddAcquiredExtra(LevelStartExtraName.HyperSpeed1);

                if (bHasKilledManyThreeTimes)
                    AddAcquiredExtra(LevelStartExtraName.HyperSpeed2);

                if (bHasLitZombiesForTen)
                    AddAcquiredExtra(LevelStartExtraName.HyperSpeed3_Silly);
            }

            // Added whatever the unlock state; with a locked list these entries exist, but
            // GetCurrentExtra does not return them.
            AddAcquiredExtra(LevelStartExtraName.Grenades_Lv1);
            AddAcquiredExtra(LevelStartExtraName.FirstAid_Lv1);

            if (isListUnlocked)
            {
                bool bShotgun = PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_UseOnlyShotgun;
                bool bMachGun = PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_UseOnlyMachineGun;
                bool bRifle = PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_SharpShooter_N_PerRound;
                bool bFireThrower = PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_FlameZombie_10Secs;
                bool bGrenades10 = PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_Grenade_MultiHit_5_Zombies;
                bool bFirstAid2 = PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_LoseNoHealth;
                // Either of two badges unlocks the full firearm loadout.
                bool bFinish10 = PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_Get_10_Badges || PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_AllCompleteGold;
                bool bUltimateMaster = PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_UltimateMaster;
                bool bJetpack = PlayerBadgesLevelsScoringAndSettings.savedSettings.savesBadgesEtc.badge_AllComplete;

                if (bShotgun) AddAcquiredExtra(LevelStartExtraName.Shotgun);
                if (bMachGun) AddAcquiredExtra(LevelStartExtraName.MachineGun);
                if (bRifle) AddAcquiredExtra(LevelStartExtraName.Rifle);
                if (bFireThrower) AddAcquiredExtra(LevelStartExtraName.FlameThrower);
                // The order of the adds sets the display order, so Jetpack comes before the second
                // grenade and first aid tiers.
                if (bJetpack) AddAcquiredExtra(LevelStartExtraName.Jetpack);
                if (bGrenades10) AddAcquiredExtra(LevelStartExtraName.Grenades_Lv2);
                if (bFirstAid2) AddAcquiredExtra(LevelStartExtraName.FirstAid_Lv2);
                if (bFinish10) AddAcquiredExtra(LevelStartExtraName.FirearmFullLoadout);
                if (bUltimateMaster) AddAcquiredExtra(LevelStartExtraName.AllFullLoadout);
            }
        }

        void AddAcquiredExtra(LevelStartExtraName extra)
        {
            this.extrasAcquiredSoFar.Add((int)extra);
        }

        static void AddDesc(LevelStartExtraName desc_name, string desc)
        {
            startExtraDescription.Add((int)desc_name, desc);
        }

        /// <summary>
        /// The Dictionary indexer throws KeyNotFoundException for any value that was never passed
        /// to AddDesc.
        /// </summary>
        static string GetDesc(LevelStartExtraName desc_name)
        {
            return startExtraDescription[(int)desc_name];
        }

        #region Accessors

        /// <summary>
        /// Does not wrap. With five entries and the cursor at 4, it moves to 5, clamps back to 4
        /// and returns false, so false means nothing changed. A locked list pins the cursor at 0.
        /// </summary>
        public bool MoveRight()
        {
            if (extrasAcquiredSoFar.Count <= 0) return false;

            if (!isListUnlocked)
            {
                iListPosition = 0;
                return false;
            }

            iListPosition++;
            if (iListPosition >= extrasAcquiredSoFar.Count)
            {
                iListPosition = extrasAcquiredSoFar.Count - 1;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as MoveRight but toward the start; at position 0 it clamps back and returns false.
        /// </summary>
        public bool MoveLeft()
        {
            if (extrasAcquiredSoFar.Count <= 0) return false;

            if (!isListUnlocked)
            {
                iListPosition = 0;
                return false;
            }

            iListPosition--;
            if (iListPosition < 0)
            {
                iListPosition = 0;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends any out-of-range cursor back to 0 rather than clamping it to the nearest end.
        /// </summary>
        void ValidateListPosition()
        {
            if ((extrasAcquiredSoFar.Count <= 0) ||
                     (iListPosition >= extrasAcquiredSoFar.Count) ||
                     (iListPosition < 0))
                iListPosition = 0;
        }

        /// <summary>
        /// A locked or empty list returns Default_Extra_Not_Available and resets the cursor, so
        /// after unlocking the cursor starts from the placeholder.
        /// </summary>
        public LevelStartExtraName GetCurrentExtra()
        {
            if ((extrasAcquiredSoFar.Count <= 0) ||
                !isListUnlocked)
            {
                iListPosition = 0;
                return LevelStartExtraName.Default_Extra_Not_Available;
            }

            ValidateListPosition();

            return (LevelStartExtraName)extrasAcquiredSoFar[iListPosition];
        }

        /// <summary>
        /// A locked list shows the gold or silver unlock hint instead of a table lookup.
        /// </summary>
        public String GetCurrentExtraDesc()
        {
            LevelStartExtraName extraName = GetCurrentExtra();

            if (extraName == LevelStartExtraName.Default_Extra_Not_Available)
            {
                if (isGoldExtrasList)
                    return LevelStartExtra.goldDefault;
                else
                    return LevelStartExtra.silverDefault;
            }
            else
                return GetDesc(extraName);
        }
        #endregion

        /// <summary>
        /// Stores the level and all three unlock flags but does not rebuild extrasAcquiredSoFar.
        /// </summary>
        internal void SetCurrentLevel(int level_number)
        {
            levelNumber = level_number;
            isListUnlocked = PlayerBadgesLevelsScoringAndSettings.HasFinishedLevel(level_number, isGoldExtrasList);
            isSilverListUnlocked = PlayerBadgesLevelsScoringAndSettings.HasFinishedLevel(level_number, false);
            isGoldListUnlocked = PlayerBadgesLevelsScoringAndSettings.HasFinishedLevel(level_number, true);
        }

        /// <summary>
        /// This is used to determine whether the PLAY button is valid. Basically the player cannot start level as a gold level until
        /// silver is complete
        /// </summary>
        internal bool IsSilverListAvailable()
        {
            // Returns the silver flag whether this list is silver or gold.
            return isSilverListUnlocked;
        }

    }
}
