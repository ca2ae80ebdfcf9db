#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using LanmeLin;
using GameStateManagement;

#endregion

namespace ZombieDeathQuota
{
    #region Enums

    public enum GameType
    {
        SinglePlayer,
        TwoPlayer
    }

    #endregion

    /// <summary>
    /// Used as a central debug and scoring class, has references to many of the game objects
    /// </summary>
    public static partial class World
    {
        #region Statics
        
        #region World Objects

        public static WorldCubes Cubes = new WorldCubes();


        /// <summary>
        /// The player object, defined in its own class, with its own Update/Draw and general
        /// methods (in Dela.cs).
        /// </summary>
        public static Dela delaPlayer1 = new Dela(SplitscreenPlayer.One_LHS_Della);
        public static Dela ericPlayer2 = new Dela(SplitscreenPlayer.Two_RHS_Eric);

        public static HellHound hellHound = new HellHound();
        public static GhostDogManager ghostDogManager = new GhostDogManager();
        public static DroneManager droneManager = new DroneManager();

        public static MonsterRenderer monsterRenderer = new MonsterRenderer();

        public static ActiveAmmo activeAmmo = new ActiveAmmo(SplitscreenPlayer.One_LHS_Della);
        public static ActiveAmmo activeAmmo_Player2 = new ActiveAmmo(SplitscreenPlayer.Two_RHS_Eric);

        public static PickupManager pickupManager = new PickupManager();

        public static EvacHelicopter evacHeli = new EvacHelicopter();

        public static AIMasterBrain aiMasterBrain = new AIMasterBrain();

        #endregion  World Objects


        
        public static CounterStopAtEnd slowMoCounter = new CounterStopAtEnd(10); // CAREFUL... this has to be enough to force some reactions
        public static bool frameRateHasChanged = false;
        public static TimeSpan targetFrameRate = new TimeSpan(333666);



        #endregion statics


        public static GraphicsDevice graphicsDevice;
        public static ContentManager contentManager;

        // Camera Location Stuff
        //
        public static Vector3 EyePosition;
        public static Vector3 EyeDirection;
        public static Matrix ViewProjectionMatrix;
        public static Matrix Hack_ViewMatrix;
        public static Matrix ViewProjectionMatrix_ForArms;
        public static Matrix Hack_ViewMatrix_ForArms;

        /// <summary>
        /// Game state controls adjust resolutions... we need to know if we're on the
        /// game screen (being rendered at viewport size) or other screens which are
        /// then upscaled.
        /// </summary>
        public static bool HACK_IsOnGameScreen = false;

        public static HyperSpeed hyperSpeed = HyperSpeed.Normal;

        public static GameType gameType;
        
        #region Constructor and Initialisation

        static World()
        {
            InitialiseMultiplayerPartialClass();
            InitialiseOnlineMultiplayerPartialClass();
        }

        public static void InitialiseLoadContent(GraphicsDevice graphicsDev, ContentManager content)
        {
            graphicsDevice = graphicsDev;
            contentManager = content;

            monsterRenderer.LoadAndInitialiseContent(graphicsDevice, contentManager, Renderer.spriteBatch);
            MonsterManager.InitialiseLoadContent(graphicsDev, content);
        }

        #endregion

        #region Loading the Level

        public static void LoadLevel(WorldLevelName level, LevelStartExtraName silver_extra, LevelStartExtraName gold_extra, GameType game_type)
        {
            BloomPostprocess.BloomSettings.SetLevelsBloomSetting(level);
            World.hyperSpeed = HyperSpeed.Normal;

            World.gameType = game_type;
            gameTypeIsOnline = false;

            Stereo3D.SetScreenMode();

            PlayerBadgesLevelsScoringAndSettings.InitialiseLevelValues(level);

            ClearAndResetWorld();

            // Playing Music
            AudioManager.PlayMusic(MusicNames.Atmospheric_GrassLand);
            // which one do we play?
            if (GenerateRandom.Bool())
                AudioManager.PlayMusic(MusicNames.Atmospheric_Intro1);
            else
                AudioManager.PlayMusic(MusicNames.Atmospheric_Intro2);

            LoadLevel_PlayerPosZombieETC(level);
            droneManager.LoadLevel_InitialisePositions(level);

            World.DelasLoadOut_Delas_PlayStyle(false);
        }

        private static void LoadLevel_PlayerPosZombieETC(WorldLevelName level)
        {
            if (gameType == GameType.TwoPlayer)
            {
                LoadLevel_PlayerPosZombieETC_MultiAndSinglePlayer(level, true);
            }
            else
            {
                LoadLevel_PlayerPosZombieETC_MultiAndSinglePlayer(level, false);
            }
        }

        private static void ClearAndResetWorld()
        {
            UIRenderer.ClearForNewLevel();

            activeAmmo.ClearAll();
            activeAmmo_Player2.ClearAll();

            MonsterManager.ClearZombies_AlsoReturnEmittersFromZombies();
            pickupManager.ClearUpRemoveAllPickupsFromWorldAndCollision();

            delaPlayer1.ReturnAllParticles();
            ericPlayer2.ReturnAllParticles();

            Cubes.ResetForNewLevel();

            delaPlayer1.ResetForNewLevel();
            ericPlayer2.ResetForNewLevel();
            hellHound.ResetForNewLevel();
            ghostDogManager.ResetForNewLevel();
            droneManager.ResetForNewLevel();
            evacHeli.ResetForNewLevel();
            aiMasterBrain.ResetForNewLevel();

            slowMoCounter.Reset();
            frameRateHasChanged = false;
            targetFrameRate = new TimeSpan(333666);

            Stereo3D.ResetForNewLevel();
            UIRenderer.ResetForNewLevel();
            Renderer.ResetForNewLevel();
            AudioManager.ResetForNewLevelCreateNewCues();
            BloomPostprocess.BloomComponent.ResetForNewLevel();
        }

