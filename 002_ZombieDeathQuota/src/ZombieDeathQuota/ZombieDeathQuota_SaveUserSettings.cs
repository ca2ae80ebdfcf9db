/*
 * Holds a player's saved user settings, lifetime badge progress and per-level records in three
 * plain data classes. Each class sets its defaults through ClearDefaultSettings in its
 * constructor. Each also has a Save and a Load that write and read the fields with BinaryWriter
 * and BinaryReader in one fixed order, with no field tags or lengths. Because of this, Save and
 * Load must list fields in exactly the same order, and adding, removing or reordering a field
 * shifts every later read. Badge data also counts awarded badges and asks
 * PlayerBadgesLevelsScoringAndSettings to grant combined badges. Level data merges one finished
 * run into best-ever records.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;

namespace ZombieDeathQuota
{
    /// <summary>
    /// Serialised as five int32 values, a bool, an int32 and a bool. BinaryWriter writes an int as
    /// 4 bytes and a bool as 1 byte, so a record is 26 bytes.
    /// </summary>
    public class PlayerSaves_FileVersionUserSettings
    {
        /// <summary>
        /// Load stores whatever value it reads here; nothing in this class branches on it.
        /// </summary>
        public int fileVersion;
        /// <summary>
        /// Four ints that take 16 bytes in the record, always written and read in this position.
        /// </summary>
        public int miscData1;
        public int miscData2;
        public int miscData3;
        public int miscData4;

        public bool isPushupToLookup;    //  true pushup jump reverse||false reverse jump pushup

        /// <summary>
        /// Load copies whatever int is stored, without limiting it to the 0 to 2 range.
        /// </summary>
        public int joypadSensitivity;      // 0=Low 1=Medium 2=High

        public bool rumbleOn;

        public PlayerSaves_FileVersionUserSettings()
        {
            ClearDefaultSettings();
        }

        public void ClearDefaultSettings()
        {
            // Default for a fresh record; Load replaces it with the stored value.
            fileVersion     = 101;
            miscData1       = 0;
            miscData2       = 0;
            miscData3       = 0;
            miscData4       = 0;

            isPushupToLookup = true;    //  true pushup jump reverse||false reverse jump pushup

            joypadSensitivity = 1;      // 0=Low 1=Medium 2=High

            rumbleOn = false;
        }

        /// <summary>
        /// Reads the same order Save writes. If the stream ends early, BinaryReader throws
        /// EndOfStreamException. Fields read before the failure keep their new values, and later
        /// fields keep their previous ones.
        /// </summary>
        public void Load(System.IO.BinaryReader fileStream)
        {
            //File version
            fileVersion = fileStream.ReadInt32();
            miscData1 = fileStream.ReadInt32();
            miscData2 = fileStream.ReadInt32();
            miscData3 = fileStream.ReadInt32();
            miscData4 = fileStream.ReadInt32();

            isPushupToLookup = fileStream.ReadBoolean();

            joypadSensitivity = fileStream.ReadInt32();

            rumbleOn = fileStream.ReadBoolean();
        }

        /// <summary>
        /// Must stay field-for-field in step with Load above.
        /// </summary>
        public void Save(System.IO.BinaryWriter fileStream)
        {
            //Save File Version
            fileStream.Write(fileVersion);

            fileStream.Write(miscData1);
            fileStream.Write(miscData2);
            fileStream.Write(miscData3);
            fileStream.Write(miscData4);

            fileStream.Write(isPushupToLookup);

            fileStream.Write(joypadSensitivity);

            fileStream.Write(rumbleOn);

        }


    }


    /// <summary>
    /// Serialised as four int32 stats followed by 24 bools, making a 40-byte record. The last four
    /// bools are combined badges granted through CheckForMultiBadgeAward.
    /// </summary>
    public class PlayerSaves_BadgeData
    {
        // stats 1st
        public int totalNumZombie_Kills;
        public int totalNumZombie_HeadShots;
        public int totalNumZombies_GrenadeKills;
        public int totalNumZombies_SetAlight;

        public bool badge_MildExterminator;
        public bool badge_DeathMaster;

        public bool badge_UseOnlyMachineGun;
        public bool badge_MachineGunRampage;
        public bool badge_UseOnlyShotgun;
        public bool badge_Pull;                                 //Use the door pull using food only
     
        public bool badge_SharpShooter_N_PerRound;              // 15 in a row
      
        public bool badge_SharpShooter_WhoaDoubleHeadshot;
        public bool badge_FlameZombie_10Secs;
        public bool badge_FlameZombie_20Secs;
        public bool badge_FlameGrilled;
        public bool badge_UnnecessaryViolence;
        public bool badge_LoseNoHealth;
        public bool badge_Grenade_MultiHit_5_Zombies;
        public bool badge_Rampage;
        public bool badge_Accuracy;
        public bool badge_Explorer;
        public bool badge_SharpShooter_LifetimeKills;
     
        public bool badge_GrenadeMoreThan_N_Zombies_Lifetime; 
        public bool badge_Incinerator_Lifetime;
        //--------------------------------

        // multi - award within badgeCheck

        public bool badge_AllComplete;
        public bool badge_AllCompleteGold;
        public bool badge_Get_10_Badges;
        public bool badge_UltimateMaster;                   // for both 10 badges and all complete
 
        // -------------------------

        public PlayerSaves_BadgeData()
        {
            // Starts with zero stats and no badges until Load fills it.
            ClearDefaultSettings();
        }

        public void ClearDefaultSettings()
        {
            //player stats
            totalNumZombie_Kills = 0;
            totalNumZombie_HeadShots = 0;
            totalNumZombies_GrenadeKills = 0;
            totalNumZombies_SetAlight = 0;

            badge_MildExterminator = false;
            badge_DeathMaster = false;

            badge_UseOnlyMachineGun = false;
            badge_MachineGunRampage = false;

            badge_UseOnlyShotgun = false;
            badge_Pull = false;

            badge_SharpShooter_N_PerRound = false;

            badge_SharpShooter_WhoaDoubleHeadshot = false;
            badge_FlameZombie_10Secs = false;
            badge_FlameZombie_20Secs = false;
            badge_FlameGrilled = false;
            badge_UnnecessaryViolence = false;
            badge_LoseNoHealth = false;
            badge_Grenade_MultiHit_5_Zombies = false;
            badge_Rampage = false;
            badge_Accuracy = false;
            badge_Explorer = false;
            badge_SharpShooter_LifetimeKills = false;


            badge_GrenadeMoreThan_N_Zombies_Lifetime = false;
            badge_Incinerator_Lifetime = false;

            badge_AllComplete = false;
            badge_AllCompleteGold = false;
            badge_Get_10_Badges = false;
            badge_UltimateMaster = false;

        }

        /// <summary>
        /// Writes stats first, then badges in declaration order; Load below must read in the same
        /// order.
        /// </summary>
        internal void Save(BinaryWriter fileStream)
        {

            //player stats
            fileStream.Write(totalNumZombie_Kills);
            fileStream.Write(totalNumZombie_HeadShots);
            fileStream.Write(totalNumZombies_GrenadeKills);
            fileStream.Write(totalNumZombies_SetAlight);

            //badges
            fileStream.Write(badge_MildExterminator);
            fileStream.Write(badge_DeathMaster);

            fileStream.Write(badge_UseOnlyMachineGun);
            fileStream.Write(badge_MachineGunRampage);

            fileStream.Write(badge_UseOnlyShotgun);
            fileStream.Write(badge_Pull);

            fileStream.Write(badge_SharpShooter_N_PerRound);

            fileStream.Write(badge_SharpShooter_WhoaDoubleHeadshot);
            fileStream.Write(badge_FlameZombie_10Secs);
            fileStream.Write(badge_FlameZombie_20Secs);
            fileStream.Write(badge_FlameGrilled);
            fileStream.Write(badge_UnnecessaryViolence);
            fileStream.Write(badge_LoseNoHealth);
            fileStream.Write(badge_Grenade_MultiHit_5_Zombies);
            fileStream.Write(badge_Rampage);
            fileStream.Write(badge_Accuracy);
            fileStream.Write(badge_Explorer);
            fileStream.Write(badge_SharpShooter_LifetimeKills);

            fileStream.Write(badge_GrenadeMoreThan_N_Zombies_Lifetime);
            fileStream.Write(badge_Incinerator_Lifetime);

            fileStream.Write(badge_AllComplete);
            fileStream.Write(badge_AllCompleteGold);
            fileStream.Write(badge_Get_10_Badges);
            fileStream.Write(badge_UltimateMaster);
        }

        /// <summary>
        /// Reads in exactly the order Save writes. A shorter stream fails partway with
        /// EndOfStreamException and leaves the remaining fields unchanged.
        /// </summary>
        internal void Load(BinaryReader fileStream)
        {

            //player stats
            totalNumZombie_Kills = fileStream.ReadInt32();
            totalNumZombie_HeadShots = fileStream.ReadInt32();
            totalNumZombies_GrenadeKills = fileStream.ReadInt32();
            totalNumZombies_SetAlight = fileStream.ReadInt32();

            //badges
            badge_MildExterminator = fileStream.ReadBoolean();
            badge_DeathMaster = fileStream.ReadBoolean();

            badge_UseOnlyMachineGun = fileStream.ReadBoolean();
            badge_MachineGunRampage = fileStream.ReadBoolean();

            badge_UseOnlyShotgun = fileStream.ReadBoolean();
            badge_Pull = fileStream.ReadBoolean();

            badge_SharpShooter_N_PerRound = fileStream.ReadBoolean();

            badge_SharpShooter_WhoaDoubleHeadshot = fileStream.ReadBoolean();
            badge_FlameZombie_10Secs = fileStream.ReadBoolean();
            badge_FlameZombie_20Secs = fileStream.ReadBoolean();
            badge_FlameGrilled = fileStream.ReadBoolean();
            badge_UnnecessaryViolence = fileStream.ReadBoolean();
            badge_LoseNoHealth = fileStream.ReadBoolean();
            badge_Grenade_MultiHit_5_Zombies = fileStream.ReadBoolean();
            badge_Rampage = fileStream.ReadBoolean();
            badge_Accuracy = fileStream.ReadBoolean();
            badge_Explorer = fileStream.ReadBoolean();
            badge_SharpShooter_LifetimeKills = fileStream.ReadBoolean();

            badge_GrenadeMoreThan_N_Zombies_Lifetime = fileStream.ReadBoolean();
            badge_Incinerator_Lifetime = fileStream.ReadBoolean();


            badge_AllComplete = fileStream.ReadBoolean();
            badge_AllCompleteGold = fileStream.ReadBoolean();
            badge_Get_10_Badges = fileStream.ReadBoolean();
            badge_UltimateMaster = fileStream.ReadBoolean();
        }



        /// <summary>
        /// Counts all 24 badge flags, including the four combined badges, so the result ranges from
        /// 0 to 24.
        /// </summary>
        public int NumberOfBadgesAwarded()
        {
            int count = 0;

            count += badge_MildExterminator ? 1 : 0;
            count += badge_DeathMaster ? 1 : 0;

            count += badge_UseOnlyMachineGun ? 1 : 0;
            count += badge_MachineGunRampage ? 1 : 0;

            count += badge_UseOnlyShotgun ? 1 : 0;
            count += badge_Pull ? 1 : 0;

            count += badge_SharpShooter_N_PerRound ? 1 : 0;

            count += badge_SharpShooter_WhoaDoubleHeadshot ? 1 : 0;
            count += badge_FlameZombie_10Secs ? 1 : 0;
            count += badge_FlameZombie_20Secs ? 1 : 0;
            count += badge_FlameGrilled ? 1 : 0;
            count += badge_UnnecessaryViolence ? 1 : 0;
            count += badge_LoseNoHealth ? 1 : 0;
            count += badge_Grenade_MultiHit_5_Zombies ? 1 : 0;
            count += badge_Rampage ? 1 : 0;
            count += badge_Accuracy ? 1 : 0;
            count += badge_Explorer ? 1 : 0;
            count += badge_SharpShooter_LifetimeKills ? 1 : 0;

            count += badge_GrenadeMoreThan_N_Zombies_Lifetime ? 1 : 0;
            count += badge_Incinerator_Lifetime ? 1 : 0;


            count += badge_AllComplete ? 1 : 0;
            count += badge_AllCompleteGold ? 1 : 0;
            count += badge_Get_10_Badges ? 1 : 0;
            count += badge_UltimateMaster ? 1 : 0;

            return count;
        }


        /// <summary>
        /// The count is taken once at the top, so a badge awarded earlier in this call does not
        /// raise it for the later tests. Both the Get_10_Badges and UltimateMaster awards also
        /// require badge_AllComplete. Because 24 flags are counted, a count of 23 without
        /// UltimateMaster means every other badge is held.
        /// </summary>
        internal void CheckForMultiBadgeAward()
        {
            int count = NumberOfBadgesAwarded();


            // do this just before badges screen gets updated and MessageBox gets put on screen  for use there too

            if (count >= 10 && badge_AllComplete == true)
            {
                    PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.Get_10_Badges);
            }

            // Depends on level records held by PlayerBadgesLevelsScoringAndSettings, not on this
            // object's counts.
            if (PlayerBadgesLevelsScoringAndSettings.HaveFinishedAllLevelsToGoldStandard() == true)
            {
                    PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.AllCompleteGold);
            }

            if (count >= 23 && badge_AllComplete == true)
            {
                    PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.UltimateMaster);
            }
        }

    }




    /// <summary>
    /// Serialised as two bools, nine int32 values, a bool and an int32, making a 43-byte record.
    /// ReceiveParseCompletedLevelStats merges each finished run into these best-ever values.
    /// </summary>
    public class PlayerSaves_LevelData
    {
        /// <summary>
        /// Sentinel for leastHealthLost. It is needed because 0 is a real best result (no health
        /// lost) and cannot mark the unset state.
        /// </summary>
        const int NotSetValue = -1;

        // preformance per user on each level:

        public bool levelFinished_Silver;
        public bool levelFinished_Gold;

        public int mostZombiesKilled;
        public int mostZombiesKilled_Headshots;
        public int mostZombiesKilled_BurntToDeath;
        public int mostZombiesKilled_BlownUp;

        public int mostBiohazCollected;
        /// <summary>
        /// Starts at NotSetValue rather than 0, so the first recorded run is taken as it is instead
        /// of being compared.
        /// </summary>
        public int leastHealthLost;
        public int highestAccuracy;

        /// <summary>
        /// Saved and loaded here, but ReceiveParseCompletedLevelStats leaves both attempt counters
        /// unchanged.
        /// </summary>
        public int attempts_Died;
        public int attempts_FinishedLevel;

        // level stats for two player version

        public bool levelFinished_TwoPlayerCoop;  // must have played level

        // default 0
        public int misc_TwoPlayerCoop;


        public PlayerSaves_LevelData()
        {
            ClearDefaultSettings();
        }

        public void ClearDefaultSettings()
        {
            levelFinished_Silver = false;
            levelFinished_Gold = false;

            mostZombiesKilled = 0;
            mostZombiesKilled_Headshots = 0;
            mostZombiesKilled_BurntToDeath = 0;
            mostZombiesKilled_BlownUp = 0;

            mostBiohazCollected = 0;
            leastHealthLost = NotSetValue;
            highestAccuracy = 0;

            attempts_Died = 0;
            attempts_FinishedLevel = 0;

            // two player

            levelFinished_TwoPlayerCoop  = false;
            misc_TwoPlayerCoop           = 0;
        }


        /// <summary>
        /// Field order here defines the record layout and must match Load.
        /// </summary>
        internal void Save(BinaryWriter fileStream)
        {
            fileStream.Write(levelFinished_Silver);
            fileStream.Write(levelFinished_Gold);
            fileStream.Write(mostZombiesKilled);
            fileStream.Write(mostZombiesKilled_Headshots);
            fileStream.Write(mostZombiesKilled_BurntToDeath);
            fileStream.Write(mostZombiesKilled_BlownUp);

            fileStream.Write(mostBiohazCollected);
            fileStream.Write(leastHealthLost);
            fileStream.Write(highestAccuracy);

            fileStream.Write(attempts_Died);
            fileStream.Write(attempts_FinishedLevel);

            fileStream.Write(levelFinished_TwoPlayerCoop);
            fileStream.Write(misc_TwoPlayerCoop);

        }

        /// <summary>
        /// Mirrors Save; a short stream throws partway and leaves later fields as they were.
        /// </summary>
        internal void Load(BinaryReader fileStream)
        {
            levelFinished_Silver = fileStream.ReadBoolean();
            levelFinished_Gold = fileStream.ReadBoolean();
            mostZombiesKilled = fileStream.ReadInt32();
            mostZombiesKilled_Headshots = fileStream.ReadInt32();
            mostZombiesKilled_BurntToDeath = fileStream.ReadInt32();
            mostZombiesKilled_BlownUp = fileStream.ReadInt32();

            mostBiohazCollected = fileStream.ReadInt32();
            leastHealthLost = fileStream.ReadInt32();
            highestAccuracy = fileStream.ReadInt32();

            attempts_Died = fileStream.ReadInt32();
            attempts_FinishedLevel = fileStream.ReadInt32();

            levelFinished_TwoPlayerCoop = fileStream.ReadBoolean();
            misc_TwoPlayerCoop          = fileStream.ReadInt32();
        }




        /// <summary>
        /// For single player, silver is set and gold is only ever raised, never cleared. Each
        /// maximum keeps the larger value and health lost keeps the smaller one. For example,
        /// stored kills of 30 and a run of 25 stays 30. Any other game type only sets the co-op
        /// flag and ignores all the statistics passed in.
        /// </summary>
        public void ReceiveParseCompletedLevelStats(GameType game_type, int nkills, int nkills_headshots, int nkills_burnttodeath, int nkills_blownup, int n_collected, int healthlost,
            int accuracy, bool gold_standard)
        {
            if (game_type == GameType.SinglePlayer)
            {
                levelFinished_Silver = true; // bad given the params var names

                if (gold_standard == true)
                {
                    levelFinished_Gold = gold_standard;
                }

                mostZombiesKilled = Math.Max(mostZombiesKilled, nkills);
                mostZombiesKilled_Headshots = Math.Max(mostZombiesKilled_Headshots, nkills_headshots);
                mostZombiesKilled_BurntToDeath = Math.Max(mostZombiesKilled_BurntToDeath, nkills_burnttodeath);
                mostZombiesKilled_BlownUp = Math.Max(mostZombiesKilled_BlownUp, nkills_blownup);

                mostBiohazCollected = Math.Max(mostBiohazCollected, n_collected);

                // Without this check, Math.Min(-1, healthlost) would keep -1 forever. Runs that
                // lose 40, then 25, then 60 store 40, then 25, then keep 25.
                if (leastHealthLost == NotSetValue)
                {
                    leastHealthLost = healthlost;
                }
                else
                {
                    leastHealthLost = Math.Min(leastHealthLost, healthlost);
                }

                highestAccuracy = Math.Max(highestAccuracy, accuracy);
            }
            else
            {
                // save only as %S_1 in level name as variables are very specific and so identital to the singeplayer
                levelFinished_TwoPlayerCoop = true;
            }
        }


        /// <summary>
        /// Lets code tell the -1 sentinel apart from a real recorded value; it stays false until
        /// the first single-player completion is merged.
        /// </summary>
        public bool HasHealthLostGotValue()
        {
            return (leastHealthLost == NotSetValue) ? false : true;
        }

    }
}
