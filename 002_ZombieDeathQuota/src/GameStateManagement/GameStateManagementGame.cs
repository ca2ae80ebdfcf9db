using System;
using System.Linq;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using ZombieDeathQuota;
using LanmeLin;
using ZDQContentPipelineFiles;

using BloomPostprocess;

using System.Threading;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace GameStateManagement
{
    public class GameStateManagementGame : Microsoft.Xna.Framework.Game
    {
        #region Fields

        GraphicsDeviceManager graphics;
        ScreenManager screenManager;
        BloomComponent bloomComponent;

        // The following assets are cached on boot up. 
        static readonly string[] preloadAssets =
        {
            "gradient",
        };
        #endregion

        #region Initialization

        /// <summary>
        /// The main game constructor.
        /// </summary>
        public GameStateManagementGame()
        {
            Components.Add(
                new GamerServicesComponent(this));

            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            IsFixedTimeStep = true;
            double tick_interval = 10000000d / (30d / 1.001);
            TargetElapsedTime = TimeSpan.FromTicks((long)tick_interval);
           

            ParticleManager.PreCacheDispenser();

            // Create the screen manager component.
            screenManager = new ScreenManager(this);

            // Create a bloom component too.
            bloomComponent = new BloomComponent(this);




            // build our main screens
            Components.Add(screenManager);

            // note we HAVE to add bloom component
            // after the screen manager because the screen on which we draw
            // needs to be processed by the scene manager draw method
            // which is done AFTER the base.Draw() method.
            Components.Add(bloomComponent);

            // Activate the first screens.
            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new BootScreen(), null);
            
        }   // end func

        /// <summary>
        /// This is the second place that we can Intialize our values and textures
        /// after the constructor but before everything else.
        /// </summary>
        protected override void LoadContent()
        {
            AudioManager.LoadAndInitialiseContent();

            UIRenderer.LoadAndInitialiseContent(GraphicsDevice, Content);
            Renderer.LoadAndInitialiseContent(GraphicsDevice, Content);


            ZDQContentPipelineFiles.ZombieLevelFile z_file = Content.Load<ZDQContentPipelineFiles.ZombieLevelFile>("LevelCubes");



            World.InitialiseLoadContent(GraphicsDevice, Content);
            World.Cubes.InitialiseLoadContent(z_file);            

            Renderer.LoadBackgroundCubes(z_file);
            Renderer.LoadAndInitialiseShadowRenderer(GraphicsDevice, Content, z_file);

            // Preload any assets slow to load from disk.
            foreach (string asset in preloadAssets)
            {

                Content.Load<object>(asset);

            }



            OnlineMultiplayerManager.InitilizeAndHookInvitationEvents();

            AudioManager.PlayTitleScreenMusic();

        }   // end func

        #endregion

        #region Update and Draw

        /// <summary>
        /// Allows the game to run logic.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            UpdateFrameRateAndTimer();


            UIRenderer.Update();


            World.HACK_IsOnGameScreen = false;

            World.onlineWorld.ClearSoundDelayHackVariables();


            // Invitations
            OnlineMultiplayerManager.UpdateNetworkSession();

            OnlineMultiplayerManager.HACK_ClearPolledSwitchesForPlayers();



            OnlineMultiplayerManager.UpdateNetworkSession_ReadData();

            // 2:. Update our Local Gamer Data
            //      Screens handle in their update the writing of data into buffers.
            //      /Lobby Screen/Online Screen/

            // Update our Game Data
            //      Gameplay Screen class writed any data neccesary.


            // Update Screens via ScreenManager's update()
            base.Update(gameTime);


            // 3:. Send Data
            //      

            OnlineMultiplayerManager.UpdateNetworkSession();

            RumbleManager.UpdateRumble();


            AudioManager.Update(gameTime.IsRunningSlowly);

        }   // end func


        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            bloomComponent.BeginDraw();

            base.Draw(gameTime);
        }   // end func

        #endregion

        #region Testing / Debugging Methods

        public void UpdateFrameRateAndTimer()
        {
            ///////////////////////////////
            //  Update Application, Framerate and Game Timer
            ///
            World.Update_AppStart_To_Frame_Timer();
                        
        }   // end func




        private void SlowMotionAndHyper()
        {
            double fps = 30;
            
            if (World.HACK_IsOnGameScreen)
            {
                if (World.hyperSpeed == HyperSpeed.Hyper_1) fps = 35;
                if (World.hyperSpeed == HyperSpeed.Hyper_2) fps = 40;
                if (World.hyperSpeed == HyperSpeed.Hyper_3_Silly) fps = 60;
            }
            // Slow Motion occurs at hyper speed also but is more dominant
            if (World.IsSlowMoActive() && World.HACK_IsOnGameScreen)
                fps = 15;



                


            const double TICKS_PER_SECOND = 10000000;
            double tick_interval = TICKS_PER_SECOND / (fps / 1.001);

            TargetElapsedTime = TimeSpan.FromTicks((long)tick_interval);

        }
        #endregion

    }

    #region Entry Point

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            using (GameStateManagementGame game = new GameStateManagementGame())
            {
                game.Run();
            }
        }
    }
    #endregion
}