        #endregion


        #region Per-Frame Update

        /// <summary>
        /// Per Frame Update within the game statemanager configuration - this splits up the players control
        /// functionality into the offline or online update - this is a short function which determines who is
        /// playing.
        /// </summary>
        public static void UpdateWorld(InputState inputState, InputState inputStatePlayer2)
        {
            if (!OnlineMultiplayerManager.AreWeInAnOnlineMode())
            {
                Renderer.zoneRenderer.ClearAllZonesToBeRendered();

                if (gameType == GameType.TwoPlayer) // two local players
                {
                    UpdateWorld_Multiplayer(inputState, inputStatePlayer2);
                }
                else
                {
                    UpdateWorld_SinglePlayer(inputState);
                }
            }
            else
            {
                Renderer.zoneRenderer.ClearAllZonesToBeRendered();

                UpdateWorld_OnlineMultiplayer(inputState, inputStatePlayer2);
            }
        }

        public static void UpdateWorld_SinglePlayer(InputState inputState)
        {
            AudioManager.ClearSoundPlaylists();
            delaPlayer1.healthWeaponsAndItems.Stats_ResetPerFrameCounters();

            activeAmmo.ResetActiveAmmoForThisFrame(); // also updates the ammo lightshader settings
            activeAmmo_Player2.ResetActiveAmmoForThisFrame();
            Renderer.shadowRenderer.ResetForThisFrame();

            delaPlayer1.Update(inputState);

            activeAmmo.UpdateFlamesGrenadesAndExplosions(); // has to after deals update for gunshot dir

            HackCameraMatrices_LeftSidePlayer1(); // above we may have updated array position

            World.pickupManager.Update();

            CheckAmmo_And_CombatMove_Hits();
            CheckGrenadeHits();

            World.droneManager.Check_Drone_Hits();

            activeAmmo.ProcessCollisionWithWorld(); // after update - stops sync errors

            World.droneManager.ClearDroneExplosionFlags();
            MonsterManager.UpdateMonsters();
            World.droneManager.Update();
            UpdateSlowMo();

            evacHeli.Update();
            aiMasterBrain.Update();

            Stereo3D.Update();

            Renderer.Update();

            AudioManager.Play3D_Playlists();
        }

        private static void HackCameraMatrices_LeftSidePlayer1()
        {
            Hack_ViewMatrix = delaPlayer1.GetViewMatrixWithHeadBobble();
            ViewProjectionMatrix = delaPlayer1.GetViewProjectionMatrix();

            Hack_ViewMatrix_ForArms = Hack_ViewMatrix;
            ViewProjectionMatrix_ForArms = ViewProjectionMatrix;

            EyePosition = delaPlayer1.EyePosition;
            EyeDirection = delaPlayer1.EyeDirection;
        }

        private static void HackCameraMatrices_ZDQ2Eric()
        {
            Hack_ViewMatrix = ericPlayer2.GetViewMatrixWithHeadBobble();
            ViewProjectionMatrix = ericPlayer2.GetViewProjectionMatrix();

            Hack_ViewMatrix_ForArms = Hack_ViewMatrix;
            ViewProjectionMatrix_ForArms = ViewProjectionMatrix;

            EyePosition = ericPlayer2.EyePosition;
            EyeDirection = ericPlayer2.EyeDirection;
        }

        #endregion


        #region Per-Frame Draw


        public static void DrawWorld_NormalView(bool is_online_game)
        {
            if (is_online_game) 
            {
                onlineWorld.DrawZonesSetUp();
            }

            World.HackCameraMatrices_LeftSidePlayer1();

            Renderer.S3D_SetViewportBackToDefault();

            if (!is_online_game)
            {
                World.DrawWorld_Stereoscopic3D(true);
            }
            else
            {
                World.DrawWorld_Stereoscopic3D_OnlineVersion(true);
            }
        }

        /// <summary>
        /// Back and forth between players, draw order is optimised
        /// </summary>
        public static void DrawWorld_MultiplayerViews(bool is_online_game)
        {
            if (is_online_game)
            {
                onlineWorld.DrawZonesSetUp();
            }

            World.HackCameraMatrices_LeftSidePlayer1();

            Renderer.S3D_SetViewAndViewport(true);

            if (!is_online_game)
            {
                World.DrawWorld_Stereoscopic3D(true);
            }
            else
            {
                World.DrawWorld_Stereoscopic3D_OnlineVersion(true);
            }


            World.HackCameraMatrices_ZDQ2Eric();

            Renderer.S3D_SetViewAndViewport(false);

            if (!is_online_game)
            {
                World.DrawWorld_Stereoscopic3D(false);
            }
            else
            {
                World.DrawWorld_Stereoscopic3D_OnlineVersion(false);
            }
        }

