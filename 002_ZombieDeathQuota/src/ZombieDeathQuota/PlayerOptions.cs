/*
 * Stores per-pad preferences (an up-is-up flag, joypad sensitivity and rumble) in a static array
 * with one entry per MaxInputs, filled with defaults by the static constructor. Setters take a
 * screen's nullable controlling player and do nothing when it is null. Getters take an int index.
 * Any index outside 0..3 resolves to the first pad's options.
 */
using GameStateManagement;
using Microsoft.Xna.Framework;

namespace ZombieDeathQuota
{
    /// <summary>
    /// Defaults are up-is-up, medium sensitivity and rumble off.
    /// </summary>
    public class PlayerOptions
    {
        public bool UpIsUp;
        public JoypadSensitivity Sensitivity;
        public bool RumbleOn;

        public PlayerOptions()
        {
            UpIsUp = true;
            Sensitivity = JoypadSensitivity.Medium;
            RumbleOn = false;
        }
    }
    
    
    public static class PlayerOptionsByIndex
    {
        /// <summary>
        /// Shared, process-wide state; every caller reads and writes the same four entries.
        /// </summary>
        private static PlayerOptions[] options;

        static PlayerOptionsByIndex()
        {
            options = new PlayerOptions[InputState.MaxInputs];

            for (int i = 0; i < options.Length; i++)
            {
                options[i] = new PlayerOptions();
            }

        }

        /// <summary>
        /// An out-of-range index such as 5 or -1 silently returns pad 0's options.
        /// </summary>
        private static PlayerOptions GetPlayerOptions(int i)
        {
            if (i < 0 || i >= options.Length)
            {
                i = 0;
            }
            return options[i];
        }

        private static PlayerOptions GetPlayerOptions(PlayerIndex player_index)
        {
            return GetPlayerOptions((int)player_index);
        }

        #region Write into it

        public static void SetRumbleState(
                                PlayerIndex? screens_controlling_player, bool rumble_on)
        {
            // With no controlling player there is no pad to store the setting against, so the call
            // is ignored.
            if (!screens_controlling_player.HasValue)
            {
                return;
            }


            GetPlayerOptions(screens_controlling_player.Value).RumbleOn = rumble_on;
        }

        public static void SetSensitivity(
            PlayerIndex? screens_controlling_player, JoypadSensitivity sensitivity)
        {
            if (!screens_controlling_player.HasValue)
            {
                return;
            }


            GetPlayerOptions(screens_controlling_player.Value).Sensitivity = sensitivity;
        }

        public static void SetUpisUp(
             PlayerIndex? screens_controlling_player, bool up_is_up)
        {
            if (!screens_controlling_player.HasValue)
            {
                return;
            }


            GetPlayerOptions(screens_controlling_player.Value).UpIsUp = up_is_up;
        }
        #endregion

        #region Read from it
        /// <summary>
        /// Getters take a plain int, so values from an int such as
        /// InputState.controllingPlayerIndex can be passed directly.
        /// </summary>
        public static bool GetUpIsUp(int iji)
        {
            return GetPlayerOptions(iji).UpIsUp;
        }

        public static JoypadSensitivity GetSensitivity(int iji)
        {
            return GetPlayerOptions(iji).Sensitivity;
        }

        public static bool GetRumbleState(int iji)
        {
            return GetPlayerOptions(iji).RumbleOn;
        }
        #endregion
    }
}
