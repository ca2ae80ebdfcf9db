using LanmeLin;
using Microsoft.Xna.Framework;


namespace ZombieDeathQuota
{
    /// <summary>
    /// For animate blood hazards at the end of a level. In the future some of this could be moved to another class in order
    /// to allow other features like the animated blood possible when a zombie dies in potassium.
    /// </summary>
    public class BloodSplatterEffect
    {
        CounterStopAtEnd counter;

        Vector2 startPos;
        Vector2 direction;
        float angleOfCircleStreakArm;
        float radiusCircleStreak;

        public BloodSplatterEffect()
        {
            counter = new CounterStopAtEnd(10); // these are just placeholder ints. Increase to be valid.
            Clear();
        }

        public void Clear()
        {
            counter.Reset();
            startPos = Vector2.Zero;
            direction = Vector2.Zero;
            angleOfCircleStreakArm = 0.0f;
            radiusCircleStreak = 0.0f;
        }

        internal void Initialise(int duration, Vector2 start_pos)
        {
            counter = new CounterStopAtEnd(duration);
            counter.Start();
            this.startPos = start_pos;
            this.direction = GenerateRandom.Vec2Direction();
        }

        public void Update(BloodHazeRenderer hazeRenderer)
        {
            if (counter.IsCounting == false)
            {
                return;
            }

            hazeRenderer.AddBloodSplats_SplatRandom(this.startPos);
            startPos += direction * 0.05f;

            counter.Update();
        }

        public bool IsActive()
        {
            return counter.IsCounting;
        }

    }
}