        /// <summary>
        /// assuming the vtx decl is set, the effect technique, the tex0, the tex1, the effect params_eachobject,
        /// the viewport etc... etc.. etc...
        ///
        /// This renders everything in one S3D tile
        /// </summary>
        public static void DrawWorld_Stereoscopic3D(bool player1_leftside)
        {
            SplitscreenPlayer splitscreen_player = SplitscreenPlayer.One_LHS_Della;


            if (player1_leftside)
            {
                splitscreen_player = SplitscreenPlayer.One_LHS_Della;
            }
            else
            {
                splitscreen_player = SplitscreenPlayer.Two_RHS_Eric;
            }


            // if we're offline, the level is much further along so we can render views of the
            // level at start.
            Renderer.Draw(splitscreen_player);


            #region Grenade Smoke Particles

            // 2D and 3D smoke clouds around bioZombies
            activeAmmo.grenadesAndExplosions.DrawGrenades(splitscreen_player);
            activeAmmo_Player2.grenadesAndExplosions.DrawGrenades(splitscreen_player);

            #endregion





            if (player1_leftside)
            {
                splitscreen_player = SplitscreenPlayer.One_LHS_Della;

                delaPlayer1.DrawWeapon();
            }
            else
            {
                splitscreen_player = SplitscreenPlayer.Two_RHS_Eric;

                ericPlayer2.DrawWeapon();
            }

            MonsterManager.DrawMonsters(); 
            droneManager.Draw(splitscreen_player);



            Renderer.DrawParticles();

            MonsterManager.DrawMonsterParticles();


            #region weapon particles
                        
            bool is_two_player_game = IsTwoPlayerGame();


            if (player1_leftside)
            {
                delaPlayer1.DrawParticles_PlayerView();
            }
            else
            {
                delaPlayer1.DrawParticles_WorldView();
            }

            if (is_two_player_game)
            {
                if (player1_leftside)
                {
                    ericPlayer2.DrawParticles_WorldView();
                }
                else
                {
                    ericPlayer2.DrawParticles_PlayerView();
                }
            }

            #endregion


            Renderer.zoneRenderer.Draw(ViewProjectionMatrix);

            #region GUI Drawing

            float fade_in_value = aiMasterBrain.LevelIntro_HUDFadeInValue();

            if (IsSinglePlayerGame())
            {
                UIRenderer.DrawGameplayElement(fade_in_value, splitscreen_player); 
            }
            else
            {
                UIRenderer.DrawGameplayElement_CoopVersion(fade_in_value, splitscreen_player); 
            }

            #endregion GUI Drawing


            Renderer.DrawScreenEffects(player1_leftside);
        }


        /// <summary>
        /// assuming the vtx decl is set, the effect technique, the tex0, the tex1, the effect params_eachobject,
        /// the viewport etc... etc.. etc...
        ///
        /// This renders everything in one S3D tile
        /// </summary>
        public static void DrawWorld_Stereoscopic3D_OnlineVersion(bool player1_leftside)
        {
            SplitscreenPlayer splitscreen_player = SplitscreenPlayer.One_LHS_Della;


            if (player1_leftside)
            {
                splitscreen_player = SplitscreenPlayer.One_LHS_Della;
            }
            else
            {
                splitscreen_player = SplitscreenPlayer.Two_RHS_Eric;
            }


            // if we're offline, the level is much further along so we can render views of the
            // level at start.
            Renderer.Draw(splitscreen_player);


            if (player1_leftside)
            {
                delaPlayer1.DrawWeapon();
            }
            else
            {
                ericPlayer2.DrawWeapon();
            }

            #region Grenade Smoke Particles

            // 2D and 3D smoke clouds around bioZombies
            activeAmmo.grenadesAndExplosions.DrawGrenades(splitscreen_player);
            activeAmmo_Player2.grenadesAndExplosions.DrawGrenades(splitscreen_player);

            #endregion

            if (weDoNotHaveRemotePlayersUpdateZombies)
            {
                MonsterManager.DrawMonsters();
            }

            Renderer.DrawParticles();

            if (weDoNotHaveRemotePlayersUpdateZombies)
            {
                MonsterManager.DrawMonsterParticles();
            }

            #region weapon particles

            bool is_two_player_game = IsTwoPlayerGame();


            if (player1_leftside)
            {
                delaPlayer1.DrawParticles_PlayerView();
            }
            else
            {
                delaPlayer1.DrawParticles_WorldView();
            }

            if (is_two_player_game)
            {
                if (player1_leftside)
                {
                    ericPlayer2.DrawParticles_WorldView();
                }
                else
                {
                    ericPlayer2.DrawParticles_PlayerView();
                }
            }

            #endregion


            onlineWorld.DrawZones();

            #region GUI Drawing

            float fade_in_value = aiMasterBrain.LevelIntro_HUDFadeInValue();

            if (IsSinglePlayerGame())
            {
                UIRenderer.DrawGameplayElement_OnlineVersion(fade_in_value, splitscreen_player);
            }
            else
            {
                UIRenderer.DrawGameplayElement_OnlineVersion(fade_in_value, splitscreen_player);
            }

            UIRenderer.DrawMultiplayerHUD_OverTheHeadBoard_ForXRayMode(splitscreen_player);

            #endregion GUI Drawing

            
            Renderer.DrawScreenEffects(player1_leftside);


            // true two part UI system - this part is drawn straight over the 3d stuff, the above is drawn
            // on an orthographic plane off to one side
            UIRenderer.DrawGameplayElement_OnlineVersion_InfoBoard(fade_in_value, splitscreen_player);
        } 

        #endregion
        
        #region Populator



        /// <summary>
        /// Picks a spawn position randomly from all the spawn positions in the world and
        /// places a pickup there
        /// </summary>
        public static void PopulateWorldWithItems(Vector3 avoidYourPoint, float distance, PickupItemNames item_type, int num_pickups)
        {
            if (num_pickups <= 0) return;

            int pickups_added = 0;
            int max_cubes = Cubes.monsterSpawnPositions.Length;

            System.Collections.Generic.Dictionary<int, int> previous_picks = 
                new Dictionary<int, int>();

            if (max_cubes < num_pickups) num_pickups = max_cubes;


            while (pickups_added < num_pickups)
            {
                int pick = GenerateRandom.Integer(0, max_cubes - 1);

                Vector3 cubeCenter = Cubes.monsterSpawnPositions[pick].GetCenteOfCubeVec3() - avoidYourPoint;
                cubeCenter.Y = 0;

                if (cubeCenter.LengthSquared() > distance * distance)
                {
                    if (!previous_picks.ContainsKey(pick))
                    {
                        previous_picks.Add(pick, pick);
                        World.pickupManager.AddPickupToWorld(  item_type, Cubes.monsterSpawnPositions[pick]);

                        pickups_added++;
                    }
                }
            }
        }

