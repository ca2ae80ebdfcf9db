using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanmeLin
{
    public static class DebugInput
    {
        public static GamePadState joypadState, oldJoypadState;
        private static KeyboardState keyboardState, oldKeyboardState;
        public static bool takeScreenshotThisFrame_HUD, takeScreenshotThisFrame_NoHUD;

        static DebugInput()
        {
            joypadState = new GamePadState();
            oldJoypadState = new GamePadState();
            keyboardState = new KeyboardState();
            oldKeyboardState = new KeyboardState();

            takeScreenshotThisFrame_HUD = false;
            takeScreenshotThisFrame_NoHUD = false;
        }//end ctor

        /// <summary>
        /// Call every update.  Stores the current input state,
        /// and also the immediately preceding input state, so
        /// queries can be made about the *recent* state of the inputs.
        /// 
        /// E.g. there are methods to test whether a joypad
        /// button has been *pressed* (i.e. it *was* up last frame
        /// and is *now* down.
        /// </summary>
        public static void UpdateInputState()
        {
            oldJoypadState = joypadState;
            oldKeyboardState = keyboardState;

            joypadState = GamePad.GetState(PlayerIndex.One);
            keyboardState = Keyboard.GetState();
        }//end update method

        #region Access pad state via higher-level methods
        public static float RightStickXAxis()
        {
            // get the state of the gamepad
            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);

            return gamePadState.ThumbSticks.Right.X;
        }//end right stick method

        /// <summary>
        /// Access XNA's Joystick code to retrieve analog values
        /// from the right analog stick.
        /// </summary>
        public static Vector2 RightAnalogStick(PlayerIndex playerIndex)
        {
            // get the state of the gamepad
            GamePadState gamePadState = GamePad.GetState(
                playerIndex, GamePadDeadZone.IndependentAxes);

            // return the thumbstick state
            return gamePadState.ThumbSticks.Right;
        }//end etc method

        /// <summary>
        /// Access XNA's Joystick code to retrieve analog 
        /// directional values from the left analog stick.
        /// </summary>
        public static Vector2 LeftAnalogStick(PlayerIndex playerIndex)
        {
            // get the state of the gamepad
            GamePadState gamePadState = GamePad.GetState(
                playerIndex, GamePadDeadZone.IndependentAxes);

            // return the thumbstick state
            return gamePadState.ThumbSticks.Left;
        }//end etc method

        /// <summary>
        /// Access XNA's Joystick code to retrieve analog 0 to 1 
        /// values for the right trigger.
        /// </summary>
        public static float RightTrigger()
        {
            return(RightTrigger(DebugInputRange.Triggers_ZeroToOne));
         }//end method

        public static float RightTrigger(DebugInputRange range)
        {
            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);

            if (range == DebugInputRange.Triggers_OneToZero)
                return (1 - (gamePadState.Triggers.Right));

            return gamePadState.Triggers.Right;
        }//end method

        public static float RightTrigger(float fullyUpPos, float fullyDownPos)
        {
            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);

            float val = MathHelper.Lerp(
                fullyUpPos, fullyDownPos, gamePadState.Triggers.Right);

            return val;
        }//end method

        /// <summary>
        /// Uses this class' internal state machine to determine
        /// whether the right trigger has been *pressed* (i.e.
        /// it was up last time this method was queried and is down
        /// this time this method's queried.
        /// </summary>
        public static bool RightTriggerPressed()
        {
            if (joypadState.Triggers.Right >= 0.8f
                && oldJoypadState.Triggers.Right < 0.8f)
            {
                return true;
            }//end if

            return false;
        }//end right trigger pressed method

        /// <summary>
        /// Uses this class' internal state machine to determine
        /// whether the left trigger has been *pressed* (i.e.
        /// it was up last time this method was queried and is down
        /// this time this method's queried.
        /// </summary>
        public static bool LeftTriggerPressed()
        {
            if (joypadState.Triggers.Left >= 0.8f
                && oldJoypadState.Triggers.Left < 0.8f)
            {
                return true;
            }//end if

            return false;
        }//end left trigger pressed method

        /// <summary>
        /// Access XNA's Joystick code to retrieve analog 0 to 1 
        /// values for the left trigger
        /// </summary>
        public static float LeftTrigger()
        {
            return(LeftTrigger(DebugInputRange.Triggers_ZeroToOne));
        }//end method

        public static float LeftTrigger(DebugInputRange range)
        {
            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);

            if (range == DebugInputRange.Triggers_OneToZero)
                return (1 - (gamePadState.Triggers.Left));

            return gamePadState.Triggers.Left;
        }//end method

        public static float LeftTrigger(float fullyUpPos, float fullyDownPos)
        {
            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);

            float val = MathHelper.Lerp(
                fullyUpPos, fullyDownPos, gamePadState.Triggers.Left);

            return val;
        }//end method

        public static bool ButtonPressed(Buttons button)
        {
            if (joypadState.IsButtonDown(button)
                && oldJoypadState.IsButtonUp(button))
            {
                return true;
            }//end if

            return false;
        }//end method

        public static bool ButtonDown(Buttons button)
        {
            return (joypadState.IsButtonDown(button));
        }//end method

        /// <summary>
        /// Returns true if the specified key is *down* this frame,
        /// and was not down last frame (i.e. it *has* been pressed).
        /// </summary>
        public static bool KeyPressed(Keys key)
        {
            if (keyboardState.IsKeyDown(key) && oldKeyboardState.IsKeyUp(key))
                return true;

            return false;
        }//end method

        public static void PollScreenshotKey_SandD()
        {
            takeScreenshotThisFrame_HUD = (keyboardState.IsKeyDown(Keys.S)
                                            && oldKeyboardState.IsKeyUp(Keys.S));
            
            takeScreenshotThisFrame_NoHUD = (keyboardState.IsKeyDown(Keys.D)
                                            && oldKeyboardState.IsKeyUp(Keys.D));
        }//end method

        public static bool TakeScreenshotThisFrame()
        {
            return ((takeScreenshotThisFrame_HUD) || (takeScreenshotThisFrame_NoHUD));
        }//end method

        /// <summary>
        /// Returns true if the specified key is *down* this frame.  Includes the
        /// possibility of auto-repeat, and doesn't care about what was/is happening to
        /// the key in previous/future frames.
        /// </summary>
        public static bool KeyDown(Keys key)
        {
            return (keyboardState.IsKeyDown(key));
        }//end method

        /// <summary>
        /// Just returns the keyboardState's public GetPressedKeys() array.
        /// </summary>
        public static Keys[] Gets_KeyboardStatePressedKeys()
        {
            return(keyboardState.GetPressedKeys());
        }//end method

        /// <summary>
        /// Returns true if the *single* specified DPad direction is down, but
        /// you can only test for one at a time otherwise it always returns false.
        /// </summary>
        public static bool DPadDown(DebugDPadDirection dpad)
        {
            switch (dpad)
            {
                case DebugDPadDirection.Left:
                    {
                        return (joypadState.DPad.Left == ButtonState.Pressed);
                    }

                case DebugDPadDirection.Right:
                    {
                        return (joypadState.DPad.Right == ButtonState.Pressed);
                    }

                case DebugDPadDirection.Up:
                    {
                        return (joypadState.DPad.Up == ButtonState.Pressed);
                    }

                case DebugDPadDirection.Down:
                    {
                        return (joypadState.DPad.Down == ButtonState.Pressed);
                    }

                case DebugDPadDirection.Neutral:
                    {
                        return false;
                    }

                default:
                    return false;
            }//end switch
        }//end method

        /// <summary>
        /// Returns true if the specified DPad direction is down this frame, and wasn't
        /// 'down' last frame.  Only tests for *one* direction at a time, 
        /// otherwise it always returns false.
        /// </summary>
        public static bool DPadPressed(DebugDPadDirection dpad)
        {
            switch (dpad)
            {
                case DebugDPadDirection.Left:
                    {
                        return (joypadState.DPad.Left == ButtonState.Pressed
                            && oldJoypadState.DPad.Left == ButtonState.Released);
                    }

                case DebugDPadDirection.Right:
                    {
                        return (joypadState.DPad.Right == ButtonState.Pressed
                            && oldJoypadState.DPad.Right == ButtonState.Released);
                    }

                case DebugDPadDirection.Up:
                    {
                        return (joypadState.DPad.Up == ButtonState.Pressed
                            && oldJoypadState.DPad.Up == ButtonState.Released);
                    }

                case DebugDPadDirection.Down:
                    {
                        return (joypadState.DPad.Down == ButtonState.Pressed
                            && oldJoypadState.DPad.Down == ButtonState.Released);
                    }

                case DebugDPadDirection.Neutral:
                    {
                        return false;
                    }

                default:
                    return false;
            }//end switch
        }//end method

        /// <summary>
        /// Helps to create a consistent way to exit to the main menu
        /// during debugging.  Returns true if Esc *or*
        /// Back *and* Start are pressed (i.e. you can use *either*
        /// keyboard or joypad to quick-exit to main menu).
        /// </summary>
        public static bool QuickExitButtonsPressed()
        {
            return (keyboardState.IsKeyDown(Keys.Escape)
                || (ButtonDown(Buttons.Back)
                && ButtonDown(Buttons.Start)));
        }//end method

        #endregion
    }
}
