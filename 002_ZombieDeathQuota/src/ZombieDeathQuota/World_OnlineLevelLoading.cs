using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
  
using LanmeLin;
using GameStateManagement;


namespace ZombieDeathQuota
{
    /// <summary>
    /// Used as a central debug and scoring class, has references to many of the game objects
    /// </summary>
    public static partial class World
    {

        /// <summary>
        /// Was a second player instanced for local input?
        /// </summary>
        public static bool isSecondPlayerActive;
        public static bool gameTypeIsOnline;
        public static OnlineWorld onlineWorld;

        private static System.Diagnostics.Stopwatch gameTimer;
        private static long gameTimer_AppStart_To_Frame; // Updated at the very start of the frame

        /// <summary>
        /// In 4 player games, if there are remote players, then zombies will be
        /// deleted and there combat rolling code will crash (as the Roll algorithm
        /// only expects 30 of them)
        /// </summary>
        public static bool weDoNotHaveRemotePlayersUpdateZombies;


        public static void InitialiseOnlineMultiplayerPartialClass()
        {
            isSecondPlayerActive = false;
            gameTypeIsOnline = false; // non online game is the default, unless we specifically go into an online game
            onlineWorld = new OnlineWorld();

            gameTimer = new System.Diagnostics.Stopwatch();
            gameTimer.Start();

            weDoNotHaveRemotePlayersUpdateZombies = false;
        }

        /// <summary>
        /// Used for packets that need accurate timing.
        ///
        /// This is ms since App started, so it wraps after approx
        /// 49 days.
        /// </summary>
        public static uint GetTimeSinceStartOfApplication()
        {
            return (uint)gameTimer.ElapsedMilliseconds;
        }

        /// <summary>
        /// Updated at the very start of the frame
        /// </summary>
        public static void Update_AppStart_To_Frame_Timer()
        {
            gameTimer_AppStart_To_Frame = gameTimer.ElapsedMilliseconds;
        }

        public static uint GetTimeSinceStartOfApplication_To_BeginningOfCurrent_Frame()
        {
            return (uint)gameTimer_AppStart_To_Frame;
        }


        public static void LoadOnlineLevel(GameType game_type)
        {
            BloomPostprocess.BloomSettings.SetLevelsBloomSetting(false);
            World.hyperSpeed = HyperSpeed.Normal;

            weDoNotHaveRemotePlayersUpdateZombies = false;

            World.gameType = game_type;
            gameTypeIsOnline = true;

            isSecondPlayerActive = false; // this becomes altered after a player presses a button in player join

            Stereo3D.SetScreenMode();

            // we'll assume we start on the first level
            PlayerBadgesLevelsScoringAndSettings.InitialiseLevelValues_ForOnline();

            ClearAndResetWorld();
            onlineWorld.ClearAndResetWorld();

            // Playing Music
            AudioManager.StopAllMusic();
            AudioManager.PlayMusic(MusicNames.Atmospheric_GrassLand);

            // which one do we play
            if (GenerateRandom.Bool())
                AudioManager.PlayMusic(MusicNames.Atmospheric_Intro1);
            else
                AudioManager.PlayMusic(MusicNames.Atmospheric_Intro2);

            AudioManager.SetMusicVolume(1.00f);



            LoadLevel_PlayerPosZombieETC_OnlineMultiplayerOneOrTwoPlayer();
            World.DelasLoadOut_Delas_PlayStyle(false);
        }

        private static void LoadLevel_PlayerPosZombieETC_OnlineMultiplayerOneOrTwoPlayer()
        {
            int level = PlayerBadgesLevelsScoringAndSettings.initLevel_iStartPoint;

            // before the network guys update, place a delar in a position
            Vector3 player1_init_pos = PlayerBadgesLevelsScoringAndSettings.GetStartLocation(level, SplitscreenPlayer.One_LHS_Della);
            float player1_init_dir = PlayerBadgesLevelsScoringAndSettings.GetStartLocationDirection(level);

            Vector3 player2_init_pos = PlayerBadgesLevelsScoringAndSettings.GetStartLocation(level, SplitscreenPlayer.Two_RHS_Eric);
            float player2_init_dir = PlayerBadgesLevelsScoringAndSettings.GetStartLocationDirection(level);

            // set a position
            delaPlayer1.SetPositionAndHeading(player1_init_pos, player1_init_dir);
            ericPlayer2.SetPositionAndHeading(player2_init_pos, player2_init_dir);

            // but override it with our spawn for now
            Vector4 player1_spawn_pos = OnlineMultiplayerManager.GetSpawnLocationForInitialLoad(SplitscreenPlayer.One_LHS_Della);
            delaPlayer1.SetPositionAndHeading(player1_spawn_pos);

            Vector4 player2_spawn_pos = OnlineMultiplayerManager.GetSpawnLocationForInitialLoad(SplitscreenPlayer.Two_RHS_Eric);
            ericPlayer2.SetPositionAndHeading(player2_spawn_pos);


            Vector3 player1_safe_pos = GeneralMathsHelpers.Vec4xyz_to_Vec3xyz(player1_spawn_pos);
            Vector3 player2_safe_pos = GeneralMathsHelpers.Vec4xyz_to_Vec3xyz(player2_spawn_pos);

            PopulateWorldWithZombies_TwoStartLocations(player1_safe_pos, player2_safe_pos, 50, ZombieTypes.GreenRunner);
            PopulateWorldWithZombies_TwoStartLocations(player1_safe_pos, player2_safe_pos, 30, ZombieTypes.RedJumper);
        }