        /// <summary>
        /// Picks a crawl position randomly from all the positions in the world - used by
        /// the web sweeping level
        /// </summary>
        public static void PopulateWorldWithRobots_Crawling(Vector3 avoidYourPoint1, Vector3 avoidYourPoint2, int numZombies)
        {
            int zombiesAdded = 0;
            int num_tries = 0;
            int max_cubes = Cubes.darkMonsterSpawnPositions.Length;

            System.Collections.Generic.Dictionary<int, int> previous_picks = 
                new Dictionary<int, int>();

            if (max_cubes < numZombies) numZombies = max_cubes;

            while (zombiesAdded < numZombies && num_tries < (1000))
            {
                int pick = GenerateRandom.Integer(0, max_cubes - 1);
                float distance = 20f;  distance *= distance;

                Vector3 cubeCenter = Cubes.darkMonsterSpawnPositions[pick].GetCenteOfCubeVec3();
                Vector3 cubeCenter_1 = cubeCenter - avoidYourPoint1;
                Vector3 cubeCenter_2 = cubeCenter - avoidYourPoint2;

                if (cubeCenter_1.X * cubeCenter_1.X + cubeCenter_1.Z * cubeCenter_1.Z > distance &&
                    cubeCenter_2.X * cubeCenter_2.X + cubeCenter_2.Z * cubeCenter_2.Z > distance)
                {
                    if (!previous_picks.ContainsKey(pick))
                    {
                        previous_picks.Add(pick, pick); 
                        AddRobotToWorld_Crawler(Cubes.darkMonsterSpawnPositions[pick]);

                        zombiesAdded++;
                    }
                }

                num_tries++;
            }
        }

        /// <summary>
        /// Picks a position randomly from all the sitting positions in the world
        /// </summary>
        public static void PopulateWorldWithRobots_Sitting_AddAll(Vector3 avoidYourPoint1, Vector3 avoidYourPoint2, int num_siting_to_add)
        {
            int available_potential_sitting_positions = PlayerBadgesLevelsScoringAndSettings.robotSittingRobotLocations.Length / 2;
            if (num_siting_to_add > available_potential_sitting_positions) num_siting_to_add = available_potential_sitting_positions;

            // create a random bool list, this will determin if there is something on a location
            RandomBoolList random_bool_list = new RandomBoolList(PlayerBadgesLevelsScoringAndSettings.robotSittingRobotLocations.Length, 
                num_siting_to_add);


            for (int loop = 0; loop < PlayerBadgesLevelsScoringAndSettings.robotSittingRobotLocations.Length; loop++)
            {
                Vector4 location = PlayerBadgesLevelsScoringAndSettings.robotSittingRobotLocations[loop];
                Vector3 vec_location = new Vector3(location.X, location.Y, location.Z);
                float heading_rot = (location.W * 0.062831f) + MathHelper.Pi;


                Vector3 vec_location_1 = vec_location - avoidYourPoint1;
                Vector3 vec_location_2 = vec_location - avoidYourPoint2;


                if (vec_location_1.X * vec_location_1.X + vec_location_1.Z * vec_location_1.Z > 100 &&
                    vec_location_2.X * vec_location_2.X + vec_location_2.Z * vec_location_2.Z > 100)
                {
                    if (random_bool_list[loop])
                    {
                        AddRobotToWorld_Sitting(vec_location, heading_rot);
                    }
                }
            }
        }


        public static void PopulateWorldWithZombies(Vector3 avoidYourPoint, float distance, int numZombies, ZombieTypes zombie_type)
        {
            int zombiesAdded = 0;
            int max_cubes = Cubes.monsterSpawnPositions.Length;

            System.Collections.Generic.Dictionary<int, int> previous_picks =
                new Dictionary<int, int>();


            if (max_cubes < numZombies) numZombies = max_cubes;


            while (zombiesAdded < numZombies)
            {
                int pick = GenerateRandom.Integer(0, max_cubes - 1);

                Vector3 cubeCenter = Cubes.monsterSpawnPositions[pick].GetCenteOfCubeVec3() - avoidYourPoint;
                cubeCenter.Y = 0;

                if (cubeCenter.LengthSquared() > distance * distance)
                {
                    if (!previous_picks.ContainsKey(pick))
                    {
                        previous_picks.Add(pick, pick);
                        AddZombieToWorld(Cubes.monsterSpawnPositions[pick], zombie_type);

                        zombiesAdded++;
                    }
                }
            }
        }

        public static void PopulateWorldWithZombies_TwoStartLocations(Vector3 avoidYourPoint1, Vector3 avoidYourPoint2, int numZombies, ZombieTypes zombie_type)
        {
            int zombiesAdded = 0;
            int max_cubes = Cubes.monsterSpawnPositions.Length;

            System.Collections.Generic.Dictionary<int, int> previous_picks =
                new Dictionary<int, int>();


            if (max_cubes < numZombies) numZombies = max_cubes;


            float square_distance = 31.0f * 31.0f;


            while (zombiesAdded < numZombies)
            {
                int pick = GenerateRandom.Integer(0, max_cubes - 1);

                Vector3 cubeCenter = Cubes.monsterSpawnPositions[pick].GetCenteOfCubeVec3();

                Vector3 cubeCenter_1 = cubeCenter - avoidYourPoint1;
                Vector3 cubeCenter_2 = cubeCenter - avoidYourPoint2;

                if (cubeCenter_1.X * cubeCenter_1.X + cubeCenter_1.Z * cubeCenter_1.Z > square_distance &&
                    cubeCenter_2.X * cubeCenter_2.X + cubeCenter_2.Z * cubeCenter_2.Z > square_distance)
                {
                    if (!previous_picks.ContainsKey(pick))
                    {
                        previous_picks.Add(pick, pick);
                        AddZombieToWorld(Cubes.monsterSpawnPositions[pick], zombie_type);

                        zombiesAdded++;
                    }
                }
            }
        }

