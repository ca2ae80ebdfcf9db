#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ZombieDeathQuota;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    ///
    /// It also owns the two players' input: player one's InputState is the one
    /// the screens get in HandleInput, player two's is the co-op HACK one whose
    /// controlling pad is set when player two joins.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input;
        InputState input2;

        SpriteFont font;
        Texture2D blankTexture;

        bool isInitialized;

        /// <summary>
        /// The online code and the packet reader have no screen to hand, so they
        /// reach the screens through the one screen manager of the game.
        /// </summary>
        static ScreenManager globalScreenManager;

        /// <summary>
        /// Player one's input, for the player characters (Dela reads the pad index from it).
        /// HACK: in a correct implementation the players' controls would be in a player input
        /// controller class handed to the game screens.
        /// </summary>
        public static InputState Input_HACK_Player1 = new InputState();

        /// <summary>
        /// Player two's input (2-player co-op and a second local online player).
        /// </summary>
        public static InputState Input_HACK_Player2 = new InputState();

        #endregion

        #region Properties

        /// <summary>
        /// A default SpriteBatch shared by all the screens. It is the sprite batch
        /// the UIRenderer draws with, so a screen can begin it and draw through
        /// the UIRenderer helpers.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return UIRenderer.spriteBatch; }
        }


        /// <summary>
        /// A default font shared by all the screens (the message boxes and the loading screen).
        /// </summary>
        public SpriteFont Font
        {
            get { return font; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            input = new InputState();
            input2 = new InputState();

            Input_HACK_Player1 = input;
            Input_HACK_Player2 = input2;

            globalScreenManager = this;
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;
        }


        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // The UIRenderer may not have loaded yet: give it the sprite batch the screens share.
            if (UIRenderer.spriteBatch == null)
            {
                UIRenderer.SetSpriteBatch(new SpriteBatch(GraphicsDevice));
            }

            ContentManager content = Game.Content;

            font = content.Load<SpriteFont>("menufont");

            blankTexture = new Texture2D(GraphicsDevice, 1, 1);
            blankTexture.SetData(new Color[] { Color.White });

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }

            if (blankTexture != null)
            {
                blankTexture.Dispose();
                blankTexture = null;
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Read the gamepads, for both players' input.
            input.Update();
            input2.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
            {
                screensToUpdate.Add(screen);
            }

            // The game reads only the pads, so (as on the Xbox) the top screen
            // has the focus whether or not the window has.
            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }
        }


        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                {
                    continue;
                }

                screen.Draw(gameTime);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        internal GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// It covers the current viewport (one eye's half in 3D mode).
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            SpriteBatch.Begin();

            SpriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             Color.Black * alpha);

            SpriteBatch.End();
        }


        /// <summary>
        /// As FadeBackBufferToBlack, but over the whole back buffer whatever the
        /// viewport is (the gameplay screens draw split screen and 3D views).
        /// </summary>
        public void FadeBackBufferToBlackWholeScreen(float alpha)
        {
            Viewport old_viewport = GraphicsDevice.Viewport;
            PresentationParameters pp = GraphicsDevice.PresentationParameters;

            GraphicsDevice.Viewport = new Viewport(0, 0, pp.BackBufferWidth, pp.BackBufferHeight);

            FadeBackBufferToBlack(alpha);

            GraphicsDevice.Viewport = old_viewport;
        }

        #endregion

        #region Two Players' Input

        /// <summary>
        /// Player one's input, the one the screens get in HandleInput.
        /// </summary>
        public InputState GetInputForPlayer1()
        {
            return input;
        }


        /// <summary>
        /// Player two's input; its controlling pad is the one set by SetPlayerTwoIndex.
        /// </summary>
        public InputState GetInputForPlayer2()
        {
            return input2;
        }


        /// <summary>
        /// Player two has joined (co-op or a second local online player) with this pad.
        /// </summary>
        public void SetPlayerTwoIndex(int player_index_0_3)
        {
            input2.HACK_SetPlayerTwoIndex(player_index_0_3);
        }


        public int GetPlayerTwoIndex()
        {
            return input2.player2_Index;
        }


        /// <summary>
        /// Is this pad player one's (the player on the left in a 2-player game)?
        /// </summary>
        public bool DoesItMatchPlayerOnesContollerIndex(PlayerIndex? player_index)
        {
            if (player_index == null)
            {
                return false;
            }

            return ((int)player_index.Value == (int)input.controllingPlayerIndex);
        }


        /// <summary>
        /// Is this pad player two's? Only once a player two has joined.
        /// </summary>
        public bool DoesItMatchPlayerTwosContollerIndex(PlayerIndex? player_index)
        {
            int player2_index = 0;

            if (player_index == null || !input2.HACK_IsPlayer2GetIndex(ref player2_index))
            {
                return false;
            }

            return ((int)player_index.Value == player2_index);
        }


        /// <summary>
        /// HACK: a pad that is not the screen's controlling player pushed left (DPad or left stick).
        /// </summary>
        public bool HACK_HasPushedLeft(PlayerIndex player_index)
        {
            PlayerIndex pushed_index;
            return input.IsMenuLeft(player_index, out pushed_index);
        }


        public bool HACK_HasPushedRight(PlayerIndex player_index)
        {
            PlayerIndex pushed_index;
            return input.IsMenuRight(player_index, out pushed_index);
        }


        /// <summary>
        /// HACK: player two (once joined) pushed left (DPad or left stick).
        /// </summary>
        public bool HACK_Player2_HasPushedLeft()
        {
            int player2_index = 0;
            PlayerIndex pushed_index;

            if (!input2.HACK_IsPlayer2GetIndex(ref player2_index))
            {
                return false;
            }

            return input2.IsMenuLeft((PlayerIndex)player2_index, out pushed_index);
        }


        public bool HACK_Player2_HasPushedRight()
        {
            int player2_index = 0;
            PlayerIndex pushed_index;

            if (!input2.HACK_IsPlayer2GetIndex(ref player2_index))
            {
                return false;
            }

            return input2.IsMenuRight((PlayerIndex)player2_index, out pushed_index);
        }

        #endregion

        #region Global Access (online code)

        public static ScreenManager GetGlobalScreenManager()
        {
            return globalScreenManager;
        }


        /// <summary>
        /// Leaves whatever is going on (an online match or lobby that has ended, or been quit)
        /// for the main menu: ends the network session, stops the level music and rumble,
        /// and loads the backdrop, the title and the main menu.
        /// </summary>
        public static void CloseEverything_GoTo_MainMenu()
        {
            ScreenManager screen_manager = globalScreenManager;

            if (screen_manager == null)
            {
                return;
            }

            // Already on the way out (a screen still transitioning off asks again every frame).
            if (LoadingScreen.IsLoadPending(screen_manager))
            {
                return;
            }

            // Load first: the online screens are then exiting, so the session ending
            // below can not send anyone here a second time.
            LoadingScreen.Load(screen_manager, false, null,
                               new BackgroundScreen(), new TitleScreen(), new MainMenuScreen());

            OnlineMultiplayerManager.EndNetworkSessionClearManager("CloseEverything_GoTo_MainMenu");

            RumbleManager.SetState_IsInGameLevel(false);
            RumbleManager.StopAllRumble();

            AudioManager.StopAllLevelMusic_AndPlay(MusicNames.TitleMusic);
            AudioManager.SetMusicVolume(1f);
        }


        /// <summary>
        /// A session message for the online screens. They read the session's state
        /// (players in it, host, game state) every frame themselves, so the message
        /// is only noted.
        /// </summary>
        public static void SendMessageToOnlineScreens(string message)
        {
            ZDQII.Info(message);
        }


        /// <summary>
        /// A local player has left the session: the online match can not carry on as if
        /// they were still alive, so it goes back to the main menu. The lobby reads the
        /// session itself and stays.
        /// </summary>
        public static void SendMessage_LocalPlayerHasLeft()
        {
            if (GetScreen_LobbyScreen() is OnlineGameplayScreen)
            {
                CloseEverything_GoTo_MainMenu();
            }
        }


        /// <summary>
        /// The screen running the online session: the lobby, or the online match
        /// started from it. Null when neither is up.
        /// </summary>
        public static GameScreen GetScreen_LobbyScreen()
        {
            if (globalScreenManager == null)
            {
                return null;
            }

            List<GameScreen> all_screens = globalScreenManager.screens;

            for (int i = all_screens.Count - 1; i >= 0; i--)
            {
                GameScreen screen = all_screens[i];

                if (screen.IsExiting)
                {
                    continue;
                }

                if ((screen is OnlineLobbyScreen) || (screen is OnlineGameplayScreen))
                {
                    return screen;
                }
            }

            return null;
        }


        /// <summary>
        /// The host changed a lobby menu item (menu index, item index): show it in our lobby.
        /// </summary>
        public static void SendMessage_LobbyScreen_MenuMessage(int menu_index, int menu_item_index)
        {
            OnlineLobbyScreen lobby_screen = GetScreen_LobbyScreen() as OnlineLobbyScreen;

            if (lobby_screen != null)
            {
                lobby_screen.SetSelectedMenuItem(menu_index, menu_item_index);
            }
        }


        /// <summary>
        /// The host has started the game: a lobby that is up starts it here too.
        /// Any other screen (the match has already begun) ignores it.
        /// </summary>
        internal static void Communicate_AnyScreen_StartGame(SessionMember local_session_member, MultiplayerMessageGameMode game_mode)
        {
            OnlineLobbyScreen lobby_screen = GetScreen_LobbyScreen() as OnlineLobbyScreen;

            if (lobby_screen != null)
            {
                lobby_screen.StartGame_RemoteCommand(game_mode);
            }
        }

        #endregion
    }
}