        public static void UpdateWorld_OnlineMultiplayer(InputState inputState, InputState inputStatePlayer2)
        {
            weDoNotHaveRemotePlayersUpdateZombies = !OnlineMultiplayerManager.DoWeHaveAnyRemotePlayers();

            if (World.IsSinglePlayerGame())
            {
                UpdateWorld_OnlineMultiplayer_OneLocal(inputState);
            }
            else
            {
                UpdateWorld_OnlineMultiplayer_TwoLocal(inputState, inputStatePlayer2);
            }
        }

        public static void UpdateWorld_OnlineMultiplayer_OneLocal(InputState inputState)
        {
            AudioManager.ClearSoundPlaylists();
            delaPlayer1.healthWeaponsAndItems.Stats_ResetPerFrameCounters();

            activeAmmo.ResetActiveAmmoForThisFrame();
            activeAmmo_Player2.ResetActiveAmmoForThisFrame();
            Renderer.shadowRenderer.ResetForThisFrame();

            delaPlayer1.Update_OnlineVersion(inputState); // include delas vector node stuff

            // either located here, or eariler in this function - earlier (further up) is preferable for the ammo creation to avoid problems
            // Send our net work data (i.e. position)
            delaPlayer1.Update_SendNetworkData();

            activeAmmo.UpdateFlamesGrenadesAndExplosions(); // has to after deals update for gunshot dir

            HackCameraMatrices_LeftSidePlayer1(); // above we may have updated array position


            // if we only have local players
            if (weDoNotHaveRemotePlayersUpdateZombies)
            {
                CheckAmmo_And_CombatMove_Hits();
                // ... grenade hits don't
            }

          
            activeAmmo.ProcessCollisionWithWorld(); // after update - stops sync errors

            if (weDoNotHaveRemotePlayersUpdateZombies)
            {
                Hack_AddBackZombies();
            }

            aiMasterBrain.Update();
            onlineWorld.Update();


            Stereo3D.Update();
            Renderer.Update();
            AudioManager.Play3D_Playlists();
        }

        public static void UpdateWorld_OnlineMultiplayer_TwoLocal(InputState inputState, InputState inputStatePlayer2)
        {
            AudioManager.ClearSoundPlaylists();
            delaPlayer1.healthWeaponsAndItems.Stats_ResetPerFrameCounters();
            ericPlayer2.healthWeaponsAndItems.Stats_ResetPerFrameCounters();

            activeAmmo.ResetActiveAmmoForThisFrame();
            activeAmmo_Player2.ResetActiveAmmoForThisFrame();
            Renderer.shadowRenderer.ResetForThisFrame();

            delaPlayer1.Update_OnlineVersion(inputState); // include delas vector node stuff
            ericPlayer2.Update_OnlineVersion(inputStatePlayer2);

            // either located here, or eariler in this function - earlier (further up) is preferable for the ammo creation to avoid problems
            // Send our net work data (i.e. position)
            delaPlayer1.Update_SendNetworkData();
            ericPlayer2.Update_SendNetworkData();

            HackCameraMatrices_LeftSidePlayer1(); // above we may have updated array position


          
            // if we only have local players, complete the tests
            if (weDoNotHaveRemotePlayersUpdateZombies)
            {
                CheckAmmo_And_CombatMove_Hits();

                // ... grenade hits don't
            }


            activeAmmo.ProcessCollisionWithWorld(); // after update - stops animation sync errors
            activeAmmo_Player2.ProcessCollisionWithWorld();

            // zombies die if there are any remote players in the world still
            if (weDoNotHaveRemotePlayersUpdateZombies)
            {
                Hack_AddBackZombies();
            }

            aiMasterBrain.Update();

            onlineWorld.Update();



            Stereo3D.Update();
            Renderer.Update();

            AudioManager.Play3D_Playlists();
        }

        /// <summary>
        /// the zombie code lin MonsterManger, depends on world code from other dudes, just comment it
        /// out for now
        /// </summary>
        private static void Hack_AddBackZombies()
        {
            MonsterManager.UpdateMonsters_HackNoDamageTaken();
        }
    }
}