        #endregion

        #region Add Objects in World

        #region Delas - Starting Items And Bonuses


        private static void DelasLoadOut_AddItem_DelasSpecialExtra(bool jetpack)
        {
        }

        private static void DelasLoadOut_Delas_PlayStyle(bool is_messenger)
        {
            delaPlayer1.SetPlayStyleMode(is_messenger);
        }

        private static void DelasLoadOut_AddWeapons(bool machinegun, bool shotgun, bool rifle, bool flamethrower)
        {
            // SAVE ME.. This is what I use at the moment, 
            if (machinegun) delaPlayer1.healthWeaponsAndItems.PickupWeapon(WeaponNames.MachineGun);
            if (shotgun) delaPlayer1.healthWeaponsAndItems.PickupWeapon(WeaponNames.Shotgun);
            if (rifle) delaPlayer1.healthWeaponsAndItems.PickupWeapon(WeaponNames.Rifle);
            if (flamethrower) delaPlayer1.healthWeaponsAndItems.PickupWeapon(WeaponNames.FlameThrower);

            if (machinegun) ericPlayer2.healthWeaponsAndItems.PickupWeapon(WeaponNames.MachineGun);
            if (shotgun) ericPlayer2.healthWeaponsAndItems.PickupWeapon(WeaponNames.Shotgun);
            if (rifle) ericPlayer2.healthWeaponsAndItems.PickupWeapon(WeaponNames.Rifle);
            if (flamethrower) ericPlayer2.healthWeaponsAndItems.PickupWeapon(WeaponNames.FlameThrower);
    
        }

        // debug leave alone
        private static void DelasLoadOut_AddWeapons_old(bool machinegun, bool shotgun, bool rifle, bool flamethrower)
        {
            // SAVE ME.. This is what I use at the moment, 
            if (machinegun) delaPlayer1.healthWeaponsAndItems.PickupWeapon(WeaponNames.MachineGun);
            if (shotgun) delaPlayer1.healthWeaponsAndItems.PickupWeapon(WeaponNames.Shotgun);
            if (rifle) delaPlayer1.healthWeaponsAndItems.PickupWeapon(WeaponNames.Rifle);
            if (flamethrower) delaPlayer1.healthWeaponsAndItems.PickupWeapon(WeaponNames.FlameThrower);
        }

        private static void DelasLoadOut_AddItems(int num_grenades, int num_healthpacks)
        {
            delaPlayer1.healthWeaponsAndItems.SetNumberOfGrenadesCarried(num_grenades);
            delaPlayer1.healthWeaponsAndItems.SetNumberOfFirstAidPackCarried(num_healthpacks);
        }

        private static void SetDelasItemsLoadOut_UserSelectedExtra(LevelStartExtraName silver_extra, LevelStartExtraName gold_extra)
        {
            SetDelasItemsLoadOut_UserSelectedExtra(silver_extra);
            SetDelasItemsLoadOut_UserSelectedExtra(gold_extra);
        }

        private static void SetDelasItemsLoadOut_UserSelectedExtra(LevelStartExtraName extra)
        {
            switch (extra)
            {
                case LevelStartExtraName.Grenades_Lv1:
                    delaPlayer1.healthWeaponsAndItems.IncreaseNumberOfGrenadesCarrying(6); //as a bonus
                    break;
                case LevelStartExtraName.Grenades_Lv2:
                    delaPlayer1.healthWeaponsAndItems.IncreaseNumberOfGrenadesCarrying(12); //as a bonus
                    break;
                case LevelStartExtraName.FirstAid_Lv1:
                    delaPlayer1.healthWeaponsAndItems.IncreaseNumberOfFirstAidPacksCarrying(1);
                    break;
                case LevelStartExtraName.FirstAid_Lv2:
                    delaPlayer1.healthWeaponsAndItems.IncreaseNumberOfFirstAidPacksCarrying(2);
                    break;
                case LevelStartExtraName.Shotgun:
                    DelasLoadOut_AddWeapons( false, true, false, false);
                    break;

                case LevelStartExtraName.MachineGun:
                    DelasLoadOut_AddWeapons(true, false, false, false);
                    break;

                case LevelStartExtraName.Rifle:
                    DelasLoadOut_AddWeapons(false, false, true, false);
                    break;

                case LevelStartExtraName.FlameThrower:
                    DelasLoadOut_AddWeapons(false, false, false, true); 
                    break;

                case LevelStartExtraName.FirearmFullLoadout:
                    DelasLoadOut_AddWeapons(true, true, true, true);
                    break;

                case LevelStartExtraName.AllFullLoadout:
                    DelasLoadOut_AddWeapons(true, true, true, true);

                    DelasLoadOut_AddItem_DelasSpecialExtra(true);

                    
                    delaPlayer1.healthWeaponsAndItems.IncreaseNumberOfGrenadesCarrying(20); 
                    delaPlayer1.healthWeaponsAndItems.IncreaseNumberOfFirstAidPacksCarrying(5);
                    break;

                case LevelStartExtraName.Jetpack:
                    DelasLoadOut_AddItem_DelasSpecialExtra(true); 
                    break;

                case LevelStartExtraName.HyperSpeed1:
                    World.hyperSpeed = HyperSpeed.Hyper_1;
                    break;
                case LevelStartExtraName.HyperSpeed2:
                    World.hyperSpeed = HyperSpeed.Hyper_2;
                    break;
                case LevelStartExtraName.HyperSpeed3_Silly:
                    World.hyperSpeed = HyperSpeed.Hyper_3_Silly;
                    break;
            }
        }

        #endregion


