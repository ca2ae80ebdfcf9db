/*
 * Holds the game's level setup, start positions, scoring rules and badge rules as static state,
 * along with the player's saved progress and control options in one shared PlayerSavedSettings.
 * The static constructor builds the fixed coordinate tables and loads the first level's values.
 * After that, InitialiseLevelValues replaces the whole set of initLevel_ fields: each level
 * routine first resets them through ClearLevelValues, then layers shared defaults and that level's
 * figures on top. At mission end, SendLevelStatsToSaveSettings compares player one's run stats
 * with the gold thresholds, records success or failure in the current level's savesLevels slot,
 * and triggers badge checks. Lifetime counters raise badges at fixed thresholds, and the option
 * methods copy control settings into the save and write it through LoadSaveHelpers.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using LanmeLin;

namespace ZombieDeathQuota
{
    /// <summary>
    /// Every member is static apart from an empty constructor, so all callers share one copy of the
    /// level settings and the saved data; instances carry no state of their own.
    /// </summary>
    public class PlayerBadgesLevelsScoringAndSettings
    {
        /// <summary>
        /// Number of playable levels, used by HaveFinishedAllLevelsToGoldStandard and
        /// IsOnLastLevel; with 6, the last level is zero-based index 5. It is separate from the
        /// length of savesLevels, which GetLevelNumberIndexZeroBased uses as its own bound.
        /// </summary>
        public const int Number_Of_Levels = 6;
        /// <summary>
        /// Single shared save object, created in the static constructor. LoadFile_Once fills this
        /// same instance, and the badge, level-stat and option methods all read and write through
        /// it.
        /// </summary>
        public static PlayerSavedSettings savedSettings;

        /// <summary>
        /// Player one's spawn cells, indexed by start point: index 0 is a debug start and 1 to 8
        /// are named map spots. GetStartLocationDirection's switch uses the same indices, so
        /// reordering entries means updating its cases too.
        /// </summary>
        static CanvasInt3[] delaStartLocations;
        /// <summary>
        /// Mirrors delaStartLocations entry for entry, each shifted by 2 cells on X or Z so the
        /// second player's cell differs from player one's. Both arrays must keep the same length
        /// and order.
        /// </summary>
        static CanvasInt3[] player2_StartLocations;
        /// <summary>
        /// Pickup cells grouped by area as the inline comments mark; the array is publicly
        /// readable.
        /// </summary>
        public static CanvasInt3[] standardPickupLocations;

        /// <summary>
        /// Each entry packs a cell position in X, Y and Z, plus a fourth value in W that this class
        /// never reads.
        /// </summary>
        public static Vector4[] robotSittingRobotLocations;
        /// <summary>
        /// Drone cells, 22 of them, stored as plain CanvasInt3 values with no fourth component,
        /// unlike the sitting robot table.
        /// </summary>
        public static CanvasInt3[] droneLocations;

        /// <summary>
        /// Current level. Its integer value becomes the savesLevels index through
        /// GetLevelNumberIndexZeroBased, so the enum's numbering decides which save slot a run
        /// updates.
        /// </summary>
        public static WorldLevelName initLevel_LevelName;
        public static FogAndLightingConditions initLevel_FogSettings;

        public static int initLevel_iStartPoint;
        public static int initLevel_NumRedZombies;
        public static int initLevel_NumGreenZombies;
        public static int initLevel_NumBiohazardContainers;
        public static int initLevel_NumFirstAidPacks;
        public static int initLevel_NumAmmoBoxes;
        public static int initLevel_NumGrenadeBoxes;

        public static int initLevel_Num_Shotguns_OnMap;
        public static int initLevel_Num_Rifles_OnMap;
        public static int initLevel_Num_MachineGuns_OnMap;
        public static int initLevel_Num_FlameThrowers_OnMap;

        public static bool initLevel_StartWith_Shotgun;
        public static bool initLevel_StartWith_Rifle;
        public static bool initLevel_StartWith_MachineGun;
        public static bool initLevel_StartWith_FlameThrower;
        public static bool initLevel_StartWith_Jetpack;

        public static int initLevel_StartWith_Health;
        public static int initLevel_StartWith_NumGrenades;
        public static int initLevel_StartWith_NumFirstAidPacks;

        /// <summary>
        /// Win targets for the current level, shown by DrawLevelStartText at level start. The
        /// numbered-level routines store their power-core count in
        /// initLevel_NumBiohazardContainersRequired.
        /// </summary>
        public static int initLevel_NumZombieDeathsRequired;
        public static int initLevel_NumBiohazardContainersRequired;

        /// <summary>
        /// Gold thresholds read by HasReachedGoldStandard. Each count must be at least its value,
        /// except health lost, which must be at most initLevel_GoldAward_Maximum_HealthLost.
        /// </summary>
        public static int initLevel_GoldAward_Num_ZombieDeathsRequired;
        public static int initLevel_GoldAward_Num_BiohazardContainersRequired;
        public static int initLevel_GoldAward_Num_HeadShotsRequired;
        public static int initLevel_GoldAward_Num_BlownUpRequired;
        public static int initLevel_GoldAward_Num_Zombies_IgnitedRequired;
        public static int initLevel_GoldAward_Minimum_Accuracy;
        public static int initLevel_GoldAward_Maximum_HealthLost;
        public static int initLevel_GoldAward_Num_RedZombiesKillsRequired;

        /// <summary>
        /// When true, gold also requires Stats_HaveUsed_Shotgun_MachineGun_FlameThrower on player
        /// one; when false, that test passes outright.
        /// </summary>
        public static bool initLevel_GoldAward_MustUse_Shotgun_MachineGun_FlameThrower;

        /// <summary>
        /// Dog spawn settings. ClearLevelValues and each Init_Dog_ preset write all six together,
        /// so no value from an earlier preset remains.
        /// </summary>
        public static bool initLevel_DogSpawn_AllowSpawn;
        public static float initLevel_DogSpawn_MaximumBrightnessCanSpawnIn;
        public static int initLevel_DogSpawn_NumSecondsMin;
        public static int initLevel_DogSpawn_NumSecondsMax;
        public static float initLevel_DogSpawn_HHAttack;
        public static float initLevel_DogSpawn_BririniaSad;

        public PlayerBadgesLevelsScoringAndSettings()
        {
        }

        /// <summary>
        /// Runs once, before the class is first used. The order matters: savedSettings exists
        /// first, then the coordinate tables are filled, then the level fields are cleared and set
        /// to the first level. As a result, start-location and scoring methods work before any
        /// level is chosen explicitly.
        /// </summary>
        static PlayerBadgesLevelsScoringAndSettings()
        {
            savedSettings = new PlayerSavedSettings ();
            PlayerBadgesLevelsScoringAndSettings.InitialiseDelaStartLocations();
            PlayerBadgesLevelsScoringAndSettings.InitialiseStandardPickupLocations();
            PlayerBadgesLevelsScoringAndSettings.InitialiseRobotLocations_SittingRobots();
            PlayerBadgesLevelsScoringAndSettings.InitialiseRobotLocations_Drones();
            PlayerBadgesLevelsScoringAndSettings.ClearLevelValues();
            PlayerBadgesLevelsScoringAndSettings.Init_FirstLevelValues();
        }

        /// <summary>
        /// Builds both start tables together so their lengths stay equal.
        /// GetStartLocationInt3_Player1 and _Player2 each clamp against their own array.
        /// </summary>
        static void InitialiseDelaStartLocations()
        {
            PlayerBadgesLevelsScoringAndSettings.delaStartLocations = new CanvasInt3[]
            {
                new CanvasInt3(21, 1, 120), // default start for debugging
		new CanvasInt3(183, 10, 50), //MAIN CASTLE
		new CanvasInt3(142, 28, 97), //THRONE ROOM
		new CanvasInt3(144, 14, 131), //TWISTY LOOKOUT
		new CanvasInt3(80, 3, 150), //graveyard start
		new CanvasInt3(47, 12, 62), //building site start
		new CanvasInt3(54, 12, 164), //runway
		new CanvasInt3(147, 1, 175), //arena.
                new CanvasInt3(96, 20, 62) //farming
            };
            // Entry i is entry i of delaStartLocations moved 2 cells. For example, index 1 goes
            // from (183, 10, 50) to (183, 10, 48), and index 2 from (142, 28, 97) to (140, 28,
            // 97).
            PlayerBadgesLevelsScoringAndSettings.player2_StartLocations = new CanvasInt3[]
            {
                new CanvasInt3(21, 1, 120+2), // default start for debugging
		new CanvasInt3(183, 10, 50-2), //MAIN CASTLE
		new CanvasInt3(142-2, 28, 97), //THRONE ROOM
		new CanvasInt3(144+2, 14, 131), //TWISTY LOOKOUT
		new CanvasInt3(80, 3, 150+2), //graveyard start
		new CanvasInt3(47+2, 12, 62), //building site start
		new CanvasInt3(54, 12, 164-2), //runway
		new CanvasInt3(147, 1, 175-2), //arena.
                new CanvasInt3(96+2, 20, 62) //farming
            };
        }
        /// <summary>
        /// The area comments only label groups; the result is one flat list of 28 cells. The
        /// trailing comma after the last entry is allowed in C# array initializers, so more entries
        /// can be appended without editing the line before.
        /// </summary>
        static void InitialiseStandardPickupLocations()
        {
            PlayerBadgesLevelsScoringAndSettings.standardPickupLocations = new CanvasInt3[]{ 
                new CanvasInt3(128, 10, 69), //main castle higher
                new CanvasInt3(143, 10, 58),  //main castle higher
                new CanvasInt3(127, 28, 57),  //Main Castle lower
                new CanvasInt3(144, 28, 62),  //Main Castle lower
                new CanvasInt3(126, 28, 73),  //Main Castle lower
                new CanvasInt3(141, 24, 75),  //Main Castle lower

                new CanvasInt3(29, 12, 149),  // woods under flyover
                new CanvasInt3(24, 1, 98),  // woods under flyover
                new CanvasInt3(9, 1, 88),  // woods under flyover

                new CanvasInt3(46, 1, 11),  // graveyard

                new CanvasInt3(126, 3, 4), // castle front
                new CanvasInt3(147, 8, 13), // castle front

                new CanvasInt3(183, 7, 32), // castle front right - bottom area

                new CanvasInt3(141, 34, 69), // throne room
                new CanvasInt3(140, 28, 80), //throneroom

                new CanvasInt3(98, 20, 45),     //above restaurant
                new CanvasInt3(118, 14, 83),  //above restaurant
                new CanvasInt3(126, 14, 95),  //above restaurant
                new CanvasInt3(136, 14, 64), //above restaurant
                new CanvasInt3(119, 8, 37), //in restaurant


                new CanvasInt3(43, 13, 10),  // building site

                new CanvasInt3(138, 9, 155), //arena
                new CanvasInt3(8, 1, 185), //arena
                new CanvasInt3(78, 9, 100), //arena
                new CanvasInt3(164, 2, 120), //arena
                new CanvasInt3(176, 1, 163), //arena

                new CanvasInt3(110, 10, 129), //Bridge
                new CanvasInt3(78, 2, 116), //Bridge

            };
        }
        /// <summary>
        /// The array is declared with length 43, so C# rejects the initializer unless it holds
        /// exactly 43 entries. The blank lines only group entries and do not change that count.
        /// </summary>
        static void InitialiseRobotLocations_SittingRobots()
        {
            PlayerBadgesLevelsScoringAndSettings.robotSittingRobotLocations = new Vector4[43]
            {

                new Vector4(123, 4, 6, 0),
                new Vector4(143, 14, 107, 73),
                new Vector4(137, 14, 96, 0),
                new Vector4(134, 14, 92, 50),
                new Vector4(118, 14, 66, 75),
                new Vector4(147, 10, 74, 50),
                new Vector4(167, 10, 47, 50),
                new Vector4(164, 10, 55, 25),
                new Vector4(136, 10, 66, 50),
                new Vector4(164, 17, 28, 0),
                new Vector4(164, 2, 127, 76),
                new Vector4(137, 28, 82, 75),
                new Vector4(59, 7, 161, 0),
                new Vector4(55, 8, 163, 50),
                new Vector4(45, 12, 166, 0),
                new Vector4(136, 10, 159, 41),
                new Vector4(138, 24, 63, 50),
                new Vector4(116, 20, 59, 0),
                new Vector4(97, 20, 49, 75),
                new Vector4(129, 28, 55, 0),
                new Vector4(134, 28, 69, 50),
                new Vector4(42, 13, 38, 75),
                new Vector4(47, 13, 13, 0),
                new Vector4(125, 8, 34, 25),
                new Vector4(159, 4, 125, 75),
                new Vector4(187, 2, 59, 75),
                new Vector4(161, 22, 63, 75),
                new Vector4(133, 28, 79, 50),
                new Vector4(11, 2, 88, 0),
                new Vector4(23, 1, 14, 0),
                new Vector4(57, 1, 10, 0),
                new Vector4(99, 19, 42, 0),

                new Vector4( 113, 6, 136, 50),
                new Vector4( 122, 4, 143, 50),
                new Vector4( 149, 10, 156, 50),
                new Vector4( 92, 2, 147, 0),
                new Vector4( 22, 12, 161, 25),
                new Vector4( 21, 12, 155, 25),
                new Vector4( 81, 2, 137, 75),
                new Vector4( 95, 3, 135, 25),
                new Vector4( 112, 3, 160, 25),

                new Vector4( 141, 34, 61, 25),
                new Vector4( 128, 28, 59, 50)
            };
        }
        static void InitialiseRobotLocations_Drones()
        {
            PlayerBadgesLevelsScoringAndSettings.droneLocations = new CanvasInt3[]
            {
                new CanvasInt3(16, 6, 43),
                new CanvasInt3(18, 7, 78),
                new CanvasInt3(42, 6, 128),
                new CanvasInt3(44, 7, 101),
                new CanvasInt3(13, 11, 175),
                new CanvasInt3(21, 12, 181),
                new CanvasInt3(92, 6, 173),
                new CanvasInt3(112, 6, 179),
                new CanvasInt3(184, 13, 148),
                new CanvasInt3(183, 13, 111),
                new CanvasInt3(172, 17, 29),
                new CanvasInt3(151, 30, 44),
                new CanvasInt3(93, 20, 11),
                new CanvasInt3(45, 20, 12),
                new CanvasInt3(47, 24, 37),
                new CanvasInt3(41, 24, 37),
                new CanvasInt3(90, 29, 93),
                new CanvasInt3(96, 31, 79),
                new CanvasInt3(138, 30, 62),
                new CanvasInt3(138, 30, 65),
                new CanvasInt3(114, 32, 116),
                new CanvasInt3(127, 33, 115)
            };
        }
        //OUTPUT FUNCTIONS:
        public static CanvasInt3 GetStartLocationInt3_Player1(int i)
        {
            // Out-of-range indices are clamped rather than rejected. With 9 entries, -3 becomes 0
            // and 12 becomes 8, so a bad start point still yields a real cell: the farming start
            // for large values.
            if (i < 0)
            {
                i = 0;
            }
            else if (i >= PlayerBadgesLevelsScoringAndSettings.delaStartLocations.Length)
            {
                i = PlayerBadgesLevelsScoringAndSettings.delaStartLocations.Length - 1;
            }
            return PlayerBadgesLevelsScoringAndSettings.delaStartLocations[i];
        }
        public static CanvasInt3 GetStartLocationInt3_Player2(int i)
        {
            // Same clamping as player one, but against player2_StartLocations; the two arrays must
            // stay the same length for one index to pick matching spots.
            if (i < 0)
            {
                i = 0;
            }
            else if (i >= PlayerBadgesLevelsScoringAndSettings.player2_StartLocations.Length)
            {
                i = PlayerBadgesLevelsScoringAndSettings.player2_StartLocations.Length - 1;
            }
            return PlayerBadgesLevelsScoringAndSettings.player2_StartLocations[i];
        }
        /// <summary>
        /// Picks the table by player: only SplitscreenPlayer.One_LHS_Della reads player one's
        /// starts, and any other value reads player two's. The vector from GetCenteOfCubeVec3 is
        /// then adjusted in height.
        /// </summary>
        public static Vector3 GetStartLocation(int i, SplitscreenPlayer player_name)
        {
            Vector3 v;
            v = new Vector3();
            if (player_name == SplitscreenPlayer.One_LHS_Della)
            {
                //get player one location.
                CanvasInt3 c = PlayerBadgesLevelsScoringAndSettings.GetStartLocationInt3_Player1(i);
                v = c.GetCenteOfCubeVec3();
            }
            else
            {
                //get player two location.
                CanvasInt3 c = PlayerBadgesLevelsScoringAndSettings.GetStartLocationInt3_Player2(i);
                v = c.GetCenteOfCubeVec3();
            }
            // Together the two Y adjustments add 1.2 to the returned vector. If its Y were 10.5,
            // the spawn height would be 11.7; changing either step moves every spawn height.
            v.Y -= 0.5f; //stop player dropping from towards roof.
            v.Y += 1.7f; //stop being on ground
            return v;
        }
        /// <summary>
        /// Facing angle in radians for start point i, using the same indices as the start tables.
        /// Unlike those lookups it does not clamp, so an index outside 0 to 8 gets the default 0
        /// rather than the last entry's angle. It takes no player, so both players' starts at one
        /// index share one angle.
        /// </summary>
        public static float GetStartLocationDirection(int i)
        {
            switch (i)
            {

                // Cases 0 and 4 return fixed radian values directly; the other cases are multiples
                // of Pi, e.g. case 1 gives 0.5 × Pi ≈ 1.5708.
                case 0://default start point for debugging.
                    return 5.215044f;
                case 1://main castle
                    return 0.5f * MathHelper.Pi;
                case 2://throne room
                    return 1.0f * MathHelper.Pi;
                case 3://twisty clifftop
                    return 0.0f * MathHelper.Pi;

                case 4://start point near graveyard
                    return 4.649557f;
                case 5://near building site
                    return 0.00f * MathHelper.Pi;
                case 6://near runway
                    return 0.5f * MathHelper.Pi;
                case 7://near arena
                    return 0.5f * MathHelper.Pi;

                case 8://farm
                    return 0f * MathHelper.Pi;

                default: return 0.0f;
            }
        }
        //*******************************************************************************************
        //FULL LEVEL LOAD OUT
        //*******************************************************************************************

        static void ClearLevelValues()
        {
            // Resets every initLevel_ field to a neutral baseline so a new level never inherits
            // the previous level's values; every full level routine starts here. Most counts go to
            // 0 and flags to false.
            initLevel_LevelName = WorldLevelName.First;
            initLevel_FogSettings = FogAndLightingConditions.ClearDay;

            initLevel_iStartPoint = 0;
            initLevel_NumRedZombies = 0;
            initLevel_NumGreenZombies = 0;
            initLevel_NumBiohazardContainers = 0;
            initLevel_NumFirstAidPacks = 0;
            initLevel_NumAmmoBoxes = 0;
            initLevel_NumGrenadeBoxes = 0;

            initLevel_Num_Shotguns_OnMap = 0;
            initLevel_Num_Rifles_OnMap = 0;
            initLevel_Num_MachineGuns_OnMap = 0;
            initLevel_Num_FlameThrowers_OnMap = 0;

            initLevel_StartWith_Shotgun = false;
            initLevel_StartWith_Rifle = false;
            initLevel_StartWith_MachineGun = false;
            initLevel_StartWith_FlameThrower = false;
            initLevel_StartWith_Jetpack = false;

            // Starting health is the one start value not zeroed: it is 99 here and in every
            // routine that sets it.
            initLevel_StartWith_Health = 99;
            initLevel_StartWith_NumGrenades = 0;
            initLevel_StartWith_NumFirstAidPacks = 0;

            initLevel_NumZombieDeathsRequired = 0;
            initLevel_NumBiohazardContainersRequired = 0;

            // With these cleared thresholds, each gold count test compares against 0 and health
            // lost against 10000. Any run with non-negative counts, accuracy of 0 or more and at
            // most 10000 health lost therefore meets gold, unless a level raises the thresholds.
            // Of the routines here, only Init_TestLevelValues does.
            initLevel_GoldAward_Num_ZombieDeathsRequired = 0;
            initLevel_GoldAward_Num_BiohazardContainersRequired = 0;
            initLevel_GoldAward_Num_HeadShotsRequired = 0;
            initLevel_GoldAward_Num_BlownUpRequired = 0;
            initLevel_GoldAward_Num_Zombies_IgnitedRequired = 0;
            initLevel_GoldAward_Minimum_Accuracy = 0;
            initLevel_GoldAward_Maximum_HealthLost = 10000;
            initLevel_GoldAward_Num_RedZombiesKillsRequired = 0;

            initLevel_GoldAward_MustUse_Shotgun_MachineGun_FlameThrower = false;

            // Dog spawning starts off. The five tuning values match Init_Dog_OftenAttack, so
            // switching AllowSpawn on alone would give that preset.
            initLevel_DogSpawn_AllowSpawn = false;
            initLevel_DogSpawn_MaximumBrightnessCanSpawnIn = 1.5f;
            initLevel_DogSpawn_NumSecondsMin = 12;
            initLevel_DogSpawn_NumSecondsMax = 18;
            initLevel_DogSpawn_HHAttack = 0.33f;
            initLevel_DogSpawn_BririniaSad = 0.33f;
        }
        /// <summary>
        /// Each Init_Dog_ preset writes all six dog fields, so calling one after a level routine
        /// fully replaces the dog settings. The presets differ in spawn interval range and
        /// HHAttack, and the InDark preset also lowers MaximumBrightnessCanSpawnIn.
        /// </summary>
        static void Init_Dog_OftenAttack()
        {
            initLevel_DogSpawn_AllowSpawn = true;
            initLevel_DogSpawn_MaximumBrightnessCanSpawnIn = 1.5f;
            initLevel_DogSpawn_NumSecondsMin = 12;
            initLevel_DogSpawn_NumSecondsMax = 18;
            initLevel_DogSpawn_HHAttack = 0.33f;
            initLevel_DogSpawn_BririniaSad = 0.33f;
        }
        /// <summary>
        /// Shortens the interval range from 12–18 to 5–10 and raises HHAttack from 0.33 to 0.53.
        /// </summary>
        static void Init_Dog_ConstantAttack() // for when we're feeling mean
        {
            initLevel_DogSpawn_AllowSpawn = true;
            initLevel_DogSpawn_MaximumBrightnessCanSpawnIn = 1.5f;
            initLevel_DogSpawn_NumSecondsMin = 5;
            initLevel_DogSpawn_NumSecondsMax = 10;
            initLevel_DogSpawn_HHAttack = 0.53f;
            initLevel_DogSpawn_BririniaSad = 0.33f;
        }
        /// <summary>
        /// Same HHAttack as ConstantAttack, but with a 2–4 range and a brightness cap of 0.4
        /// instead of 1.5.
        /// </summary>
        static void Init_Dog_ConstantAttack_InDark() // for when we're feeling mean
        {
            initLevel_DogSpawn_AllowSpawn = true;
            initLevel_DogSpawn_MaximumBrightnessCanSpawnIn = 0.4f;
            initLevel_DogSpawn_NumSecondsMin = 2;
            initLevel_DogSpawn_NumSecondsMax = 4;
            initLevel_DogSpawn_HHAttack = 0.53f;
            initLevel_DogSpawn_BririniaSad = 0.33f;
        }
        /// <summary>
        /// Longest interval range, 25–35, with HHAttack 0.53 and the usual brightness cap of 1.5.
        /// </summary>
        static void Init_Dog_RareAttack()
        {
            initLevel_DogSpawn_AllowSpawn = true;
            initLevel_DogSpawn_MaximumBrightnessCanSpawnIn = 1.5f;
            initLevel_DogSpawn_NumSecondsMin = 25;
            initLevel_DogSpawn_NumSecondsMax = 35;
            initLevel_DogSpawn_HHAttack = 0.53f;
            initLevel_DogSpawn_BririniaSad = 0.33f;
        }
        /// <summary>
        /// Overwrites only the four on-map weapon counts (2 machine guns, 2 rifles, none of the
        /// others) and leaves every other field as it is.
        /// </summary>
        static void AddGuns()
        {
            initLevel_Num_Shotguns_OnMap = 0;
            initLevel_Num_MachineGuns_OnMap = 2;
            initLevel_Num_Rifles_OnMap = 2;
            initLevel_Num_FlameThrowers_OnMap = 0;
        }
        /// <summary>
        /// Builds the online settings from a cleared base, so the gold thresholds keep their
        /// cleared values. Unlike the numbered levels, it does not start the player with a shotgun
        /// and places no guns on the map.
        /// </summary>
        public static void InitialiseLevelValues_ForOnline()
        {
            ClearLevelValues();
            initLevel_LevelName = WorldLevelName.First;
            initLevel_FogSettings = FogAndLightingConditions.ClearDay;

            initLevel_iStartPoint = 0;
            initLevel_NumRedZombies = 0;
            initLevel_NumGreenZombies = 5;
            initLevel_NumGreenZombies = 20;
            initLevel_NumBiohazardContainers = 4;
            initLevel_NumFirstAidPacks = 1;
            initLevel_NumAmmoBoxes = 1;
            initLevel_NumGrenadeBoxes = 1;

            initLevel_Num_Shotguns_OnMap = 0;
            initLevel_Num_Rifles_OnMap = 0;
            initLevel_Num_MachineGuns_OnMap = 0;
            initLevel_Num_FlameThrowers_OnMap = 0;

            initLevel_StartWith_Shotgun = false;
            initLevel_StartWith_Rifle = false;
            initLevel_StartWith_MachineGun = false;
            initLevel_StartWith_FlameThrower = false;

            initLevel_StartWith_Health = 99;
            initLevel_StartWith_NumGrenades = 6;
            initLevel_StartWith_NumFirstAidPacks = 1;

            // The targets are 15 zombie deaths and 3 containers, while 4 containers are placed, so
            // one placed container may be left uncollected.
            initLevel_NumZombieDeathsRequired = 15;
            initLevel_NumBiohazardContainersRequired = 3;

            initLevel_DogSpawn_AllowSpawn = false;
            initLevel_DogSpawn_MaximumBrightnessCanSpawnIn = 1.5f;
            initLevel_DogSpawn_NumSecondsMin = 12;
            initLevel_DogSpawn_NumSecondsMax = 18;
            initLevel_DogSpawn_HHAttack = 0.33f;
            initLevel_DogSpawn_BririniaSad = 0.33f;
        }

        //FOR A NUMBER OF LEVELS, CAN COUNT ON USING THE SAME...
        static void RobotGameLevelValues_LevelName_StartPoint_PowerCoresRequired(WorldLevelName level_name, int i_startpoint, int num_powercores_required)
        {
            // The power-core count is stored in initLevel_NumBiohazardContainersRequired, which
            // DrawLevelStartText shows as the container target. The start point indexes the start
            // tables and GetStartLocationDirection.
            initLevel_LevelName = level_name;
            initLevel_iStartPoint = i_startpoint;
            initLevel_NumBiohazardContainersRequired = num_powercores_required;
        }
        static void RobotGameLevelValues_SpawnNumberOfRobots(int num_red_zombs, int num_green_zombs)
        {
            // Red and green counts are set together, with red as the first argument.
            initLevel_NumRedZombies = num_red_zombs;
            initLevel_NumGreenZombies = num_green_zombs;
        }
        static void RobotGameLevelValues_SpawnNumberOfContainers(int num_biohazard_containers, int num_grenade_boxes)
        {
            // Sets the placed containers and grenade boxes; the first-aid and ammo counts come
            // from RobotGameDefaultLevelValues.
            initLevel_NumBiohazardContainers = num_biohazard_containers;
            initLevel_NumGrenadeBoxes = num_grenade_boxes;
        }
        static void RobotGameLevelValues_StartWith_MachineGun_Rifle(bool start_with_machine_gun, bool start_with_rifle)
        {
            // The argument order is machine gun then rifle, while the assignments run rifle first.
            // For example, (true, false) gives a machine gun and no rifle, as the second level
            // uses.
            initLevel_StartWith_Rifle = start_with_rifle;
            initLevel_StartWith_MachineGun = start_with_machine_gun;
        }

        /// <summary>
        /// Shared base for the numbered levels: clears everything, then sets the values they all
        /// share. Callers must run this before the RobotGameLevelValues_ helpers, because its
        /// ClearLevelValues call would wipe anything set earlier.
        /// </summary>
        static void RobotGameDefaultLevelValues()
        {
            ClearLevelValues();
            initLevel_FogSettings = FogAndLightingConditions.ClearDay;
            
            // Every numbered level places one rifle, one machine gun and two first-aid packs, and
            // starts the player with a shotgun, 4 grenades and 1 first-aid pack.
            initLevel_Num_Rifles_OnMap = 1;
            initLevel_Num_MachineGuns_OnMap = 1;
            initLevel_NumFirstAidPacks = 2;
            initLevel_NumAmmoBoxes = 0;

            initLevel_StartWith_Shotgun = true;
            initLevel_StartWith_NumGrenades = 4;
            initLevel_StartWith_NumFirstAidPacks = 1;



            // These repeat the cleared values, so numbered levels set no zombie-death target and
            // keep dogs off; DrawLevelStartText then shows 0 deaths required.
            initLevel_NumZombieDeathsRequired = 0;

            initLevel_DogSpawn_AllowSpawn = false;
            initLevel_DogSpawn_MaximumBrightnessCanSpawnIn = 1.5f;
            initLevel_DogSpawn_NumSecondsMin = 12;
            initLevel_DogSpawn_NumSecondsMax = 18;
            initLevel_DogSpawn_HHAttack = 0.33f;
            initLevel_DogSpawn_BririniaSad = 0.33f;
        }

        /// <summary>
        /// Builds a quick level on any given map: start point 0, 1 container required out of 20
        /// placed, 3 red and 12 green zombies, both guns from the start, and 10 grenade boxes.
        /// </summary>
        static void Init_EasyTestLevelValues(WorldLevelName level_name)
        {
            RobotGameDefaultLevelValues();


            RobotGameLevelValues_LevelName_StartPoint_PowerCoresRequired(level_name, 0, 1);
            
            RobotGameLevelValues_SpawnNumberOfRobots(3, 12);
            RobotGameLevelValues_StartWith_MachineGun_Rifle(true, true);

            RobotGameLevelValues_SpawnNumberOfContainers(20, 10);
        }

        /// <summary>
        /// Overrides a subset of fields on top of whatever level is loaded: 2 red and 2 green
        /// zombies, both guns, 8 grenades, 2 first-aid packs and 1 container required. It must run
        /// after a level routine, because any routine's ClearLevelValues would undo it; untouched
        /// fields such as containers placed stay as that level set them.
        /// </summary>
        static void Init_Ammend_MakeLevelEasy()
        {
            initLevel_NumRedZombies = 2;
            initLevel_NumGreenZombies = 2;

            initLevel_StartWith_Rifle = true;
            initLevel_StartWith_MachineGun = true;
            initLevel_StartWith_Health = 99;
            initLevel_StartWith_NumGrenades = 8;
            initLevel_StartWith_NumFirstAidPacks = 2;

            initLevel_NumBiohazardContainersRequired = 1;
        }


        static void Init_FirstLevelValues()
        {
            //VERY NORMAL FIRST LEVEL. (NO MACH GUN, NO RIFLE)
            RobotGameDefaultLevelValues();


            // Start point 0, 9 of the 20 placed containers required, 5 red and 15 green zombies,
            // and no grenade boxes placed.
            RobotGameLevelValues_LevelName_StartPoint_PowerCoresRequired(WorldLevelName.First, 0, 9);

            RobotGameLevelValues_SpawnNumberOfRobots(5, 15);
            RobotGameLevelValues_StartWith_MachineGun_Rifle(false, false);

            RobotGameLevelValues_SpawnNumberOfContainers(20, 0);
        }
        static void Init_SecondLevelValues()
        {
            //VERY NORMAL LEVEL
            RobotGameDefaultLevelValues();

            // Start point 1, 12 of 30 containers required, 15 red and 25 green zombies, and a
            // machine gun only at the start.
            RobotGameLevelValues_LevelName_StartPoint_PowerCoresRequired(WorldLevelName.Second, 1, 12);
            RobotGameLevelValues_SpawnNumberOfRobots(15, 25);
            RobotGameLevelValues_StartWith_MachineGun_Rifle(true, false);
            RobotGameLevelValues_SpawnNumberOfContainers(30, 0);
        }
        static void Init_ThirdLevelValues()
        {
            //VERY NORMAL LEVEL
            RobotGameDefaultLevelValues();
            
            
            // Start point 2, 9 of 20 containers required, 15 red and 35 green zombies, and a rifle
            // only at the start.
            RobotGameLevelValues_LevelName_StartPoint_PowerCoresRequired(WorldLevelName.Third, 2, 9);
            RobotGameLevelValues_SpawnNumberOfRobots(15, 35);
            RobotGameLevelValues_StartWith_MachineGun_Rifle(false, true);
            RobotGameLevelValues_SpawnNumberOfContainers(20, 0);
        }

        static void Init_FourthLevelValues()
        {
            //VERY NORMAL LEVEL
            RobotGameDefaultLevelValues();


            // Start point 3 with 12 containers required. 35+40 gives 75 green zombies beside 15
            // red, and this is the only numbered level that places grenade boxes, 10 of them.
            RobotGameLevelValues_LevelName_StartPoint_PowerCoresRequired(WorldLevelName.Fourth, 3, 12);
            RobotGameLevelValues_SpawnNumberOfRobots(15, 35+40);
            RobotGameLevelValues_StartWith_MachineGun_Rifle(false, false);
            RobotGameLevelValues_SpawnNumberOfContainers(10, 10);
        }
        static void Init_FifthLevelValues()
        {
            //VERY NORMAL LEVEL
            RobotGameDefaultLevelValues();


            // Start point 5, 12 of 20 containers required, 15 red and 55 green zombies, and both
            // guns at the start.
            RobotGameLevelValues_LevelName_StartPoint_PowerCoresRequired(WorldLevelName.Fifth, 5, 12);
            RobotGameLevelValues_SpawnNumberOfRobots(15, 55);
            RobotGameLevelValues_StartWith_MachineGun_Rifle(true, true);
            RobotGameLevelValues_SpawnNumberOfContainers(20, 0);
        }

        static void Init_SixthLevelValues()
        {
            //VERY NORMAL LEVEL
            RobotGameDefaultLevelValues();


            // Start point 4, a lower index than the fifth level's. It requires 15 of 20 containers
            // and has the largest horde, 25 red and 95 green, with both guns at the start.
            RobotGameLevelValues_LevelName_StartPoint_PowerCoresRequired(WorldLevelName.Sixth, 4, 15);
            RobotGameLevelValues_SpawnNumberOfRobots(25, 95);
            RobotGameLevelValues_StartWith_MachineGun_Rifle(true, true);
            RobotGameLevelValues_SpawnNumberOfContainers(20, 0);
        }

        static void Init_TestLevelValues()
        {


            // Test map values built from a cleared base. This is the only routine here that sets
            // gold thresholds: gold needs 50 zombie deaths and 6 containers, against a pass at 7
            // deaths and 1 container.
            ClearLevelValues();
            initLevel_LevelName = WorldLevelName.Test;
            initLevel_FogSettings = FogAndLightingConditions.ClearDay;

            initLevel_iStartPoint = 0;
            initLevel_NumRedZombies = 20;
            initLevel_NumGreenZombies = 100;
            initLevel_NumBiohazardContainers = 20;
            initLevel_NumFirstAidPacks = 10;
            initLevel_NumAmmoBoxes = 10;
            initLevel_NumGrenadeBoxes = 10;

            initLevel_Num_Shotguns_OnMap = 0;
            initLevel_Num_Rifles_OnMap = 0;
            initLevel_Num_MachineGuns_OnMap = 0;
            initLevel_Num_FlameThrowers_OnMap = 0;

            initLevel_StartWith_Shotgun = true;
            initLevel_StartWith_Rifle = false;
            initLevel_StartWith_MachineGun = false;
            initLevel_StartWith_FlameThrower = false;

            initLevel_StartWith_Health = 99;
            initLevel_StartWith_NumGrenades = 6;
            initLevel_StartWith_NumFirstAidPacks = 1;

            initLevel_NumZombieDeathsRequired = 7;
            initLevel_NumBiohazardContainersRequired = 1;

            initLevel_GoldAward_Num_ZombieDeathsRequired = 50;
            initLevel_GoldAward_Num_BiohazardContainersRequired = 6;
        }

        public static void InitialiseLevelValues(WorldLevelName level)
        {
            // Replaces the whole current level state through one routine; any other enum value
            // loads the first level's values. Each routine sets initLevel_LevelName, so
            // GetLevelNumberIndexZeroBased follows the chosen level afterwards.
            switch (level)
            {
                case WorldLevelName.First: Init_FirstLevelValues(); break;
                case WorldLevelName.Second: Init_SecondLevelValues(); break;
                case WorldLevelName.Third: Init_ThirdLevelValues(); break;
                case WorldLevelName.Fourth: Init_FourthLevelValues(); break;
                case WorldLevelName.Fifth: Init_FifthLevelValues(); break;
                case WorldLevelName.Sixth: Init_SixthLevelValues(); break;
                case WorldLevelName.Test: Init_TestLevelValues(); break;
                default: Init_FirstLevelValues(); break;
            }
        }
        //*******************************************************************************************
        // BADGES
        //*******************************************************************************************





        public static bool AwardBadge_BadgeName(BadgeName badge)
        {
            // Returns false as soon as BadgeAwarded_CheckHasNotAlreadyBeenAwarded does, skipping
            // the multi-badge check; otherwise it runs that check and returns true. The counter
            // methods below ignore the result.
            if (!savedSettings.BadgeAwarded_CheckHasNotAlreadyBeenAwarded(badge))
            {
                return false;
            }
            AwardBadge_CheckForMultiBadgeAwards();
            return true;
        }

        static void AwardBadge_CheckForMultiBadgeAwards()
        {
            // One route from every badge path to savedSettings.CheckForMultiBadgeAwards.
            savedSettings.CheckForMultiBadgeAwards();
        }
        public static void AwardBadge_IncrementLifetimeCounter_ZombieDeaths()
        {
            // Both thresholds use >=, so after 200 every later kill calls AwardBadge_BadgeName for
            // MildExterminator again, and that method's saved-settings check decides whether
            // anything happens. Going from 499 to 500 makes both calls.
            savedSettings.savesBadgesEtc.totalNumZombie_Kills++;
            if (savedSettings.savesBadgesEtc.totalNumZombie_Kills >= 200)
            {
                AwardBadge_BadgeName(BadgeName.MildExterminator);
            }
            if (savedSettings.savesBadgesEtc.totalNumZombie_Kills >= 500)
            {
                AwardBadge_BadgeName(BadgeName.DeathMaster);
            }
        }
        public static void AwardBadge_IncrementLifetimeCounter_Headshots()
        {
            // One threshold of 500 for lifetime headshots; once it is passed, every later headshot
            // repeats the call in the same way.
            savedSettings.savesBadgesEtc.totalNumZombie_HeadShots++;
            if (savedSettings.savesBadgesEtc.totalNumZombie_HeadShots >= 500)
            {
                AwardBadge_BadgeName(BadgeName.SharpShooter_Lifetime);
            }
        }
        public static void AwardBadge_IncrementLifetimeCounter_ZombiesBlownUp()
        {
            // Zombies blown up are counted in totalNumZombies_GrenadeKills, and the badge needs
            // 500 of them.
            savedSettings.savesBadgesEtc.totalNumZombies_GrenadeKills++;
            if (savedSettings.savesBadgesEtc.totalNumZombies_GrenadeKills >= 500)
            {
                AwardBadge_BadgeName(BadgeName.GrenadeMoreThan_N_Zombies_Lifetime);
            }
        }
        public static void AwardBadge_IncrementLifetimeCounter_ZombiesSetAlight()
        {
            // Set-alight kills follow the same pattern, with a single badge at 500.
            savedSettings.savesBadgesEtc.totalNumZombies_SetAlight++;
            if (savedSettings.savesBadgesEtc.totalNumZombies_SetAlight >= 500)
            {
                AwardBadge_BadgeName(BadgeName.Incinerator_Lifetime);
            }
        }
        public static void AwardBadge_IncrementLifetimeCounter_MissionFailures()
        {
            // Failures and successes are stored per level, in the slot for the current
            // initLevel_LevelName as clamped by GetLevelNumberIndexZeroBased; neither touches a
            // badge directly.
            int level_index = PlayerBadgesLevelsScoringAndSettings.GetLevelNumberIndexZeroBased();
            savedSettings.savesLevels[level_index].attempts_Died++;
        }
        public static void AwardBadge_IncrementLifetimeCounter_MissionSuccesses()
        {
            int level_index = PlayerBadgesLevelsScoringAndSettings.GetLevelNumberIndexZeroBased();
            savedSettings.savesLevels[level_index].attempts_FinishedLevel++;
        }

        public static int GetLevelNumberIndexZeroBased()
        {
            // Turns the current level enum into a savesLevels index, clamping to the array: a
            // value past the end maps to the last slot and a negative one to 0, so the lookup
            // never throws for an out-of-range level value.
            int level_index = (int)initLevel_LevelName;
            int num_levels = savedSettings.savesLevels.Length;
            if (level_index < 0)
            {
                level_index = 0;
            }
            else if (level_index >= num_levels)
            {
                level_index = num_levels - 1;
            }
            return level_index;
        }
        public static void SendLevelStatsToSaveSettings(bool mission_success, GameType game_type)
        {

            // On success the order matters. Gold is judged first, then forced false unless this
            // level was already finished in an earlier run, and only after that is
            // attempts_FinishedLevel incremented. A first clear reads 0 finished attempts, so gold
            // is dropped even if every threshold is met; a second clear reads 1 and keeps it.
            if (mission_success)
            {
                bool reached_gold = PlayerBadgesLevelsScoringAndSettings.HasReachedGoldStandard();
                if (!PlayerBadgesLevelsScoringAndSettings.HaveFinishedCurrentLevelToSilverStandardAlready())
                {
                    reached_gold = false;
                }
                PlayerBadgesLevelsScoringAndSettings.AwardBadge_IncrementLifetimeCounter_MissionSuccesses();
                int level_index = PlayerBadgesLevelsScoringAndSettings.GetLevelNumberIndexZeroBased();
                // Only player one's figures are sent. Accuracy is truncated to int here, while
                // HasReachedGoldStandard compared the untruncated value, so 59.9 is stored as 59.
                savedSettings.savesLevels[level_index].ReceiveParseCompletedLevelStats(game_type, 
                    World.delaPlayer1.healthWeaponsAndItems.UI_GetPlayer_NumZombiesKilled(),
                    World.delaPlayer1.healthWeaponsAndItems.UI_GetPlayer_NumZombiesKilled_Headshot(),
                    World.delaPlayer1.healthWeaponsAndItems.stats_NumberOfZombiesBurntToDeath,
                    World.delaPlayer1.healthWeaponsAndItems.stats_NumberOfZombiesBlownUp,
                    World.delaPlayer1.healthWeaponsAndItems.stats_NumBiohazardContainersCollected,
                    World.delaPlayer1.healthWeaponsAndItems.stats_AmountOfHealthLost,
                    (int)World.delaPlayer1.healthWeaponsAndItems.Stats_GetAccuracy(),
                    reached_gold);
                
            }
            else
            {
                // On failure, this method only adds one to attempts_Died for the current slot.
                PlayerBadgesLevelsScoringAndSettings.AwardBadge_IncrementLifetimeCounter_MissionFailures();
            }

            // Runs on both outcomes, after the level record is updated, so the multi-badge check
            // sees this run's result.
            PlayerBadgesLevelsScoringAndSettings.AwardBadge_CheckForMultiBadgeAwards();

            // Player one's own stats object is told the outcome last, after the level slot and
            // badges have been updated.
            World.delaPlayer1.healthWeaponsAndItems.Stats_SendLevelStatsToSaveSettings(mission_success);

        }
        public static bool HasReachedGoldStandard()
        {
            // Gold requires all nine tests to pass: kills, containers, headshots, blown up,
            // ignited, accuracy and red kills at or above their thresholds, health lost at or
            // below its cap, and the weapon-use rule. With the test level's thresholds, 50 kills
            // and 6 containers pass, while 49 kills fail.
            int num_kills = World.delaPlayer1.healthWeaponsAndItems.UI_GetPlayer_NumZombiesKilled();
            int num_headshots = World.delaPlayer1.healthWeaponsAndItems.UI_GetPlayer_NumZombiesKilled_Headshot();
            int num_red_kills = World.delaPlayer1.healthWeaponsAndItems.stats_NumRedZombiesDeaths;
            int num_containers = World.delaPlayer1.healthWeaponsAndItems.UI_GetPlayer_NumBiohazardContainersCollected();
            bool has_kills = num_kills >= PlayerBadgesLevelsScoringAndSettings.initLevel_GoldAward_Num_ZombieDeathsRequired;
            bool has_containers = num_containers >= PlayerBadgesLevelsScoringAndSettings.initLevel_GoldAward_Num_BiohazardContainersRequired;
            bool has_headshots = num_headshots >= PlayerBadgesLevelsScoringAndSettings.initLevel_GoldAward_Num_HeadShotsRequired;
            bool has_blown_up = World.delaPlayer1.healthWeaponsAndItems.stats_NumberOfZombiesBlownUp >= PlayerBadgesLevelsScoringAndSettings.initLevel_GoldAward_Num_BlownUpRequired;
            bool has_ignited = World.delaPlayer1.healthWeaponsAndItems.stats_NumberOfZombiesSetAlight >= PlayerBadgesLevelsScoringAndSettings.initLevel_GoldAward_Num_Zombies_IgnitedRequired;
            bool has_accuracy = World.delaPlayer1.healthWeaponsAndItems.Stats_GetAccuracy() >= PlayerBadgesLevelsScoringAndSettings.initLevel_GoldAward_Minimum_Accuracy;
            bool has_health = World.delaPlayer1.healthWeaponsAndItems.stats_AmountOfHealthLost <= PlayerBadgesLevelsScoringAndSettings.initLevel_GoldAward_Maximum_HealthLost;
            bool has_red_kills = num_red_kills >= PlayerBadgesLevelsScoringAndSettings.initLevel_GoldAward_Num_RedZombiesKillsRequired;
            bool has_used_guns = !PlayerBadgesLevelsScoringAndSettings.initLevel_GoldAward_MustUse_Shotgun_MachineGun_FlameThrower || (PlayerBadgesLevelsScoringAndSettings.initLevel_GoldAward_MustUse_Shotgun_MachineGun_FlameThrower && World.delaPlayer1.healthWeaponsAndItems.Stats_HaveUsed_Shotgun_MachineGun_FlameThrower());
            bool failed = !has_kills || (!has_containers) || (!has_headshots) || (!has_blown_up) || (!has_ignited) || (!has_accuracy) || (!has_health) || (!has_red_kills) || (!has_used_guns);
            return !failed;
        }

        public static bool HaveFinishedCurrentLevelToSilverStandardAlready()
        {
            // True once the current level's slot shows at least one finished attempt.
            // SendLevelStatsToSaveSettings calls it before incrementing, so it reflects earlier
            // runs only.
            int level_index = PlayerBadgesLevelsScoringAndSettings.GetLevelNumberIndexZeroBased();

            int clamped_index = GeneralMathsHelpers.Range(level_index, 0, savedSettings.savesLevels.Length - 1);
            PlayerSaves_LevelData level_data = savedSettings.savesLevels[clamped_index];
            return level_data.attempts_FinishedLevel > 0;
        }

        //*******************************************************************************************
        // MENU MAP SELECT HELPERS
        //*******************************************************************************************
        public static int GetNumberOfTimesWeHaveFinishedTheLevel(int i_lev_number)
        {
            // The menu helpers take a zero-based level number and pass it to
            // GeneralMathsHelpers.Range with 0 and the last savesLevels index as bounds before
            // reading the slot.
            int level_index = GeneralMathsHelpers.Range(i_lev_number, 0, savedSettings.savesLevels.Length - 1);
            PlayerSaves_LevelData level_data = savedSettings.savesLevels[level_index];
            return level_data.attempts_FinishedLevel;
        }
        public static int GetNumberOfTimesWeHaveFailedTheLevel(int i_lev_number)
        {
            int level_index = GeneralMathsHelpers.Range(i_lev_number, 0, savedSettings.savesLevels.Length - 1);
            PlayerSaves_LevelData level_data = savedSettings.savesLevels[level_index];
            return level_data.attempts_Died;
        }

        public static bool HasFinishedLevel(int i_lev_number, bool gold_standard)
        {
            // Reads the stored silver and gold flags rather than attempt counts; with
            // gold_standard false, only the silver flag is returned.
            int level_index = GeneralMathsHelpers.Range(i_lev_number, 0, savedSettings.savesLevels.Length - 1);
            PlayerSaves_LevelData level_data = savedSettings.savesLevels[level_index];
            bool finished_silver = level_data.levelFinished_Silver;
            bool finished_gold = level_data.levelFinished_Gold;
            if (!gold_standard)
            {
                return finished_silver;
            }
            return finished_gold;
        }

        public static bool HaveFinishedAllLevelsToGoldStandard()
        {
            // Checks indices 0 to Number_Of_Levels − 1, that is 0 to 5, for gold and returns false
            // at the first level that misses it.
            for (int level_index = 0; level_index < PlayerBadgesLevelsScoringAndSettings.Number_Of_Levels; level_index++)
            {
                if ( ! PlayerBadgesLevelsScoringAndSettings.HasFinishedLevel(level_index, true))
                {
                    return false;
                }
            }
            return true;
        }

        internal static void SetUserSettingsFromOptionSettings(bool is_pushup_lookup, bool is_rumble_on, GameStateManagement.JoypadSensitivity joypad_sensitivity)
        {
            // Stores the three option values and saves at once, so a change reaches the file
            // without a separate SaveFile call. Sensitivity is kept as the enum's int value and
            // cast back in GetJoypadSensitivity.
            savedSettings.savesUserSettings.isPushupToLookup = is_pushup_lookup;
            savedSettings.savesUserSettings.rumbleOn = is_rumble_on;
            savedSettings.savesUserSettings.joypadSensitivity = (int)joypad_sensitivity;
            SaveFile();
        }

        internal static bool HaveUserSettingsChangedFromOptionSettings(bool lookTypeSetting_UpIsUp, bool rumbleOn, GameStateManagement.JoypadSensitivity joypad_sensitivity)
        {
            PlayerSaves_FileVersionUserSettings user_settings = savedSettings.savesUserSettings;
            // True if any of the three stored values differs. The look parameter is compared
            // against isPushupToLookup, so callers must pass the same sense of that flag as
            // SetUserSettingsFromOptionSettings receives.
            return (user_settings.isPushupToLookup != lookTypeSetting_UpIsUp) || (user_settings.rumbleOn != rumbleOn) || (user_settings.joypadSensitivity != (int)joypad_sensitivity);
        }


        //*******************************************************************************************
        // LOAD/SAVE
        //*******************************************************************************************
        public static void DebugCheckNeedLoadedFile()
        {
        }
        public static void LoadFile_Once(bool debug_delete_old_file)
        {
            // Loads into the existing savedSettings object, then copies the loaded look and
            // sensitivity options onto player one's onlineExtraInfo; World.delaPlayer1 must
            // already exist when this runs.
            LoadSaveHelpers.Load_ZombieDeathQuotaFile(savedSettings);
            World.delaPlayer1.onlineExtraInfo.UpIsUp = IsJoypadPushUpToLookUp();
            World.delaPlayer1.onlineExtraInfo.Sensitivity = GetJoypadSensitivity();
        }
        public static void SaveFile()
        {
            // Writes the whole shared save object. The badge and level-stat methods change it only
            // in memory and do not call this themselves.
            LoadSaveHelpers.Save_ZombieDeathQuotaFile(savedSettings);
        }
        public static bool IsJoypadPushUpToLookUp()
        {
            return savedSettings.savesUserSettings.isPushupToLookup;
        }

        public static GameStateManagement.JoypadSensitivity GetJoypadSensitivity()
        {
            return (GameStateManagement.JoypadSensitivity)savedSettings.savesUserSettings.joypadSensitivity;
        }

        public static bool IsJoypadRumbleOn()
        {
            return savedSettings.savesUserSettings.rumbleOn;
        }


        //new functions
        public static bool IsOn_PistolOnlyLevel()
        {
            // True for the first and fourth levels, the two numbered levels whose setup passes
            // false for both the machine gun and the rifle at the start.
            return (initLevel_LevelName == WorldLevelName.First ||
                initLevel_LevelName == WorldLevelName.Fourth);
        }

        public static bool IsOnLastLevel()
        {

            // With 6 levels the last index is 5, so any index of 5 or more, including one clamped
            // down by GetLevelNumberIndexZeroBased, counts as the last level.
            bool b = GetLevelNumberIndexZeroBased() >= Number_Of_Levels - 1;
            return b;

        }
        public static bool IsOnLastLevel_TwoPlayerGame()
        {
            // Applies the same index test as IsOnLastLevel.
            bool b = GetLevelNumberIndexZeroBased() >= Number_Of_Levels - 1;
            return b;
        }

        public static void DrawLevelStartText()
        {

            // Displayed level numbers are one-based: index 0 shows as level 1.
            int level_number = PlayerBadgesLevelsScoringAndSettings.GetLevelNumberIndexZeroBased() + 1;

            float level_intro_alpha_mod = 0.0f;

            // Text is drawn only while the intro has not finished, faded by
            // LevelIntroTextFadeValue; once it has finished, nothing is drawn.
            if (World.aiMasterBrain.LevelIntroTextHasFinishedShowing() == false)
            {

                level_intro_alpha_mod = World.aiMasterBrain.LevelIntroTextFadeValue();

                UIRenderer.DrawLevelStartText(level_number, initLevel_NumZombieDeathsRequired,
                    initLevel_NumBiohazardContainersRequired, level_intro_alpha_mod);
            }
        }
    }
}
