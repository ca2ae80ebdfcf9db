/*
 * Polls up to four gamepads on each Update and keeps this frame's and last frame's state for each.
 * Callers can then tell a new press (down now, up last frame) from a held button. Each pad is read
 * twice: once with a circular dead zone for buttons and the left stick, and once with no dead
 * zone, whose right stick gets its own dead zone later. Methods that take a nullable PlayerIndex
 * check that one pad, or, when it is null, check pads One to Four in order. Player_ methods read
 * only the pad at controllingPlayerIndex. Update must run once per frame before any query, or the
 * edge checks compare stale states.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// One instance holds the input state shared by the screens that query it; its arrays are sized
    /// once and refilled in place on each Update.
    /// </summary>
    public class InputState
    {
        /// <summary>
        /// Size of every per-pad array; indices 0 to 3 line up with PlayerIndex One to Four,
        /// because Update casts its loop index to PlayerIndex.
        /// </summary>
        public const int MaxInputs = 4;
        /// <summary>
        /// Trigger value that Player_IsTriggerDown must strictly exceed. The two thumbstick helpers
        /// declare local constants with this same name (0.30 and 0.45), so changing this value does
        /// not affect them.
        /// </summary>
        public const float TriggerActivationThreshold  = 0.1f;


        #region  Gamepad
        //
        // Gamepad Input Data
        //
        public readonly GamePadState[] CurrentGamePadStates;

        /// <summary>
        /// Thumbsticks from the read with no dead zone. In this class only
        /// Player_GetRightAnalogueRaw reads them, and it uses the Right stick with its own 0.17
        /// dead zone.
        /// </summary>
        public readonly GamePadThumbSticks[] CurrentGamePad_LeftStickXY_RightStickZW;

        /// <summary>
        /// Copied from CurrentGamePadStates at the start of each Update pass, so every edge check
        /// compares against the frame before. Before the first Update both arrays hold default
        /// states.
        /// </summary>
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// Latches to true the first time a pad is seen connected; nothing in this class sets it
        /// back to false.
        /// </summary>
        public readonly bool[] GamePadWasConnected;
        #endregion


        /// <summary>
        /// Index of the player who is currently controlling the game.
        /// </summary>
        public int controllingPlayerIndex;


        /// <summary>
        /// Used if we are in 2-player Co-op mode
        /// 
        /// In Correct implementation, the players controls would be in a player iput Controller class
        /// which is passed to the game screen sothe diffeent game screens can use the players config
        /// 
        /// This is a HACK
        /// </summary>
        public bool HACK_IS_PLAYER2;

        /// <summary>
        /// Set only by HACK_SetPlayerTwoIndex; it is reported by HACK_IsPlayer2GetIndex only while
        /// HACK_IS_PLAYER2 is true.
        /// </summary>
        public int player2_Index;



        #region Construct
        /// <summary>
        /// Constructs a new input state.
        /// </summary>
        public InputState()
        {
            CurrentGamePadStates = new GamePadState[MaxInputs];


            CurrentGamePad_LeftStickXY_RightStickZW = new GamePadThumbSticks[MaxInputs];

            LastGamePadStates = new GamePadState[MaxInputs];


            GamePadWasConnected = new bool[MaxInputs];

            // The Player_ methods read pad 0 until a setter changes this index.
            controllingPlayerIndex = (int)PlayerIndex.One;

            // Also starts at One, but since the co-op flag starts false this value is not reported
            // until HACK_SetPlayerTwoIndex runs.
            player2_Index = (int)PlayerIndex.One;

            HACK_IS_PLAYER2 = false;
        }
        #endregion

        #region HACK PLAYER 2

        /// <summary>
        /// Turns on co-op and also makes pad Two (index 1) the controlling pad for this instance.
        /// </summary>
        public void HACK_SetAsPlayer2()
        {
            HACK_SetPlayerTwoIndex((int)PlayerIndex.Two);
        }


        /// <summary>
        /// Clamps the index into 0..3 (7 becomes 3, -2 becomes 0). It then stores the index both as
        /// the player-two index and as controllingPlayerIndex, so every Player_ query on this
        /// instance reads that pad from then on.
        /// </summary>
        public void HACK_SetPlayerTwoIndex(int player_index_0_3)
        {
            if (player_index_0_3 < 0)
            {
                player_index_0_3 = 0;
            }

            if (player_index_0_3 > 3)
            {
                player_index_0_3 = 3;
            }

            player2_Index = player_index_0_3;

            controllingPlayerIndex = player_index_0_3;

            HACK_IS_PLAYER2 = true; // coop
        }


        /// <summary>
        /// Writes get_index and returns true only when co-op is on; otherwise the caller's variable
        /// is left as it was and the result is false.
        /// </summary>
        public bool HACK_IsPlayer2GetIndex(ref int get_index)
        {
            if (HACK_IS_PLAYER2)
            {
                get_index = player2_Index;
                return true;
            }
            return false;
        }

        #endregion

        #region Reading Input
        /// <summary>
        /// reads the latest state of the gamepads.
        /// </summary>
        public void Update()
        {
            // Each pass saves the old state before reading the new one. If the two steps were
            // swapped, last would equal current and no new press could ever be detected.
            for (int i = 0; i < MaxInputs; i++)
            {
                //
                // Read Gamepad states
                //

                LastGamePadStates[i] = CurrentGamePadStates[i];

                // The circular dead-zone read that all button, trigger and left-stick queries use.
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i, GamePadDeadZone.Circular);


                // A second poll with no dead zone; only its thumbsticks are kept.
                CurrentGamePad_LeftStickXY_RightStickZW[i] = GamePad.GetState((PlayerIndex)i, GamePadDeadZone.None).ThumbSticks;



                // Keep track of whether a gamepad has ever been
                // connected, so we can detect if it is unplugged.
                if (CurrentGamePadStates[i].IsConnected)
                {
                    // Keeps the flag set even after the pad is unplugged.
                    GamePadWasConnected[i] = true;
                }
            }
        }

        /// <summary>
        /// True only on the single frame when a pad goes from connected to disconnected. An index
        /// outside the arrays falls back to pad 0 instead of throwing.
        /// </summary>
        public bool WasDisconnectedLastFrame(int i)
        {
            if (i < 0 || i >= CurrentGamePadStates.Length)
            {
                i = (int)PlayerIndex.One;
            }

            return !CurrentGamePadStates[i].IsConnected && LastGamePadStates[i].IsConnected;
        }


        #endregion

        #region Required Methods by GameStateManagement


        /// <summary>
        /// Edge check for one given player; the reported index is discarded.
        /// </summary>
        public bool IsASingleButtonPressed(Buttons button, PlayerIndex controlling_player)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(button, controlling_player, out playerIndex);
        }

        /// <summary>
        /// With a value, only that pad is tested. With null, pads One to Four are tried in order
        /// and the search stops at the first match, leaving playerIndex as that pad. If none match,
        /// playerIndex ends as Four, because each recursive call assigns it.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;
                // The array elements are passed by ref, so the GamePadState structs are read in
                // place.
                return IsButtonPressed(ref CurrentGamePadStates[i],ref LastGamePadStates[i], button);

            }
            else
            {
                // Accept input from any player.
                return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
            }
        }


        /// <summary>
        /// Edge test. Left-stick directions are treated as virtual buttons by checking when an axis
        /// crosses a threshold: 0.45 for left and right, 0.30 for up and down. For example, X at
        /// 0.40 last frame and 0.50 now counts as LeftThumbstickRight; 0.50 then 0.60 does not.
        /// </summary>
        private bool IsButtonPressed(ref GamePadState current_state, ref GamePadState last_state, Buttons button)
        {
            switch (button)
            {
                case Buttons.LeftThumbstickLeft:
                    return IsThumbStickAxisPushed_XX(current_state.ThumbSticks.Left.X,last_state.ThumbSticks.Left.X,false);

                case Buttons.LeftThumbstickRight:
                    return IsThumbStickAxisPushed_XX(current_state.ThumbSticks.Left.X, last_state.ThumbSticks.Left.X,true);

                case Buttons.LeftThumbstickUp:
                    return IsThumbStickAxisPushed(current_state.ThumbSticks.Left.Y, last_state.ThumbSticks.Left.Y, true);

                case Buttons.LeftThumbstickDown:
                    return IsThumbStickAxisPushed(current_state.ThumbSticks.Left.Y, last_state.ThumbSticks.Left.Y, false);

                default:
                    // Any other button is new only if it is down now and was up in the previous
                    // state.
                    return (current_state.IsButtonDown(button) && last_state.IsButtonUp(button));

            }
        }


        /// <summary>
        /// Level test, not edge. Passing 0 as the last value means the crossing check passes
        /// whenever the current axis is past the threshold, so a Y of -0.35 gives
        /// LeftThumbstickDown true on every frame it is held.
        /// </summary>
        private bool IsButtonDown(ref GamePadState current_state, Buttons button)
        {
            switch (button)
            {
                case Buttons.LeftThumbstickLeft:
                    return IsThumbStickAxisPushed_XX(current_state.ThumbSticks.Left.X, 0, false);

                case Buttons.LeftThumbstickRight:
                    return IsThumbStickAxisPushed_XX(current_state.ThumbSticks.Left.X, 0, true);

                case Buttons.LeftThumbstickUp:
                    return IsThumbStickAxisPushed(current_state.ThumbSticks.Left.Y, 0, true);

                case Buttons.LeftThumbstickDown:
                    return IsThumbStickAxisPushed(current_state.ThumbSticks.Left.Y, 0, false);

                default:
                    return (current_state.IsButtonDown(button) );

            }
        }

        /// <summary>
        /// True only on the frame the axis moves from inside to at or past ±0.30. A value resting
        /// exactly on the threshold for two frames gives false.
        /// </summary>
        private bool IsThumbStickAxisPushed(float current, float last, bool positive)
        {
            const float TriggerActivationThreshold = 0.30f;

            if (positive)
            {
                return (current >= TriggerActivationThreshold && last < TriggerActivationThreshold);
            }
            else
            {
                const float NegThreshold = -TriggerActivationThreshold;

                return ( current <= NegThreshold && last > NegThreshold);
            }
        }

        /// <summary>
        /// Same crossing rule with a wider 0.45 threshold; IsButtonPressed and IsButtonDown use it
        /// for horizontal stick movement.
        /// </summary>
        private bool IsThumbStickAxisPushed_XX(float current, float last, bool positive)
        {
            const float TriggerActivationThreshold = 0.45f;

            if (positive)
            {
                return (current >= TriggerActivationThreshold && last < TriggerActivationThreshold);
            }
            else
            {
                const float NegThreshold = -TriggerActivationThreshold;

                return ( current <= NegThreshold && last > NegThreshold);
            }
        }


       
        /// <summary>
        /// Despite the name, this is a held check: it returns true on every frame the button or
        /// stick direction stays down. Nullable routing and the out index work as in
        /// IsNewButtonPress.
        /// </summary>
        public bool IsNewButtonDown(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;
                return IsButtonDown(ref CurrentGamePadStates[i], button);

            }
            else
            {
                // Accept input from any player.
                return (IsNewButtonDown(button, PlayerIndex.One, out playerIndex) ||
                        IsNewButtonDown(button, PlayerIndex.Two, out playerIndex) ||
                        IsNewButtonDown(button, PlayerIndex.Three, out playerIndex) ||
                        IsNewButtonDown(button, PlayerIndex.Four, out playerIndex));
            }
        }
        #endregion

        #region Game Related Methods
        
        /// <summary>
        /// From the BookClub Example
        /// </summary>
        /// <param name="controllingPlayer"></param>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // If A matches on no pad, playerIndex comes from the Start search instead.
            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex)
                || IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// From the BookClub Example
        /// </summary>
        /// <param name="controllingPlayer"></param>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // B is checked before Back; the out index comes from whichever search ran last.
            return IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex)
                || IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// From the BookClub Example
        /// </summary>
        /// <param name="controllingPlayer"></param>
        /// <returns></returns>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // A D-pad press, or the left stick crossing 0.30 upward.
            return IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex)
                || IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// From the BookClub Example
        /// </summary>
        /// <param name="controllingPlayer"></param>
        /// <returns></returns>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // A D-pad press, or the left stick crossing 0.30 downward.
            return IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex)
                || IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        public bool IsMenuLeft(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // The stick path uses the 0.45 horizontal threshold.
            return IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex)
                || IsNewButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex);
        }

        public bool IsMenuRight(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Mirror of IsMenuLeft, for the positive X direction.
            return IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex)
                || IsNewButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex);
        }

        public bool IsMenuLeftHeld(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // True on every frame left is held, which suits repeating adjustments.
            return IsNewButtonDown(Buttons.DPadLeft, controllingPlayer, out playerIndex)
                || IsNewButtonDown(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex);
        }

        public bool IsMenuRightHeld(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Held version for the right direction, with the same 0.45 stick threshold.
            return IsNewButtonDown(Buttons.DPadRight, controllingPlayer, out playerIndex)
                || IsNewButtonDown(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex);
        }

        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // Start only; A does not pause.
            return IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool HasAnyonePushedStartOrA()
        {
            PlayerIndex playerIndex;

            // Checks A on all pads first and looks for Start only if no pad pressed A.
            if (!IsNewButtonPress(Buttons.A, null, out playerIndex))
            {
                return IsNewButtonPress(Buttons.Start, null, out playerIndex);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same search as the overload above, but reports which pad matched.
        /// </summary>
        public bool HasAnyonePushedStartOrA(out PlayerIndex playerIndex)
        {
            if (!IsNewButtonPress(Buttons.A, null, out playerIndex))
            {
                return IsNewButtonPress(Buttons.Start, null, out playerIndex);
            }
            else
            {
                return true;
            }
        }

        public bool HasAnyonePushedStart(out PlayerIndex playerIndex)
        {
            // Any pad's new Start press; the out index is the first matching pad.
            return IsNewButtonPress(Buttons.Start, null, out playerIndex);
        }

        public bool HasAnyonePushedBackOrB()
        {
            PlayerIndex playerIndex;

            // B on any pad first, then Back.
            if (!IsNewButtonPress(Buttons.B, null, out playerIndex))
            {
                return IsNewButtonPress(Buttons.Back, null, out playerIndex);
            }
            else
            {
                return true;
            }
        }
        
        
        public bool HasAnyonePushed_Y()
        {
            PlayerIndex playerIndex;

            // New Y press on any of the four pads.
            return IsNewButtonPress(Buttons.Y, null, out playerIndex);
        }

        public bool HasAnyonePushed_X()
        {
            PlayerIndex playerIndex;

            // New X press on any of the four pads.
            return IsNewButtonPress(Buttons.X, null, out playerIndex);
        }
        #endregion


        #region Added some time after the Game State Management System

        /// <summary>
        /// Sometimes the game does not want to consider the result of all players
        /// only specific ones
        /// 
        /// Uses the playerindex chosen
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>

        internal bool Player_IsButtonDown(Buttons button)
        {
            // Triggers are analogue, so they go to the threshold check instead of the button flag.
            if (button == Buttons.RightTrigger|| button == Buttons.LeftTrigger)
            {
                return Player_IsTriggerDown(button);
            }
            
            // controllingPlayerIndex is used directly as the array index.
            return (CurrentGamePadStates[controllingPlayerIndex].IsButtonDown(button));
        }

        /// <summary>
        /// Reads the controlling pad's trigger and compares it strictly against 0.1. Any button
        /// other than the two triggers leaves the value at 0 and gives false.
        /// </summary>
        private bool Player_IsTriggerDown(Buttons button)
        {
            float thumbsChange = 0;

            if (button == Buttons.RightTrigger)
            {
               GamePadTriggers forxyzZ =  CurrentGamePadStates[controllingPlayerIndex].Triggers;
                thumbsChange = forxyzZ.Right;
            }
            else if (button == Buttons.LeftTrigger)
            {
                thumbsChange = CurrentGamePadStates[controllingPlayerIndex].Triggers.Left;
            }

            return thumbsChange > TriggerActivationThreshold;
        }



        /// <summary>
        /// Same test on the previous frame's state; Player_IsTriggerPressed pairs the two.
        /// </summary>
        private bool Player_WasTriggerDownLastFrame(Buttons button)
        {
            float thumbsChange= 0;

            if (button == Buttons.RightTrigger)
            {
                thumbsChange = LastGamePadStates[controllingPlayerIndex].Triggers.Right;
            }
            else if (button == Buttons.LeftTrigger)
            {
                thumbsChange = LastGamePadStates[controllingPlayerIndex].Triggers.Left;
            }

            return thumbsChange >TriggerActivationThreshold;
        }

        /// <summary>
        /// Sometimes the game does not want to consider the result of all players
        /// only specific ones
        /// 
        /// Uses the playerindex chosen
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>

        internal bool Player_IsButtonPressed(Buttons button)
        {
            // Edge test on the controlling pad only, with triggers routed to their threshold edge.
            if (button == Buttons.RightTrigger || button == Buttons.LeftTrigger)
            {
                return Player_IsTriggerPressed(button);
            }

            return (CurrentGamePadStates[controllingPlayerIndex].IsButtonDown(button)
                && !LastGamePadStates[controllingPlayerIndex].IsButtonDown(button));
        }

        /// <summary>
        /// Less Seniitive, designers need this less sensitive dpad thing
        /// </summary>
        internal bool Player_IsButtonPressed_LessSensitiveAnalogue(Buttons dpad_button)
        {
           // Reuses IsButtonPressed, so D-pad buttons use plain edges while stick directions need
           // the 0.30 or 0.45 crossing.
           return IsButtonPressed(ref CurrentGamePadStates[controllingPlayerIndex]
                 ,ref LastGamePadStates[controllingPlayerIndex], dpad_button);

        }

        /// <summary>
        /// Sometimes the game does not want to consider the result of all players
        /// only specific ones
        /// 
        /// Uses the playerindex chosen
        /// </summary>
        public bool Player_IsTriggerPressed(Buttons button)
        {
            // A trigger going from 0.05 to 0.2 is a press; going from 0.2 to 0.5 is not, because
            // it was already above 0.1.
            return (Player_IsTriggerDown(button)
                && !Player_WasTriggerDownLastFrame(button));
        }


        /// <summary>
        /// Get thr Raw Analogue info from the player if need to process this
        /// first use: for the camera controller to make the camera work
        /// </summary>
        /// <returns></returns>
        public Vector2 Player_GetLeftAnalogueRaw()
        {
            // Taken from the circular dead-zone read; no further shaping is done here.
            return CurrentGamePadStates[controllingPlayerIndex].ThumbSticks.Left;
        }

        public Vector2 Player_GetRightAnalogueRaw()
        {
            // Taken from the read with no dead zone and passed to CalculateDeadzone with 0.17.
            return LanmeLin.GeneralMathsHelpers.CalculateDeadzone(

                CurrentGamePad_LeftStickXY_RightStickZW[controllingPlayerIndex].Right,
                 0.17f);
        }


        internal Vector2 Player_GetLeftAnalogue_ProcessedForEditor()
        {
           
            // Left stick passed through ProcessJoypad_Curve1.
            return ZombieDeathQuota.UserInputHelpers.ProcessJoypad_Curve1(Player_GetLeftAnalogueRaw());
        }

        internal Vector2 Player_GetRightAnalogue_ProcessedForEditor()
        {

            // Right stick, after its 0.17 dead zone, passed through the same curve.
            return ZombieDeathQuota.UserInputHelpers.ProcessJoypad_Curve1(Player_GetRightAnalogueRaw());
        }


        public void Hack_SetControllingPlayerIndex(int player_i)
        {
            // Unlike HACK_SetPlayerTwoIndex, this does not clamp the value or set the co-op flag.
            controllingPlayerIndex = player_i;
        }
        #endregion
    }

}