        #region Zombies
        /// <summary>
        /// Adds a new Zombie object to the Zombies Array
        /// </summary>
        /// <param name="pos">X, Y, Z position - this is the ground position ...allowing it to be placed on the floor, or in the skyster</param>
        public static void AddZombieToWorld(CanvasInt3 pos)
        {
            ZombieTypes zombie_type = ZombieTypes.GreenRunner;

            // two zombies type to add
            if (GenerateRandom.Chance_OneOutOf(3)) zombie_type = ZombieTypes.RedJumper;

            ZombieStates state = ZombieStates.Walking;

            if (GenerateRandom.Chance_OneOutOf(5)) 
                state = ZombieStates.Crawling;
            else
                state = ZombieStates.Jumping;


            // and add
            MonsterManager.AddZombieToWorld(pos, state, zombie_type);
        }

        /// <summary>
        /// Ok, this eventually lead to jumping method only...
        /// 
        /// i.e.  MonsterManager.AddZombieToWorld(pos, state, zombie_type);
        ///       ZombieStates state = ZombieStates.Jumping; 
        /// </summary>
        public static void AddZombieToWorld(CanvasInt3 pos, ZombieTypes zombie_type)
        {
            ZombieStates state = ZombieStates.Walking;

            if (GenerateRandom.Chance_OneOutOf(5))
                state = ZombieStates.Crawling;
            else
                state = ZombieStates.Jumping;


            // and add
            MonsterManager.AddZombieToWorld(pos, state, zombie_type);
        }

        public static void AddRobotToWorld_Crawler(CanvasInt3 pos)
        {
            MonsterManager.AddZombieToWorld(pos, ZombieStates.Crawling, ZombieTypes.GreenRunner);
        }

        public static void AddRobotToWorld_Sitting(Vector3 pos, float robot_heading)
        { 
            MonsterManager.AddZombieToWorld(new CanvasInt3(pos), ZombieStates.Sitting, ZombieTypes.GreenRunner, robot_heading);
        }


        public static void AddZombieToWorld(CanvasInt3 pos, bool stationaryDoNotWonder)
        {
            ZombieTypes zombie_type = ZombieTypes.GreenRunner;

            // two zombies type to add
            if (GenerateRandom.Chance_OneOutOf(3)) zombie_type = ZombieTypes.RedJumper;

            ZombieStates state = ZombieStates.Jumping;
            if (stationaryDoNotWonder) state = ZombieStates.Crawling;

            // and add
            MonsterManager.AddZombieToWorld(pos, state, zombie_type);
        }

        public static void AddZombieToWorld(CanvasInt3 pos, ZombieTypes zombie_type, bool stationaryDoNotWonder)
        {
            ZombieStates state = ZombieStates.Jumping;
            if (stationaryDoNotWonder) state = ZombieStates.Crawling;

            // and add
            MonsterManager.AddZombieToWorld(pos, state, zombie_type);
        }
        #endregion
        
        #endregion


        #region Public Methods - Getters

        public static Vector3 AI_PlayerOne_Info_GetPlayerPos()
        {
            return World.delaPlayer1.GetPosition();
        }

        public static bool AI_PlayerOne_Info_IsLightOn()
        {
            return World.delaPlayer1.IsLightOn();
        }


        public static Vector3 AI_PlayerTwo_Info_GetPlayerPos()
        {
            return World.ericPlayer2.GetPosition();
        }

        public static bool AI_PlayerTwo_Info_IsLightOn()
        {
            return World.ericPlayer2.IsLightOn();
        }


        public static void CheckAmmo_And_CombatMove_Hits()
        {
            MonsterManager.CheckCombatMoveHits_TwoPlayerVersion(activeAmmo, activeAmmo_Player2);
            MonsterManager.CheckAmmoHits_TwoPlayerVersion(activeAmmo, activeAmmo_Player2);
        }

        public static void CheckGrenadeHits()
        {
            MonsterManager.CheckGrenadeHits_TwoPlayerVersion(activeAmmo, activeAmmo_Player2);

            droneManager.CheckGrenadeHits_TwoPlayerVersion(activeAmmo, activeAmmo_Player2);
        }

        public static void Check_GhostDog_Hits()
        {
            if (!ghostDogManager.IsAnyGhostDogInTheWorld()) return; // no dog
            if (hellHound.IsDieingHasAlreadyBeenHit()) return; // heh! bonkers

            ghostDogManager.CheckCombatMoveHits();
            ghostDogManager.CheckAmmoHits();
        }

        public static void Message_ZombieDied(ZombieTypes zombie_type, DeathType cause_of_death, SplitscreenPlayer last_burnt_by_who, SplitscreenPlayer last_attacked_by_who)
        {
            // only need to know who shot the zombiebut we pass all parameters for packaging later
            SplitscreenPlayer whosStats = SplitscreenPlayer.One_LHS_Della; // just init

            if (cause_of_death == DeathType.FlamedBurnt)
            {
                whosStats = last_burnt_by_who;
            }
            else
            {
                whosStats = last_attacked_by_who;
            }



            World.GetWorldPlayer(whosStats).healthWeaponsAndItems.Message_ZombieDied(zombie_type, cause_of_death, last_burnt_by_who, last_attacked_by_who);
        }
        
        public static void Message_EvacuationSuccessful()
        {
            AudioManager.StopAllLevelMusic_AndPlay(MusicNames.MissionComplete);
        }

        public static void Message_DelaHasDied(DeathType cause_of_death)
        {
            if (cause_of_death == DeathType.Dela_Falling)
            {
                AudioManager.PlaySound(SoundNames.DelaBreakBack);
            }
                    
            AudioManager.PlaySound(SoundNames.DelaDeath);
        }

