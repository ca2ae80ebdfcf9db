/*
 * Runs the online match screen. The constructor clears the online scores and loads the level for
 * the given game type. Each Update moves the pause fade, then passes player 1's input to
 * UpdateGameplay. UpdateGameplay advances the shared World, has the host machine ask once for the
 * session to end when time runs out, and then polls OnlineMultiplayerManager for where to go next:
 * back to the lobby through a loading screen, or to the main menu. Draw renders the world in one
 * view or split views, draws the UI on top, and darkens the screen while the screen is
 * transitioning or paused.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ZombieDeathQuota;
using LanmeLin;

namespace GameStateManagement
{
    /// <summary>
    /// Copy of GameplayScreen except for online multiplayer
    /// </summary>
    class OnlineGameplayScreen : GameScreen
    {
        #region Member Variables

        /// <summary>
        /// Stays within 0 to 1 and moves by 1/32 per update, so a full fade in or out takes 32
        /// updates.
        /// </summary>
        float pauseAlpha;
        /// <summary>
        /// Latch so the end request is sent only once, because HasGameplayTimeRunOut keeps
        /// returning true on every later frame.
        /// </summary>
        bool haveTriedToEndGameplaySession = false;

        #endregion

        #region Constructor

        public OnlineGameplayScreen(GameType game_type)
        {            
            // Runs before the level loads, so scores from an earlier match cannot carry into this
            // one.
            OnlineMultiplayerManager.ClearPlayerScoresAndScoreboard();

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            haveTriedToEndGameplaySession = false;
                       
            World.LoadOnlineLevel(game_type);
        }
                
        #endregion

        #region XNA Methods

        public override void LoadContent()
        {

            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent() { }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen so the base transition logic never treats this
            // screen as covered and it keeps updating under the pause screen; the real flag is
            // still used for pauseAlpha below.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            InputState input = ScreenManager.GetInputForPlayer1();
            UpdateGameplay(input);
        }

        /// <summary>
        /// Left empty on purpose: Update reads player 1's input itself and sends it to
        /// UpdateGameplay.
        /// </summary>
        public override void HandleInput(InputState input)
        {            
        }

        public void UpdateGameplay(InputState input)
        {
            // With no input, nothing happens this frame: no world update, no time-out check and no
            // exit check.
            if (input == null)
            {
                return;
            }

            CharacterSelector.HACK_SetPlayerskinsForOnlineMatch();
            World.HACK_IsOnGameScreen = true;
            input.Hack_SetControllingPlayerIndex((int)ControllingPlayer);
            RumbleManager.SetRumbleJoypad(ControllingPlayer);
            RumbleManager.SetState_IsInGameLevel(true);
            // The second argument gives player 2's input for two-player games.
            World.UpdateWorld(input, this.ScreenManager.GetInputForPlayer2());

            if (World.onlineWorld.HasGameplayTimeRunOut())
            {
                if ((OnlineMultiplayerManager.IsHostMachine()) && (!haveTriedToEndGameplaySession))
                {
                    OnlineMultiplayerManager.SetNetworkSessionState_EndGameplaySession();
                    haveTriedToEndGameplaySession = true;
                }
            }

            // Checked every frame after the possible end request, so the host's request from an
            // earlier frame is acted on here once the session reports it.
            EndSessionToScreen end_session = OnlineMultiplayerManager.ShouldExitOnlineGameplayScreen();

            if (end_session == ZombieDeathQuota.EndSessionToScreen.BackToLobby)
            {
                bool is_host_machine;
                is_host_machine = OnlineMultiplayerManager.IsHostMachine();

                // Players returning to the lobby are marked ready to play again.
                bool is_ready_to_play = true;
                LobbyType lobbyType = OnlineMultiplayerManager.GetLobbyPrivacyType();

                OnlineMultiplayerManager.UpdateScoreboard();

                // The lobby screen is listed last, so it sits above the background, title and
                // online main menu screens that are rebuilt under it.
                LoadingScreen.Load(this.ScreenManager, false, ControllingPlayer, new BackgroundScreen(), new TitleScreen(), new OnlineMainMenuScreen(), new OnlineLobbyScreen(lobbyType, is_host_machine, is_ready_to_play));


                AudioManager.StopLevel_SoundEffectsAndMusic_AlsoRumble();
                AudioManager.PlayMusic(MusicNames.TitleMusic);
            }
            else if (end_session == ZombieDeathQuota.EndSessionToScreen.MainMenu)
            {
                AudioManager.StopLevel_SoundEffectsAndMusic_AlsoRumble();
                ScreenManager.CloseEverything_GoTo_MainMenu();
            }

            
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            


            bool is_splitscreen = SplitscreenMultiplayer.IsInMultiplayerMode();
            ZDQII.Info("SplitscreenRender");

            // Two-player games draw split views; all other games draw one normal view.
            if (!World.IsTwoPlayerGame())
            {
                World.DrawWorld_NormalView(true);
            }
            else
            {
                World.DrawWorld_MultiplayerViews(true);
            }

            // Puts back the full-screen viewport that the split views may have changed, so the UI
            // text below covers the whole screen.
            Renderer.S3D_SetViewportBackToDefault();

            UIRenderer.DrawLevelStartText_OnlineVersion();
            UIRenderer.DrawMultiplayerUD_Pause();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // Example: when fully on (TransitionAlpha 1) and fully paused (pauseAlpha 1), this
                // gives Lerp(0, 1, 0.5) = 0.5, a half-dark screen; when not paused, the alpha is
                // simply 1 - TransitionAlpha.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                this.ScreenManager.FadeBackBufferToBlackWholeScreen(alpha);
            }
        }


#endregion

        public void HostHasChanged_RebuildMainMenu(bool is_host_machine)
        {
        }
    }
}
