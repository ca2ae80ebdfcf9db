using Microsoft.Xna.Framework;

namespace ZombieDeathQuota
{
    /// <summary>
    /// This class defines a target point for the AI together with a tolerance for reaching it.
    /// </summary>
    class AITargetPoint
    {
        /// <summary>
        /// Target position for reaching
        /// </summary>
        private Vector3 target;


        /// <summary>
        /// Tolerance for reaching the target so we know when we have touched down onto it with a circular range
        /// </summary>
        private float tolerance;


        public AITargetPoint()
        {
        }
    }
}