        public static bool NeedToChangeScreen_GameOverYouDied()
        {
            bool if_ericPlayer2_died = ericPlayer2.healthWeaponsAndItems.IsDeadFadeToRedComplete();
            bool if_delaPlayer1_died = delaPlayer1.healthWeaponsAndItems.IsDeadFadeToRedComplete();

            if (if_ericPlayer2_died || if_delaPlayer1_died)
            {
                return true;
            }

            return false;
        }

        public static bool NeedToChangeScreen_ScoreRoundupEvacuationComplete()
        {
            if (World.IsSinglePlayerGame())
            {
                return delaPlayer1.IsEvacuationTakeoffComplete();
            }
            else
            {
                bool delas_evac_complete = delaPlayer1.IsEvacuationTakeoffComplete();
                bool erics_evac_complete = ericPlayer2.IsEvacuationTakeoffComplete();

                if (delas_evac_complete && erics_evac_complete)
                {
                    return true;
                }

                return false;
            }
        }



        /// <summary>
        /// General info about focusing? Slows down every object too quickly.... may god help anyone who has to fix this.
        /// </summary>
        public static void Message_ActivateSlowMo()
        {
            World.slowMoCounter = new CounterStopAtEnd(55);
            World.slowMoCounter.Start();
        }

        public static void UpdateSlowMo()
        {
        }

        public static bool IsSlowMoActive()
        {
            return World.slowMoCounter.IsCounting;
        }
        #endregion Public Methods - Getters


        #region Public Methods - Setting


        public static void InitialiseMultiplayerPartialClass()
        {
            World.gameType = GameType.SinglePlayer;
        }

        public static bool IsSinglePlayerGame()
        {
            return World.gameType == GameType.SinglePlayer;
        }

        public static bool IsTwoPlayerGame()
        {
            return World.gameType == GameType.TwoPlayer;
        }





        #region Loading the Level

        #region Loading the Level - Splitscreen Load And Update
        private static void LoadLevel_PlayerPosZombieETC_MultiAndSinglePlayer(WorldLevelName level, bool two_player_ver)
        {
            float zombie_populate_distance = 31.0f;
            float item_populate_distance = 40;


            int start_point = PlayerBadgesLevelsScoringAndSettings.initLevel_iStartPoint;


            // before the network guys update, place a delar in a position
            Vector3 player1_init_pos = PlayerBadgesLevelsScoringAndSettings.GetStartLocation(start_point, SplitscreenPlayer.One_LHS_Della);
            float player1_init_dir = PlayerBadgesLevelsScoringAndSettings.GetStartLocationDirection(start_point);

            delaPlayer1.SetPositionAndHeading(player1_init_pos, player1_init_dir);



            if (two_player_ver)
            {
                Vector3 player2_init_pos = PlayerBadgesLevelsScoringAndSettings.GetStartLocation(start_point, SplitscreenPlayer.Two_RHS_Eric);
                float player2_init_dir = PlayerBadgesLevelsScoringAndSettings.GetStartLocationDirection(start_point);

                ericPlayer2.SetPositionAndHeading(player2_init_pos, player2_init_dir);
            }




            AddLevelSpecificMiscPickupLocations_ZDQ2(level);
            AddStandardPickupLocations_Levels_ZDQ2(level);
          

            PopulateWorldWithRobots_Sitting_AddAll(player1_init_pos, player1_init_pos, 20);
            PopulateWorldWithRobots_Crawling(player1_init_pos, player1_init_pos, 20);
            PopulateWorldWithZombies(player1_init_pos, zombie_populate_distance, PlayerBadgesLevelsScoringAndSettings.initLevel_NumGreenZombies, ZombieTypes.GreenRunner);
            PopulateWorldWithZombies(player1_init_pos, zombie_populate_distance, PlayerBadgesLevelsScoringAndSettings.initLevel_NumRedZombies, ZombieTypes.RedJumper);

            // Pickiups item scattered through the level which the player has to Get
            PopulateWorldWithItems(player1_init_pos, item_populate_distance, PickupItemNames.BioHazard, PlayerBadgesLevelsScoringAndSettings.initLevel_NumBiohazardContainers);
            PopulateWorldWithItems(player1_init_pos, item_populate_distance, PickupItemNames.Heatlh_FirstAidPack, PlayerBadgesLevelsScoringAndSettings.initLevel_NumFirstAidPacks);
            PopulateWorldWithItems(player1_init_pos, item_populate_distance, PickupItemNames.Grenades, PlayerBadgesLevelsScoringAndSettings.initLevel_NumGrenadeBoxes);
            PopulateWorldWithItems(player1_init_pos, item_populate_distance, PickupItemNames.Ammo, PlayerBadgesLevelsScoringAndSettings.initLevel_NumAmmoBoxes);

            PopulateWorldWithItems(player1_init_pos, item_populate_distance, PickupItemNames.Rifle, PlayerBadgesLevelsScoringAndSettings.initLevel_Num_Rifles_OnMap);
            PopulateWorldWithItems(player1_init_pos, item_populate_distance, PickupItemNames.MachineGun, PlayerBadgesLevelsScoringAndSettings.initLevel_Num_MachineGuns_OnMap);



            DelasLoadOut_AddWeapons( PlayerBadgesLevelsScoringAndSettings.initLevel_StartWith_MachineGun, true, PlayerBadgesLevelsScoringAndSettings.initLevel_StartWith_Rifle, false);
            DelasLoadOut_AddItems(PlayerBadgesLevelsScoringAndSettings.initLevel_StartWith_NumGrenades, PlayerBadgesLevelsScoringAndSettings.initLevel_StartWith_NumFirstAidPacks);


        }

