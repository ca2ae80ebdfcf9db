/*
 * Moves a player smoothly from where they stood onto a chosen helicopter hang point. StartBlending
 * records the start position and starts a 15-step counter, Update advances it, and
 * CalculateHangingPosition lerps toward the hang point by the counter's Position. Reset creates
 * the counter, so it must run before the other methods.
 */
using LanmeLin;
using Microsoft.Xna.Framework;

namespace ZombieDeathQuota
{
    public class EvacHeliHangingPointBlender
    {
        public SplitscreenPlayer characterName;
        public int iHangPoint;
        public CounterStopAtEnd blendCounter;
        public Vector3 initialPos;

        public EvacHeliHangingPointBlender(SplitscreenPlayer name)
        {
            characterName = name;
        }

        public void Reset()
        {
            iHangPoint = 0;
            blendCounter = new CounterStopAtEnd( 15);
            initialPos = new Vector3();
        }

        public void Update()
        {
            blendCounter.Update();
        }

        public void StartBlending(Vector3 pos, int i_hang_point_selected)
        {
            iHangPoint = i_hang_point_selected;
            initialPos = pos;
            blendCounter.Start();
        }

        public Vector3 CalculateHangingPosition(Vector3 heli_hang_point)
        {
            // The hang point is passed on every call, so a moving point is followed while the
            // blend runs.
            return Vector3.Lerp(initialPos, heli_hang_point, blendCounter.Position);
        }
    }
}
