/*
 * Runs one level of play. The constructor loads the chosen level into the shared World. Each
 * frame, HandleInput either opens a pause menu or advances the World and moves to the score or
 * game-over screen. A pause menu opens on a pause press once the level intro text has finished, on
 * a pad disconnect, or while the system guide is showing; opening it also pauses the music and
 * stops rumble. Update only keeps the pause fade, and Draw renders one full view or two split
 * views, then the level-start text, then the fade.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

using ZombieDeathQuota;

namespace GameStateManagement
{
    /// <summary>
    /// This screen runs the game level, hands input to the world and
    /// brings up the pause menu when a player pauses or disconnects.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Darkening used while the pause menu covers the game, kept between 0 and 1 and moved by
        /// 1/32 per Update, so a full fade in or out takes 32 updates.
        /// </summary>
        float pauseAlpha;

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen(int levelNumber, LevelStartExtraName silver_extra, LevelStartExtraName gold_extra, GameType game_type)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // The level number is cast straight to WorldLevelName, so it must equal a value of
            // that enum.
            World.LoadLevel((WorldLevelName)levelNumber, silver_extra, gold_extra, game_type);
        }

        #endregion

        public override void LoadContent()
        {
            // Resetting the game clock stops the time spent loading from counting as a frame the
            // game loop has to catch up on.
            ScreenManager.Game.ResetElapsedTime();
        }

        #region Unload Content

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {

        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Updates the fade used while the pause screen covers the game.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Passing false means the base screen never treats itself as covered by the pause
            // menu; the darkening is done here with pauseAlpha instead.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
            {
                // Example: from 0, after 16 covered updates pauseAlpha is 0.5, and it stops at 1.
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            }
            else
            {
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);
            }
        }

        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                return;

            World.HACK_IsOnGameScreen = true;

            int player1_index;
            int player2_index;

            PlayerIndex player2_player_index;

            bool player2_opt_into_game = false;

            // The cast requires ControllingPlayer to be set; a null value would throw here.
            player1_index = (int)ControllingPlayer;
            player2_index = 0;

            player2_player_index = PlayerIndex.One;

            input.Hack_SetControllingPlayerIndex((int)ControllingPlayer);

            bool is_player1_disconnected = input.WasDisconnectedLastFrame(player1_index);
            bool is_player2_disconnected = false;

            bool is_gui_or_guide_visible = false;

            if (GuideHelpers.GuideIsVisible())
            {
                is_gui_or_guide_visible = true;
            }

            // A pause press is ignored until the level intro text has finished, so the intro can't
            // be paused.
            bool is_pause_start = (input.IsPauseGame(ControllingPlayer) && World.aiMasterBrain.LevelIntroTextHasFinishedShowing());

            // Player 2 is only checked when player 1 has neither paused nor disconnected.
            if ((is_pause_start == false) && (is_player1_disconnected == false))
            {
                if (World.IsTwoPlayerGame())
                {
                    // player2_index is only meaningful when this call returns true; otherwise it
                    // stays 0.
                    if (this.ScreenManager.GetInputForPlayer2().HACK_IsPlayer2GetIndex(ref player2_index))
                    {
                        player2_player_index = (PlayerIndex)player2_index;

                        // A player 2 disconnect reuses the player 1 disconnect flag to trigger the
                        // pause. The opt-in flag sends the pause menu to player 2's pad.
                        if (input.WasDisconnectedLastFrame(player2_index))
                        {
                            is_player1_disconnected = true;
                            player2_opt_into_game = true;
                        }
                        // Checked again because the lines above may have just set the disconnect
                        // flag.
                        if ((is_pause_start == false) && (is_player1_disconnected == false))
                        {
                            if (World.aiMasterBrain.LevelIntroTextHasFinishedShowing())
                            {
                                if (this.ScreenManager.GetInputForPlayer2().IsPauseGame(player2_player_index))
                                {
                                    is_pause_start = true;
                                    player2_opt_into_game = true;
                                }
                            }
                        }
                    }
                }
            }

            if (is_pause_start || is_player1_disconnected || is_gui_or_guide_visible)
            {
                // Choice of menu owner: guide showing gives no owner (null), player 2's pause or
                // disconnect gives player 2's pad, and anything else gives ControllingPlayer.
                if (is_gui_or_guide_visible)
                {
                    ScreenManager.AddScreen(new PauseMenuScreen(), null);
                }
                else if (player2_opt_into_game)
                {
                    ScreenManager.AddScreen(new PauseMenuScreen(), player2_player_index);
                }
                else
                {
                    ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                }

                AudioManager.PauseAllLevelMusic();

                RumbleManager.SetState_IsInGameLevel(false);
                RumbleManager.StopAllRumble();
            }
            else
            {
                RumbleManager.SetRumbleJoypad(ControllingPlayer); // HACK: doesn't belong here!
                RumbleManager.SetState_IsInGameLevel(true);  // HACK: doesn't belong here!

                // The World gets both players' input each frame in which the game is not paused.
                World.UpdateWorld(input, ScreenManager.GetInputForPlayer2());

                // The score roundup is checked first, so it wins if both screen changes are
                // requested in the same frame.
                if (World.NeedToChangeScreen_ScoreRoundupEvacuationComplete())
                {
                    LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new ScoreRoundupScreen());
                }
                else if (World.NeedToChangeScreen_GameOverYouDied())
                {
                    LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameOverScreen());
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            // Draw World
            {
                SplitscreenMultiplayer.IsInMultiplayerMode();

                ZDQII.Info("SplitscreenRender");

                // A single-player game draws one full view, and a two-player game draws split
                // views.
                if (!World.IsTwoPlayerGame())
                {
                    World.DrawWorld_NormalView(false);
                }
                else // so -> two player game
                {
                    World.DrawWorld_MultiplayerViews(false);
                }
            }

            // The viewport is reset before the level-start text so the text uses the whole screen
            // and not the last split view.
            Renderer.S3D_SetViewportBackToDefault();

            PlayerBadgesLevelsScoringAndSettings.DrawLevelStartText();

            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // Example: fully on screen (TransitionAlpha 1) with pauseAlpha 1 gives Lerp(0, 1,
                // 0.5) = 0.5, a half fade. Halfway through transitioning on (TransitionAlpha 0.4)
                // with no pause gives 0.6.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlackWholeScreen(alpha);
            }
        }

        #endregion
    }
}