        public static void UpdateWorld_Multiplayer(InputState inputState, InputState inputStatePlayer2)
        {
            AudioManager.ClearSoundPlaylists();
            delaPlayer1.healthWeaponsAndItems.Stats_ResetPerFrameCounters();
            ericPlayer2.healthWeaponsAndItems.Stats_ResetPerFrameCounters();

            activeAmmo.ResetActiveAmmoForThisFrame(); // also updates the ammo lightshader settings
            activeAmmo_Player2.ResetActiveAmmoForThisFrame();
            Renderer.shadowRenderer.ResetForThisFrame();

            delaPlayer1.Update(inputState);
            ericPlayer2.Update(inputStatePlayer2);

            delaPlayer1.AddShadow();
            ericPlayer2.AddShadow();

            activeAmmo.UpdateFlamesGrenadesAndExplosions(); // has to after deals update for gunshot dir
            activeAmmo_Player2.UpdateFlamesGrenadesAndExplosions();

            HackCameraMatrices_LeftSidePlayer1(); // above we may have updated array position

            World.pickupManager.Update();

            // if we condolte the camera, then this has to be after that
            CheckAmmo_And_CombatMove_Hits();
            CheckGrenadeHits();

            World.droneManager.Check_Drone_Hits();

            activeAmmo.ProcessCollisionWithWorld(); // after update - stops sync errors
            activeAmmo_Player2.ProcessCollisionWithWorld();

            World.droneManager.ClearDroneExplosionFlags();
            MonsterManager.UpdateMonsters();
            World.droneManager.Update();
            UpdateSlowMo();

            evacHeli.Update();
            aiMasterBrain.Update();



            Stereo3D.Update();

            Renderer.Update();

            AudioManager.Play3D_Playlists();
        }


        // For debugging purposes - might cause too much complexity when we take out
        public static Vector3 GetPlayerPosition(SplitscreenPlayer player_name)
        {
            if (player_name == SplitscreenPlayer.One_LHS_Della)
                return delaPlayer1.GetPosition();
            else
                return ericPlayer2.GetPosition();
        }
        public static Dela GetWorldPlayer(SplitscreenPlayer player_name)
        {
            if (player_name == SplitscreenPlayer.One_LHS_Della)
                return delaPlayer1;
            else
                return ericPlayer2;
        }


        #endregion


        public static bool  HaveHelicopterEvacuationRequirementsBeenMet_TwoPlayerCoop()
        {
            int total_bios = delaPlayer1.healthWeaponsAndItems.stats_NumBiohazardContainersCollected +
                ericPlayer2.healthWeaponsAndItems.stats_NumBiohazardContainersCollected;

            int total_gzombies = delaPlayer1.healthWeaponsAndItems.stats_NumGreenZombiesDeaths +
                ericPlayer2.healthWeaponsAndItems.stats_NumGreenZombiesDeaths;

            int total_rmunchers = delaPlayer1.healthWeaponsAndItems.stats_NumRedZombiesDeaths +
                ericPlayer2.healthWeaponsAndItems.stats_NumRedZombiesDeaths;



            if (total_bios >= PlayerBadgesLevelsScoringAndSettings.initLevel_NumBiohazardContainersRequired)
            {
                return true;
            }

            return false;
        }


        public static int UI_GetPlayer_NumBiohazardContainersCollected_BothPlayer()
        {
            int total_bios = delaPlayer1.healthWeaponsAndItems.stats_NumBiohazardContainersCollected +
                ericPlayer2.healthWeaponsAndItems.stats_NumBiohazardContainersCollected;

            return total_bios;
        }

        public static void Debug_SetBiohazardsCollectedTo(int num_biohaz)
        {
            World.delaPlayer1.healthWeaponsAndItems.stats_NumBiohazardContainersCollected = num_biohaz;
            World.ericPlayer2.healthWeaponsAndItems.stats_NumBiohazardContainersCollected = (0);
        }

        public static int UI_GetPlayer_NumZombiesKilled_BothPlayer()
        {
            int total_gzombies = delaPlayer1.healthWeaponsAndItems.stats_NumGreenZombiesDeaths +
                ericPlayer2.healthWeaponsAndItems.stats_NumGreenZombiesDeaths;

            int total_rmunchers = delaPlayer1.healthWeaponsAndItems.stats_NumRedZombiesDeaths +
                ericPlayer2.healthWeaponsAndItems.stats_NumRedZombiesDeaths;

            return total_gzombies + total_rmunchers;
        }






        private static Vector2 ChangeBodyViewZVector()
        {
            return new Vector2(0.18f, -0.04f);
        }


        public static void ChangeBodyViewZ(ref Matrix world_mat)
        {
            if (World.IsSinglePlayerGame()) return;


            Vector2 translate = ChangeBodyViewZVector();
            world_mat = Matrix.CreateTranslation(0, translate.Y, translate.X) * world_mat; // swapped y and z scaling for hack to z direction the body was wrong for
            return;
        }
        public static void ChangeBodyViewZ2(ref Matrix world_mat)
        {
            if (World.IsSinglePlayerGame()) return;



            Vector2 translate = ChangeBodyViewZVector();
            world_mat = Matrix.CreateTranslation(translate.X, translate.Y, 0) * world_mat; // swapped y and z scaling for hack to z direction the body was wrong for
            return;
        }
        #endregion Loading the Level



        public static void ChangeBodyViewZ(ref Vector3 pos_vec)
        {
            if (World.IsSinglePlayerGame()) return;


            Vector2 translate = ChangeBodyViewZVector();
            pos_vec.Y += translate.Y;
            pos_vec.X -= translate.X;

            return;
        }


        public static void OverridePointLightSettings(ref float point_light_on, ref Vector3 point_light_pos, ref Vector3 colour_explosion)
        {
            activeAmmo.SetOverridePointLightSettings(ref point_light_on, ref point_light_pos, ref  colour_explosion);
            activeAmmo_Player2.SetOverridePointLightSettings(ref point_light_on, ref point_light_pos, ref colour_explosion);
        }
        #endregion Public Methods - Setting



    }
}
