#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace LanmeLin.CollisionPrimitives
{
    public struct CircleInfiniteY
    {
        public Vector3 Position;
        public float Radius;

        public CircleInfiniteY(Vector3 position, float radius)
            : this()
        {
            Position = position;
            Radius = radius;
        }

        public CircleInfiniteY(float xx, float zz, float radius)
            : this()
        {
            Position = new Vector3(xx, 0, zz);
            Radius = radius;
        }

        public CircleInfiniteY(float radius)
            : this()
        {
            Radius = radius;
        }

        /// <summary>
        /// Checks if a point is inside the circle; does not calculate the Y position
        /// </summary>
        public bool Intersects(Vector3 point)
        {
            Vector3 thisPosition = new Vector3(Position.X, 0, Position.Z);
            Vector3 point2 = new Vector3(point.X, 0, point.Z);
            float dist;

            Vector3.DistanceSquared(ref thisPosition, ref point2, out dist);
            return (dist <= Radius * Radius);
        }

        /// <summary>
        /// Checks if a point is inside the circle; does not calculate the Y position
        /// </summary>
        public bool Intersects(ref Vector3 point)
        {
            Vector3 thisPosition = new Vector3(Position.X, 0, Position.Z);
            Vector3 point2 = new Vector3(point.X, 0, point.Z);
            float dist;

            Vector3.DistanceSquared(ref thisPosition, ref point2, out dist);
            return (dist <= Radius * Radius);
        }

        /// <summary>
        /// Checks if a point is inside the circle, and gives you the distance to that point!; 
        /// does not calculate the Y position
        /// </summary>
        public bool Intersects(ref Vector3 point, out float squaredDistance)
        {
            Vector3 thisPosition = new Vector3(Position.X, 0, Position.Z);
            Vector3 point2 = new Vector3(point.X, 0, point.Z);

            Vector3.DistanceSquared(ref thisPosition, ref point2, out squaredDistance);
            return (squaredDistance <= Radius * Radius);
        }

        /// <summary>
        /// Transforms the position of this Circle
        /// </summary>
        public CircleInfiniteY TransformPosition(Matrix mat)
        {
            CircleInfiniteY result = new CircleInfiniteY();
            Vector3.Transform(ref Position, ref mat, out result.Position);
            result.Radius = Radius;
            return result;
        }

        public CircleInfiniteY TransformPosition(ref Matrix mat)
        {
            CircleInfiniteY result = new CircleInfiniteY();
            Vector3.Transform(ref Position, ref mat, out result.Position);
            result.Radius = Radius;
            return result;
        }

        public void Initialise(float position_xx, float position_zz, float radius)
        {
            Position = new Vector3(position_xx, 0f, position_zz);
            Radius = radius;
        }
    }
}
