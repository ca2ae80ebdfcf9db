/*
 * Shows each player's end-of-level score roundup. The screen reads kill, pickup, damage and
 * accuracy stats into a RoundUpCounters, which holds one RoundUpCounter per stat and ticks them
 * one after another, so the numbers count up on screen in turn with a beep per step. The screen's
 * own frame counter drives the timing: stats are saved at frame 10, the counters start after frame
 * 15, and continue input and its prompt unlock after frame 60. Draw reads the capped display
 * values every frame and places two players side by side. The select button then loads the
 * epilogue, or the level or player select screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZombieDeathQuota;

namespace GameStateManagement
{
    /// <summary>
    /// Counts from 0 toward a target, then keeps counting past it for an extra pause while the
    /// shown value stays at the target, so the next counter in the sequence starts only after a
    /// short hold.
    /// </summary>
    public class RoundUpCounter
    {
        /// <summary>
        /// Running count; during the pause it goes above counterTargetValue, and GetDisplayValue
        /// caps it for display.
        /// </summary>
        public int counterValue;
        public int counterIncrement;
        public int counterTargetValue;
        /// <summary>
        /// Finish point, and the pause is measured in the same units as the count, so a larger
        /// increment shortens it. Example: target 10, increment 3 and delay 17 give 27, reached
        /// after 9 steps.
        /// </summary>
        public int counterTargetValuePlusExtraForDelay;

        /// <summary>
        /// Counts Update calls; its parity makes Update advance and beep only on every second call.
        /// </summary>
        private int makeSoundCounter;

        public RoundUpCounter(int target, int count_increment, int delay_frames)
        {
            counterValue = 0;
            counterIncrement = count_increment;
            counterTargetValue = target;
            counterTargetValuePlusExtraForDelay = target + delay_frames;
            makeSoundCounter = 0;
        }

        public void Update_Original()
        {
            if (counterValue < counterTargetValuePlusExtraForDelay)
            {
                counterValue += counterIncrement;                
            }

            if ((makeSoundCounter % 2 == 0) && (counterValue < counterTargetValue))
            {
                AudioManager.PlaySound(SoundNames.UIScoreBeep);
            }
            makeSoundCounter++;
        }

        /// <summary>
        /// Advances by counterIncrement on every second call and beeps while the new value is still
        /// below the target. Example: target 3, increment 1, delay 5 gives values 1 to 8 over 16
        /// calls, beeping at 1 and 2, and finishes at 8. A target of 0 with delay 0 is finished
        /// before the first call and never beeps.
        /// </summary>
        public void Update()
        {
            if (makeSoundCounter % 2 == 0)
            {
                if (counterValue < counterTargetValuePlusExtraForDelay)
                {
                    counterValue += counterIncrement;
                    
                }
                if (counterValue < counterTargetValue)
                {
                    AudioManager.PlaySound(SoundNames.UIScoreBeep);
                }
            }
            makeSoundCounter++;
        }


        /// <summary>
        /// RoundUpCounters moves to the next counter once the count has run through both the target
        /// and the pause.
        /// </summary>
        public bool HasFinishedMoveToNext()
        {
            return (counterValue >= counterTargetValuePlusExtraForDelay);
        }


        /// <summary>
        /// Caps the shown number at the target, so the overshoot used for the pause never appears
        /// on screen.
        /// </summary>
        public int GetDisplayValue()
        {
            if (counterValue > counterTargetValue)
            {
                return counterTargetValue;
            }
            else
            {
                return counterValue;
            }
        }
    }

    /// <summary>
    /// Holds one player's counters in the order they were added and advances only the current one,
    /// so stats count up one at a time. Lookups by stat use the list index, so RCounterNames must
    /// follow the same order.
    /// </summary>
    public class RoundUpCounters
    {
        /// <summary>
        /// Index of the counter being advanced; it stays on the last counter once all have
        /// finished.
        /// </summary>
        private int iRCounter;
        private System.Collections.Generic.List<RoundUpCounter> rCounters;
        private int t;

        /// <summary>
        /// These must be in the same order as added into rCounters, i.e. relevant to the order of DrawScoreRoundup calls
        /// </summary>
        private enum RCounterNames
        {
            HeadshotKills = 0,
            BurnttoDeath,
            BlownUp,
            Kills,            
            Biohazard,
            HarmTaken,
            Accuracy
        }

        public RoundUpCounters()
        {
            this.iRCounter = 0;
            rCounters = new List<RoundUpCounter>(10);
        }

        private RoundUpCounter GetCounter(int i)
        {
            if (i < 0)
            {
                i = 0;
            }
            if (i >= this.rCounters.Count)
            {
                i = this.rCounters.Count - 1;
            }

            return this.rCounters[i];
        }

        /// <summary>
        /// Returns 0 for an index with no counter. A counter that Update has not reached yet also
        /// shows 0, because its count starts at 0.
        /// </summary>
        private int GetCounter_DisplayValue(RoundUpCounters.RCounterNames name)
        {
            int i = (int)name;
            if (this.rCounters == null)
            {
                return 0;
            }
            else if ((i < 0) || (i >= this.rCounters.Count))
            {
                return 0;
            }
            else
            {
                return this.rCounters[i].GetDisplayValue();
            }
            
        }

        private int GetCounter_TargetValue(RoundUpCounters.RCounterNames name)
        {
            int i = (int)name;
            if (rCounters == null)
            {
                return 0;
            }
            else if ((i < 0) || (i >= this.rCounters.Count))
            {
                return 0;
            }
            else
            {
                return this.rCounters[i].counterTargetValue;
            }
        }


        /// <summary>
        /// Total shown is the gun-kill counter plus the headshot, burnt and blown-up counters, so
        /// it climbs as each category counts up in turn. Example: finished counters of 10, 5, 3 and
        /// 2 give 20.
        /// </summary>
        public int GetCounter_Kills_DisplayValue() 
        {
            int value1 = GetCounter_DisplayValue(RCounterNames.Kills);
            int value2 = this.GetCounter_Headshots_DisplayValue() + this.GetCounter_Burnt_DisplayValue() + this.GetCounter_BlownUp_DisplayValue();

            return value1 + value2;
        }

        public int GetCounter_Headshots_DisplayValue()
        {
            return GetCounter_DisplayValue(RCounterNames.HeadshotKills);
        }

        public int GetCounter_GunKills_DisplayValue()
        {
            return GetCounter_DisplayValue(RCounterNames.Kills);
        }
        public int GetCounter_Burnt_DisplayValue()
        {
            return GetCounter_DisplayValue(RCounterNames.BurnttoDeath);
        }
        public int GetCounter_BlownUp_DisplayValue()
        {
            return GetCounter_DisplayValue(RCounterNames.BlownUp);
        }
        public int GetCounter_Biohazard_DisplayValue()
        {
            return GetCounter_DisplayValue(RCounterNames.Biohazard);
        }
        public int GetCounter_Harm_DisplayValue()
        {
            return GetCounter_DisplayValue(RCounterNames.HarmTaken);
        }
        public int GetCounter_Accuracy_DisplayValue()
        {
            return GetCounter_DisplayValue(RCounterNames.Accuracy);
        }



        private void AddCounter(RoundUpCounter rcounter)
        {
            this.rCounters.Add(rcounter);
        }

        /// <summary>
        /// Counters run in the order they are added here; see RCounterNames.
        /// </summary>
        public void AddCounter(int target, int count_increment, int delay_frames)
        {
            RoundUpCounter rcounter = new RoundUpCounter(target, count_increment, delay_frames);
            this.AddCounter(rcounter);
        }
        public void AddCounter(int target, int count_increment)
        {
            this.AddCounter(target, count_increment, 0);
        }

        /// <summary>
        /// Advances only the current counter and moves on once it finishes; with no counters this
        /// does nothing. After the last counter finishes it is still updated each call, but its
        /// count no longer grows and it no longer beeps.
        /// </summary>
        public void Update()
        {
            if (this.rCounters.Count > 0)
            {
                RoundUpCounter counter = rCounters[iRCounter];
                counter.Update();
                if (counter.HasFinishedMoveToNext() == true)
                {
                    this.IncrementRCounter();
                }

                t++;
            }
        }

        /// <summary>
        /// Doesn't count anything after the final counter.
        /// </summary>
        private void IncrementRCounter()
        {
            if (this.rCounters.Count > 0)
            {
                this.iRCounter++;
                // The clamp keeps the index on the last counter, so the list index used by Update
                // stays in range after everything has finished.
                if (this.iRCounter >= this.rCounters.Count)
                {
                    this.iRCounter = this.rCounters.Count - 1;
                }
            }
        }

        private bool IsOnLastCounter()
        {
            if (this.rCounters.Count <= 0)
            {
                return false;
            }
            else
            {
                return (this.iRCounter == (this.rCounters.Count - 1));
            }
        }

        private bool HasLastCounterFinished()
        {
            if (this.rCounters.Count <= 0)
            {
                return false;
            }
            else
            {
                return this.rCounters[this.rCounters.Count - 1].HasFinishedMoveToNext();
            }
        }
    }

    class ScoreRoundupScreen : GameScreen
    {
        /// <summary>
        /// Frames before continue input is accepted and the continue prompt is drawn.
        /// </summary>
        private const int CanExitFrameNumber = 60;

        /// <summary>
        /// One counter set per player. The P2 set is built and updated in single-player games too,
        /// but Draw shows it only in two-player games.
        /// </summary>
        RoundUpCounters roundupCounters;
        RoundUpCounters roundupCounters_P2;

        private bool goldStandard;
        private int frameCounter;

        private bool isTwoPlayerGame;
        

        /// <summary>
        /// Stops level sound, music and rumble and clears the in-game rumble state, then builds
        /// both players' counters from the World players' stats.
        /// </summary>
        public ScoreRoundupScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            ZombieDeathQuota.AudioManager.StopLevel_SoundEffectsAndMusic_AlsoRumble();
            ZombieDeathQuota.RumbleManager.SetState_IsInGameLevel(false);

            roundupCounters = new RoundUpCounters();
            roundupCounters_P2 = new RoundUpCounters();
            goldStandard = false;
        

            this.frameCounter = 0;

            isTwoPlayerGame = World.IsTwoPlayerGame();
            InitialiseCounter();
        }

        /// <summary>
        /// Order of these calls must match RCounterNames order
        /// </summary>
        private void InitialiseCounter()
        {
            // Player 1 fills roundupCounters and player 2 fills roundupCounters_P2, matching the
            // left and right placement in Draw.
            InitialiseCounter_Generic(World.delaPlayer1, this.roundupCounters);
            InitialiseCounter_Generic(World.ericPlayer2, this.roundupCounters_P2);
        }

          
        private void InitialiseCounter_Generic(Dela player_character, RoundUpCounters rcounter)
        {
            const int count_increment = 1;
            // Pause after each counter, in counter units: 17 for the main rows, 5 between the kill
            // categories that feed the total, and 8 (17 / 2 in integer division) for the collected
            // count.
            const int kOverallDelayFrames = 17;
            const int kReducedDelayFramesForColumnTwo = 5;
            // Health lost counts in steps of 3 so large damage totals finish sooner; the display
            // is still capped at the exact target.
            const int kHighIncrement = 3;

            int kills = player_character.healthWeaponsAndItems.UI_GetPlayer_NumZombiesKilled();
            int headshots = player_character.healthWeaponsAndItems.UI_GetPlayer_NumZombiesKilled_Headshot();
            int burnt = player_character.healthWeaponsAndItems.stats_NumberOfZombiesBurntToDeath;
            int blow_up = player_character.healthWeaponsAndItems.stats_NumberOfZombiesBlownUp;
            int collected = player_character.healthWeaponsAndItems.stats_NumBiohazardContainersCollected;
            int health_lost = player_character.healthWeaponsAndItems.stats_AmountOfHealthLost;
            // Accuracy is truncated to a whole number so it can be counted.
            int accuracy = (int)player_character.healthWeaponsAndItems.Stats_GetAccuracy();

            // Gun kills are the kills not already counted as burnt, blown up or headshot, floored
            // at 0. Example: 20 kills with 3 burnt, 2 blown up and 5 headshots gives 10.
            int gun_kills1 = kills - (burnt + blow_up + headshots);
            if (gun_kills1 < 0)
            {
                gun_kills1 = 0;
            }


            // Target, count_increment

            // 1 kills = 1 increment as Score Increases by PointsPerKill_Normal anyway
            rcounter.AddCounter(headshots, count_increment, kReducedDelayFramesForColumnTwo);
            // With the headshot counter above, these calls fix the list indices, so their order
            // must stay headshots, burnt, blown up, gun kills, collected, health lost, accuracy,
            // as in RCounterNames.
            rcounter.AddCounter(burnt, count_increment, kReducedDelayFramesForColumnTwo);
            rcounter.AddCounter(blow_up, count_increment, kReducedDelayFramesForColumnTwo);
            rcounter.AddCounter(gun_kills1, count_increment, kOverallDelayFrames);

            rcounter.AddCounter(collected, count_increment, kOverallDelayFrames / 2);
            rcounter.AddCounter(health_lost, kHighIncrement, kOverallDelayFrames);
            rcounter.AddCounter(accuracy, count_increment, kOverallDelayFrames);
        }

        
        

        public override void LoadContent()
        {
            
        }

        public override void UnloadContent()
        {
            
        }

        /// <summary>
        /// Expects one call per frame, since frameCounter drives both the save and the start of
        /// counting.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (this.frameCounter == 10)
            {
                // Runs once, because frameCounter only increases and equals 10 on a single frame.
                PlayerBadgesLevelsScoringAndSettings.SendLevelStatsToSaveSettings(true, World.gameType);

                PlayerBadgesLevelsScoringAndSettings.SaveFile();
            }


            // Counting starts at frame 16, and both players' counters advance in step from then
            // on.
            if (this.frameCounter > 15)
            {
                this.roundupCounters.Update();
                this.roundupCounters_P2.Update(); 
            }
            this.frameCounter++;

            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            // Needed only for the out parameters; the value IsMenuSelect writes is not read.
            PlayerIndex playerIndex = PlayerIndex.One;
            // Input before frame 60 is ignored so the roundup cannot be skipped at once; Draw
            // shows the continue prompt from the same frame.
            if (this.frameCounter > CanExitFrameNumber)
            {
                // Single player listens only to the controlling player, while two-player games
                // accept select from either the controlling player or the second player's
                // controller.
                if (World.IsSinglePlayerGame())
                {
                    if (input.IsMenuSelect(base.ControllingPlayer, out playerIndex))
                    {
                        // SELECT - goto next level screen
                        bool is_on_last_level = PlayerBadgesLevelsScoringAndSettings.IsOnLastLevel();
                        if (is_on_last_level)
                        {
                            LoadingScreen.Load(this.ScreenManager, false, null, new EpilogueScreen());
                        }
                        else
                        {
                            // The level select screen is created first, so it can be given the
                            // level to highlight after it has been passed to LoadingScreen.
                            LevelSelectScreen level_select_screen = new LevelSelectScreen();
                            LoadingScreen.Load(this.ScreenManager, false, base.ControllingPlayer, new BackgroundScreen(), new TitleScreen(), level_select_screen);
                            int completed_level = PlayerBadgesLevelsScoringAndSettings.GetLevelNumberIndexZeroBased();
                            // a zeroth level can be completed, so check the next uncomplted level instead of blindly advancing.
                            int next_to_be_completed_level = PlayerBadgesLevelsScoringAndSettings.savedSettings.GetNextLevelZeroBasedNotCompleted(completed_level, false);
                            level_select_screen.PreSelectLevelHighlighted(next_to_be_completed_level);
                        }
                    }       
                }
                else if (input.IsMenuSelect(base.ControllingPlayer, out playerIndex) || input.IsMenuSelect((PlayerIndex)this.ScreenManager.GetPlayerTwoIndex(), out playerIndex))
                {
                    // SELECT - goto next level screen
                    bool is_on_last_level = PlayerBadgesLevelsScoringAndSettings.IsOnLastLevel_TwoPlayerGame();
                    if (is_on_last_level)
                    {
                        LoadingScreen.Load(this.ScreenManager, false, null, new EpilogueScreen());
                    }
                    else
                    {
                        // Two-player games go back to player select instead.
                        // GetNextLevelZeroBasedNotCompleted gets true here, where single player
                        // passes false.
                        PlayerSelectScreen level_select_screen = new PlayerSelectScreen();
                        level_select_screen.Hack_AlreadyHavePlayerTwoController();
                        LoadingScreen.Load(this.ScreenManager, false, base.ControllingPlayer, new BackgroundScreen(), new TitleScreen(), level_select_screen);
                        int completed_level = PlayerBadgesLevelsScoringAndSettings.GetLevelNumberIndexZeroBased();
                        // a zeroth level can be completed, so check the next uncomplted level instead of blindly advancing.
                        int next_to_be_completed_level = PlayerBadgesLevelsScoringAndSettings.savedSettings.
                            GetNextLevelZeroBasedNotCompleted(completed_level, true);
                        level_select_screen.PreSelectLevelHighlighted(next_to_be_completed_level);
                    }                    
                }
            }
            base.HandleInput(input);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(this.ScreenManager, false, null, new BackgroundScreen(), new TitleScreen());
        }


        /// <summary>
        /// In two-player games, player 1 is drawn 250 pixels left of centre and player 2 250 pixels
        /// right, because DrawCreditLine subtracts the offset from both x positions.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (this.isTwoPlayerGame)
            {
                int amount_offset_x = 250;
                this.DrawScoreRoundup(this.roundupCounters, amount_offset_x);
                this.DrawScoreRoundup(this.roundupCounters_P2, -amount_offset_x);
            }
            else
            {
                this.DrawScoreRoundup(this.roundupCounters, 0);
            }

            if (this.frameCounter > CanExitFrameNumber)
            {
                UIRenderer.DrawBottomBarText_ContinueNext(this.TransitionAlpha);
            }
        }

        /// <summary>
        /// Draws one player's six rows: grenade, gun and total kills, then collected, health lost
        /// and accuracy. Each row uses its counter's capped display value, so rows fill in as their
        /// counters run.
        /// </summary>
        private void DrawScoreRoundup(RoundUpCounters rcounters, int offset_all_x)
        {
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;

            // This Begin_No3D and the End at the end of the method bracket all text and icon
            // drawing for one player.
            Stereo3D.Begin_No3D();



            // Holds the sum of all kill counters, shown on the Total Kills row.
            int hs_kills = rcounters.GetCounter_Kills_DisplayValue();
            int gun_kills = rcounters.GetCounter_GunKills_DisplayValue();

            int collected = rcounters.GetCounter_Biohazard_DisplayValue();
            int health_lost = rcounters.GetCounter_Harm_DisplayValue();
            int accuracy = rcounters.GetCounter_Accuracy_DisplayValue();

            int blowup = rcounters.GetCounter_BlownUp_DisplayValue();

            float UI_LEFTSIDE_TEXT_POS_OFFSET_X = 159f;
            float UI_ALT_ROW_SHIFT_Y = 5;

            // Row numbers are fractional. The kill rows sit at 0, 1.2 and 2.4 and the lower group
            // at 3.5, 5.0 and 6.5, so the lower rows are spaced wider apart.
            float gap_between_columns = 0.2f;
            float gap_frame2 = 0.5f;
            
            DrawCreditLine(0.0f, UI_LEFTSIDE_TEXT_POS_OFFSET_X, "Grenade Kills", UINumericStrings.GetStr(blowup), offset_all_x, offset_all_x);          
            DrawCreditLine(1.0f + gap_between_columns, UI_LEFTSIDE_TEXT_POS_OFFSET_X, "Gun Kills", UINumericStrings.GetStr(gun_kills), offset_all_x, offset_all_x);            
            // Total Kills sits 5 pixels lower than the two kill rows above it.
            DrawCreditLine(2.0f + gap_between_columns + gap_between_columns, UI_LEFTSIDE_TEXT_POS_OFFSET_X + UI_ALT_ROW_SHIFT_Y, "Total Kills", UINumericStrings.GetStr(hs_kills), offset_all_x, offset_all_x);
           
            // Collected passes -44 plus the player offset for the left text, which moves its label
            // 44 pixels right to make room for the biohazard icon; the returned label position
            // anchors that icon.
            Vector2 vector1 = this.DrawCreditLine(3.0f + gap_frame2, UI_LEFTSIDE_TEXT_POS_OFFSET_X + 35f, "Collected", UINumericStrings.GetStr(collected),
                -44 + offset_all_x, offset_all_x);
            this.DrawCreditLine(4.0f + gap_frame2 + gap_frame2, UI_LEFTSIDE_TEXT_POS_OFFSET_X + 35f, "Health Lost", UINumericStrings.GetStr(health_lost), offset_all_x, offset_all_x);
            this.DrawCreditLine(5.0f + gap_frame2 + gap_frame2 + gap_frame2, UI_LEFTSIDE_TEXT_POS_OFFSET_X + 35f, "Accuracy", UINumericStrings.GetStr(accuracy) + "%", offset_all_x, offset_all_x);
            
            // Biohazard icon
            UIRenderer.Draw_Widget(UIGameplayElementNames.BioHazard, vector1.X - 48.0f, vector1.Y - 5, 1.0f, TransitionAlpha);

            Stereo3D.End();
        }

        private Vector2 DrawCreditLine(float lineNum, float offsetY, string leftside_text, string rightside_text)
        {
            return DrawCreditLine(lineNum, offsetY, leftside_text, rightside_text, 0, 0);
        }

        /// <summary>
        /// Places a label and its value on one row around a base x of 640. With zero offsets the
        /// label starts at x 494 and the value at 734; lefthandtext_offset_x moves only the label
        /// left and righthandtext_offset_x only the value. The y is offsetY plus lineNum times the
        /// font line spacing less 3, and the label's top-left is returned for placing icons.
        /// </summary>
        private Vector2 DrawCreditLine(float lineNum, float offsetY, string leftside_text, string rightside_text,
            int lefthandtext_offset_x, int righthandtext_offset_x)
        {
            float offset_left_x = -11;
            float offset_right_x = offset_left_x + 240 - righthandtext_offset_x;
            float leftsidemiddletextposition_x = 135;
            SpriteFont fontRoundup = UIRenderer.uiFontSmall;
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            Color colLeft = TransitionAlphaColourPM;
            Color colRight = TransitionAlphaColourPM;
            Vector2 measureOfLeft = fontRoundup.MeasureString(leftside_text);
            float num1 = offsetY + (float)lineNum * ((float)fontRoundup.LineSpacing - 3);
            float UIBASEX = 640; // From Cool Shadow Look

            Vector2 leftPos = new Vector2(UIBASEX+ offset_left_x - (leftsidemiddletextposition_x + lefthandtext_offset_x), num1);
            Vector2 rightPos = new Vector2(UIBASEX + offset_right_x - leftsidemiddletextposition_x, num1);

            spriteBatch.DrawString(fontRoundup, leftside_text, leftPos, colLeft);
            spriteBatch.DrawString(fontRoundup, rightside_text, rightPos, colRight);

            return leftPos;
        }
    }
}
