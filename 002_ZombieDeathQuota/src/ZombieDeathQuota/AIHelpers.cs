using System;
using System.Linq;

using Microsoft.Xna.Framework;
using LanmeLin;

namespace ZombieDeathQuota
{
    /// <summary>
    /// This class has static helper methods for the zombie AI
    /// </summary>
    public static class AIHelpers
    {
        /// <summary>
        /// These directions should be used for working out the direction to go towards if a zombie has reached a certain Z-depth and
        /// cannot go any further (we don't use BoundingSpheres for targetting zombies; this restriction comes into play when
        /// you hit a specific Z when you go in a direction).
        /// </summary>

        public enum FTRelativeDirection
        {
            RightAndInfront, RightAndBehind, LeftAndInfront, LeftAndBehind, Infront, Behind, Right, Left
        };

        /// <summary>
        /// The up direction angle (radians) - viewed from topside view, 0 degrees angle is facing down, Pi is assumed to be
        /// the 'Up' position (towards the north). This corresponds to the Z-axis as the X-Y axis is used in the external game environment.
        /// Remember to update the angles rather than the Z and X coordinates for both the look_at and the position camera matrix.
        /// </summary>
        public const float Direction_Up = MathHelper.Pi;
        /// <summary>
        /// The down direction angle (radians) - viewed from topside view, 0 degrees angle is facing down, Pi is assumed to be
        /// the 'Up' position (towards the north). This corresponds to the Z-axis as the X-Y axis is used in the external game environment.
        /// Remember to update the angles rather than the Z and X coordinates for both the look_at and the position camera matrix.
        /// </summary>
        public const float Direction_Down = 0.0f;
        /// <summary>
        /// The left direction angle (radians) - viewed from topside view, 0 degrees angle is facing down, Pi is assumed to be
        /// the 'Up' position (towards the north). This corresponds to the Z-axis as the X-Y axis is used in the external game environment.
        /// Remember to update the angles rather than the Z and X coordinates for both the look_at and the position camera matrix.
        /// </summary>
        public const float Direction_Left = MathHelper.PiOver2 + MathHelper.Pi;
        /// <summary>
        /// The right direction angle (radians) - viewed from topside view, 0 degrees angle is facing down, Pi is assumed to be
        /// the 'Up' position (towards the north). This corresponds to the Z-axis as the X-Y axis is used in the external game environment.
        /// Remember to update the angles rather than the Z and X coordinates for both the look_at and the position camera matrix.
        /// </summary>
        public const float Direction_Right = MathHelper.PiOver2;


        /// <summary>
        /// This is the z-depth of the background world (the world is separated into a 3 x 4 grid at z planes as follows:-
        ///  Z depths within which the world can take place is between 0.0f and (BackgroundStagesManager_PlayAreaWidth-1):-
        /// z = 0 .. 1
        /// z = 1 .. 2
        /// z = 2 .. 3
        /// z = 3 .. 4
        /// </summary>
        public const float BackgroundStagesManager_PlayAreaWidth = 4.0f;

        /// <summary>
        /// Is a point within a certain distance between another point?
        /// </summary>
        /// <param name="point1">Vector3 point 1</param>
        /// <param name="point2">Vector3 point 2</param>
        /// <param name="range">The maximum range inbetween the points for true</param>
        /// <returns>If they are within range a value of true otherwise a value of false</returns>
        public static bool IsPointWithinRange( Vector3 point1, Vector3 point2, float range )
        {
            float length_seen;
            Vector3.DistanceSquared( ref point1, ref point2, out length_seen );

            return length_seen <= ( range * range );
        }


        /// <summary>
        /// Is a point within a certain distance between another point?
        /// </summary>
        /// <param name="point1">Vector3 point 1</param>
        /// <param name="point2">Vector3 point 2</param>
        /// <param name="range">The maximum range inbetween the points for true</param>
        /// <returns>If they are within range a value of true otherwise a value of false</returns>
        public static bool IsPointWithinRange( ref Vector3 point1, ref Vector3 point2, float range )
        {
            float length_seen;
            Vector3.DistanceSquared( ref point1, ref point2, out length_seen );

            return length_seen <= ( range * range );
        }


        /// <summary>
        /// Returns the amount of turn to move a given the availability to turn.
        /// Use this for speed control of zombies that change direction
        /// </summary>
        /// <returns></returns>
        public static float CalculateTurnAmount()
        {
            return (0.0f);
        }


        /// <summary>
        /// calculates the angle of a pointed position to another
        /// </summary>
        /// <param name="fromAngle"></param>
        /// <param name="toAngle"></param>
        /// <returns>float - difference in angles, clamped between -Pi and Pi.</returns>
        public static float CalculateAngleToPlusOrMinusPi( float fromAngle, float toAngle )
        {
            float px = GeneralMathsHelpers.WrapAngle( toAngle - fromAngle );

            if ( px > Direction_Up )
            {
                px -= MathHelper.TwoPi;
            }

            return (px);
        }


        /// <summary>
        /// Calculates the angle to point from one point to another (given as vectors, the difference is the angle between them
        /// 
        /// NOTE:
        /// If your points are identical (infront of each other) then the angle will be 0 i.e. forwards (not exactly the case with Xna Direction
        /// vectors, but does not matter)
        /// </summary>
        /// <param name="pointFrom">Vector3 point you are from</param>
        /// <param name="pointTo">Vector3 point you are aiming at</param>
        /// <returns>float angle to point at</returns>
        public static float CalculateAngle( Vector3 pointFrom, Vector3 pointTo )
        {
            float dx = pointTo.X - pointFrom.X;
            float dz = pointTo.Z - pointFrom.Z;
            float px = (float)System.Math.Atan2( dx, dz );
            px = GeneralMathsHelpers.WrapAngle( px );

            return (px);
        }


        /// <summary>
        /// Calculates the angle to point from one point to another (given as vectors, the difference is the angle between them
        /// 
        /// NOTE:
        /// If your points are identical (infront of each other) then the angle will be 0 i.e. forwards (not exactly the case with Xna Direction
        /// vectors, but does not matter)
        /// </summary>
        /// <param name="pointFrom">Vector3 point you are from</param>
        /// <param name="pointTo">Vector3 point you are aiming at</param>
        /// <returns>float angle to point at</returns>
        public static float CalculateAngle( ref Vector3 pointFrom, ref Vector3 pointTo )
        {
            float dx = pointTo.X - pointFrom.X;
            float dz = pointTo.Z - pointFrom.Z;
            float px = (float)System.Math.Atan2( dx, dz );
            px = GeneralMathsHelpers.WrapAngle( px );

            return (px);
        }


        /// <summary>
        /// Calculates the angle to point from one point to another (given as vectors, the difference is the angle between them
        /// If the distance squared between the two points is below a tolerance, the direction angle is not updated or calculated
        /// </summary>
        /// <param name="pointFrom">Vector3 point you are from</param>
        /// <param name="pointTo">Vector3 point you are aiming at</param>
        /// <returns>true if the direction angle was updated</returns>
        public static bool CalculateAngle( Vector3 pointFrom, Vector3 pointTo, ref float direction_angle )
        {
            float dx = pointTo.X - pointFrom.X;
            float dz = pointTo.Z - pointFrom.Z;

            if ( (dx * dx + dz * dz) < 0.04f )
            {
                return false;
            }

            direction_angle = (float)System.Math.Atan2( dx, dz );
            direction_angle = GeneralMathsHelpers.WrapAngle( direction_angle );
            return true;
        }


        /// <summary>
        /// Calculates the angle to point from one point to another (given as vectors, the difference is the angle between them
        /// If the distance squared between the two points is below a tolerance, the direction angle is not updated or calculated
        /// </summary>
        /// <param name="pointFrom">Vector3 point you are from</param>
        /// <param name="pointTo">Vector3 point you are aiming at</param>
        /// <returns>true if the direction angle was updated</returns>
        public static bool CalculateAngle( Vector3 pointFrom, Vector3 pointTo, float distanceTolerance, ref float direction_angle )
        {
            float dx = pointTo.X - pointFrom.X;
            float dz = pointTo.Z - pointFrom.Z;

            if ( (dx * dx + dz * dz) < distanceTolerance * distanceTolerance )
            {
                return false;
            }

            direction_angle = (float)System.Math.Atan2( dx, dz );
            direction_angle = GeneralMathsHelpers.WrapAngle( direction_angle );
            return true;
        }


        /// <summary>
        /// Calculates the angle represented by a direction vector
        /// </summary>
        /// <param name="direction">Vector3 direction</param>
        /// <returns>The angle the vector makes in XZ-space</returns>
        public static float CalculateAngle( Vector3 direction )
        {
            float x = direction.X;
            float z = direction.Z;
            float px = (float)System.Math.Atan2( x, z );
            px = GeneralMathsHelpers.WrapAngle( px );

            return px;
        }


        /// <summary>
        /// Calculates a direction vector from an angle in xz-space
        /// </summary>
        /// <param name="angle">Angle in xz-space</param>
        /// <returns>The same angle represented by a direction vector</returns>
        public static Vector3 CalculateDirectionVector( float angle )
        {
            Matrix rotMatrix;
            Matrix.CreateRotationY( angle, out  rotMatrix );

            return rotMatrix.Backward;
        }


        public static AIHelperRotationalDirection ClosestRotationalDirection( float directionWeAreFacing, float directionToThisAngle )
        {
            float angle_diff_plus_or_minus_pi = CalculateAngleToPlusOrMinusPi( directionWeAreFacing, directionToThisAngle );

            if ( angle_diff_plus_or_minus_pi < -0.01f )
            {
                return ( AIHelperRotationalDirection.Right );
            }
            else if ( angle_diff_plus_or_minus_pi > 0.01f )
            {
                return ( AIHelperRotationalDirection.Left );
            }
            else
            {
                return ( AIHelperRotationalDirection.Neither );
            }
        }


        public static AIHelperRotationalDirection ClosestRotationalDirection( float directionWeAreFacing, float directionToThisAngle, float angleTolerance )
        {
            angleTolerance = Math.Abs( angleTolerance );


            float angle_diff_plus_or_minus_pi = CalculateAngleToPlusOrMinusPi( directionWeAreFacing, directionToThisAngle );

            if ( angle_diff_plus_or_minus_pi < -angleTolerance )
            {
                return AIHelperRotationalDirection.Right;
            }
            else if ( angle_diff_plus_or_minus_pi > angleTolerance )
            {
                return AIHelperRotationalDirection.Left;
            }
            else
            {
                return AIHelperRotationalDirection.Neither;
            }
        }


        public static AIHelperRotationalDirection ClosestRotationalDirection( float directionWeAreFacing, float directionToThisAngle, float angleTolerance, out float angle_diff_plus_or_minus_pi )
        {
            angleTolerance = Math.Abs( angleTolerance );


            angle_diff_plus_or_minus_pi = CalculateAngleToPlusOrMinusPi( directionWeAreFacing, directionToThisAngle );

            if ( angle_diff_plus_or_minus_pi < -angleTolerance )
            {
                return AIHelperRotationalDirection.Right;
            }
            else if ( angle_diff_plus_or_minus_pi > angleTolerance )
            {
                return AIHelperRotationalDirection.Left;
            }
            else
            {
                return AIHelperRotationalDirection.Neither;
            }
        }



        public static AIHelperRotationalDirection FightingTactic_ClosestRotationalDirection( Vector3 ourPos, float directionWeAreFacing, float directionToThisAngle, float angleTolerance, float distanceAway )
        {
            angleTolerance = Math.Abs( angleTolerance );

            AIHelperRotationalDirection mustGoThisDirection = AIHelperRotationalDirection.Neither;
            Vector3 enemyPos = CalculatePointAroundPoint( ourPos, directionToThisAngle, distanceAway );

            FightingTactic_DirectionToRotate( ourPos /* pos */, directionToThisAngle /* ang_to */, distanceAway /* distance */, out mustGoThisDirection );

            float angle_diff_plus_or_minus_pi = CalculateAngleToPlusOrMinusPi( directionWeAreFacing, directionToThisAngle );
            
            if ( angle_diff_plus_or_minus_pi < -angleTolerance )
            {
                if ( mustGoThisDirection != AIHelperRotationalDirection.Neither ) 
                    return ( mustGoThisDirection );
                return AIHelperRotationalDirection.Right;
            }
            else if ( angle_diff_plus_or_minus_pi > angleTolerance )
            {
                if ( mustGoThisDirection != AIHelperRotationalDirection.Neither )
                    return ( mustGoThisDirection );
                return AIHelperRotationalDirection.Left;
            }
            else
            {
                return AIHelperRotationalDirection.Neither;
            }
        }




        /// <summary>
        /// This method finds the closest rotational direction to get where we are going if we are trying
        /// to take into account we need to rotate away from the wall of a certain distance we are trying to go
        /// 
        /// So AI can use a 'lazy_eights' tactic to rotate back and forth in the distance away from the target they are trying to get to (if there are
        /// no angle restrictions placed).
        /// 
        /// 
        /// For example, Zombies counting this tactic give an angle_to_target of 0.0f, a distance='a', then
        /// 
        ///       Z -------- T
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="ang_to_target"></param>
        /// <param name="distance"></param>
        /// <param name="mustGoThisDirection">return variable for the direction to go in which to see behind the wall, if
        /// no wall is in sight of the target then the returning function will return false and you can ignore this output variable.</param>
        /// <returns>if we need to rotate to get to the target from behind the wall will return true otherwise if we can see further than
        /// the certain distance or if we are going forwards upto the opening on a wall's side edge we will return false and mustGoThisDirection gets
        /// set to neither</returns>
        public static bool FightingTactic_DirectionToRotate( Vector3 pos, float ang_to, float distance, out AIHelperRotationalDirection mustGoThisDirection )
        {
            float dx = (float)Math.Sin(ang_to);
            float half_distance_between_collision_points;

            if ( CircleLineCollision( ref pos, distance, out half_distance_between_collision_points ) )
            {
                if ( pos.Z < BackgroundStagesManager_PlayAreaWidth * 0.5f )
                {
                    if ( dx < 0 )
                    {
                        mustGoThisDirection = AIHelperRotationalDirection.Right;
                    }
                    else
                    {
                        mustGoThisDirection = AIHelperRotationalDirection.Left;
                    }
                }
                else
                {
                    if ( dx > 0 )
                    {
                        mustGoThisDirection = AIHelperRotationalDirection.Right;
                    }
                    else
                    {
                        mustGoThisDirection = AIHelperRotationalDirection.Left;
                    }
                }
                return ( true );
            }
            else
            {
                mustGoThisDirection = AIHelperRotationalDirection.Neither;
                return ( false );
            }
        }


        /// <summary>
        /// Swaps a rotational direction (left / right) to the opposite direction (left -> right, right-> left)
        /// 
        /// NOTE: Returns the 'Neither' rotational direction if nothing is input
        /// </summary>
        /// <param name="rotDir"></param>
        /// <returns></returns>
        public static AIHelperRotationalDirection SwapDirection( AIHelperRotationalDirection rotDir )
        {
            if ( rotDir == AIHelperRotationalDirection.Left )
            {
                return AIHelperRotationalDirection.Right;
            }
            else if ( rotDir == AIHelperRotationalDirection.Right )
            {
                return AIHelperRotationalDirection.Left;
            }
            else
            {
                return AIHelperRotationalDirection.Neither;
            }
        }


        /// <summary>
        /// Test the line Z=0 and Z=PlayAreaWidth with a circle of a given radius
        /// </summary>
        /// <param name="centre"></param>
        /// <param name="radius"></param>
        /// <param name="half_distance_between_collision_points"></param>
        /// <returns></returns>
        public static bool CircleLineCollision( ref Vector3 centre, float radius, out float half_distance_between_collision_points )
        {
            float refZ1 = Math.Abs( centre.Z );
            float refZ2 = Math.Abs( AIHelpers.BackgroundStagesManager_PlayAreaWidth - centre.Z );
            float refZLine = ( refZ1 < refZ2 ) ? refZ1 : refZ2;

            
            if ( radius > ( refZLine + 0.001f ) )
            {
                float distance_to_points = (float) Math.Sqrt( ( radius * radius ) - ( refZLine * refZLine ) );


                half_distance_between_collision_points = distance_to_points;
                return ( true );
            }
            else
            {
                half_distance_between_collision_points = 0.0f;
                return ( false );
            }
        }


        /// <summary>
        /// This is used to calculate a point around the points of a circle, used as a mode of determining
        /// where a zombie should be heading to attack another enemy from behind (and not blindside the attack
        /// so one zombie can go round one side of the enemy and the other on the opposite side of the same enemy)
        /// 
        /// Returns a vector3 based on a distance, centre point (the char we want to attack), angle from the centre point
        /// and a radius to be away from the centre point (so we know how far we need to surround the target)
        /// </summary>
        /// <param name="centrePoint"></param>
        /// <param name="angleY"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        public static Vector3 CalculatePointAroundPoint( Vector3 centrePoint, float angleY, float distance )
        {
            Vector3 temp;
            temp.X = centrePoint.X + (float)Math.Sin( angleY ) * distance;
            temp.Y = 0.0f;
            temp.Z = centrePoint.Z + (float)Math.Cos( angleY ) * distance;

            return new Vector3( temp.X, temp.Y, temp.Z );
        }


        /// <summary>
        /// This is used to calculate a point around the points of a circle, used as a mode of determining
        /// where a zombie should be heading to attack another enemy from behind (and not blindside the attack
        /// so one zombie can go round one side of the enemy and the other on the opposite side of the same enemy)
        /// 
        /// Returns a vector3 based on a distance, centre point (the char we want to attack), angle from the centre point
        /// and a radius to be away from the centre point (so we know how far we need to surround the target)
        /// </summary>
        /// <param name="centrePoint"></param>
        /// <param name="angleY"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        public static void CalculatePointAroundPoint( ref Vector3 centrePoint, float angleY, float distance, out Vector3 newPoint )
        {
            Vector3 temp;
            temp.X = centrePoint.X + (float)Math.Sin( angleY ) * distance;
            temp.Y = 0.0f;
            temp.Z = centrePoint.Z + (float)Math.Cos( angleY ) * distance;

            newPoint = new Vector3( temp.X, temp.Y, temp.Z );
        }


        /// <summary>
        /// This is used as part of a fighting tactic to get the position around the enemy we wish to attack
        /// so this class the method which uses this to get a point not where we should be heading to, but from behind which we
        /// can see the enemy
        /// 
        /// NOTE: This needs to know our position to first be able to work out the angle between us and the enemy, then using this angle
        /// we know where a person standing directly facing us would be (all angle / direction is relative to the person being
        /// directly infront of us so the angle 'relativeToTheEnemy' is out of place here!)
        /// </summary>
        /// <param name="ourPos"></param>
        /// <param name="enemyPos"></param>
        /// <returns></returns>
        public static Vector3 FightingTactic_CalculatePointAroundPoint( Vector3 ourPos, Vector3 enemyPos, float angleRelativeToTheDirectionToEnemy, float distanceAroundEnemy )
        {
            Vector3 calcPos;
            float angleToEnemyFromUs = CalculateAngle( ref ourPos, ref enemyPos );
            angleToEnemyFromUs = GeneralMathsHelpers.WrapAngle( angleToEnemyFromUs + angleRelativeToTheDirectionToEnemy + AIHelpers.Direction_Up );
            CalculatePointAroundPoint( ref enemyPos, angleToEnemyFromUs, distanceAroundEnemy, out calcPos );

            WorldBGRestrictPointToPlayAreaZDepth( ref calcPos );

            return ( calcPos );
        }


        /// <summary>
        /// This is used as part of a fighting tactic to get the position around the enemy we wish to attack
        /// so this class the method which uses this to get a point not where we should be heading to, but from behind which we
        /// can see the enemy
        /// </summary>
        /// <param name="centrePoint"></param>
        /// <param name="angleY"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        public static Vector3 FightingTactic_CalculatePointAroundPoint( Vector3 centrePoint, float angleY, float distance )
        {
            Vector3 temp = new Vector3();
            temp.X = centrePoint.X + (float)Math.Sin( angleY ) * distance;
            temp.Z = centrePoint.Z + (float)Math.Cos( angleY ) * distance;

            WorldBGRestrictPointToPlayAreaZDepth( ref temp );

            return ( temp );
        }



        /// <summary>
        /// This is used as part of a fighting tactic to get the position around the enemy we wish to attack
        /// so this class the method which uses this to get a point not where we should be heading to, but from behind which we
        /// can see the enemy
        /// </summary>
        /// <param name="centrePoint"></param>
        /// <param name="angleY"></param>
        /// <param name="distance"></param>
        /// <param name="point_around"></param>
        /// <returns>false if the point had to be restricted to the play area</returns>
        public static bool FightingTactic_CalculatePointAroundPoint( Vector3 centrePoint, float angleY, float distance, out Vector3 point_around )
        {
            Vector3 temp = new Vector3();
            temp.X = centrePoint.X + (float)Math.Sin( angleY ) * distance;
            temp.Z = centrePoint.Z + (float)Math.Cos( angleY ) * distance;

            if ( WorldBGPointNeedsToBeRestrictedToPlayAreaZDepth( ref temp ) )
            {
                WorldBGRestrictPointToPlayAreaZDepth( ref temp );
                point_around = temp;
                return ( false );
            }
            else
            {
                point_around = temp;
                return ( true );
            }
        }


        public static void WorldBGRestrictPointToPlayAreaZDepth( ref Vector3 p )
        {
            if ( p.Z > AIHelpers.BackgroundStagesManager_PlayAreaWidth )
            {
                p.Z = AIHelpers.BackgroundStagesManager_PlayAreaWidth;
            }
        }


        public static bool WorldBGPointNeedsToBeRestrictedToPlayAreaZDepth( ref Vector3 p )
        {
            return p.Z > AIHelpers.BackgroundStagesManager_PlayAreaWidth;
        }



        public static void DebugTest_CalculatePointAroundPoint( float dst )
        {
            Vector3 ourPos = new Vector3();
            for ( float a = -20.0f; a < 20.0f; a += 2.1f )
            {
                Vector3 out_pos;

                float heading_ang = GeneralMathsHelpers.WrapAngle( a );
                AIHelpers.CalculatePointAroundPoint( ref ourPos, a, dst, out out_pos );

                float calc_heading_ang = AIHelpers.CalculateAngle( ourPos, out_pos );
            }
        }


        private static void DebugTest_TooCloseForTest( Vector3 pointFrom, Vector3 pointTo )
        {
            float diag = Vector3.Distance( pointFrom, pointTo );
        }


        /// <summary>
        /// tests if a 3d point is within a certain radius distance from a centre point
        /// where the point is considered to be within the disc between its radius and
        /// its centre.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="innerRadius"></param>
        /// <param name="outerRadius"></param>
        /// <returns></returns>
        public static bool IsPointWithinDisc( Vector3 pos, float innerRadius, float outerRadius )
        {
            float lengthSquared = pos.LengthSquared();

            if ( ( lengthSquared >= ( innerRadius * innerRadius ) ) &&
                 ( lengthSquared <= ( outerRadius * outerRadius ) ) )
            {
                return ( true );
            }
            else
            {
                return ( false );
            }
        }


        /// <summary>
        /// tests if a 3d point is within a certain radius distance from a centre point
        /// where the point is considered to be within the disc between its radius and
        /// its centre.
        /// </summary>
        /// <param name="discCentre"></param>
        /// <param name="point"></param>
        /// <param name="innerRadius"></param>
        /// <param name="outerRadius"></param>
        /// <returns></returns>
        public static bool IsPointWithinDisc( ref Vector3 discCentre, ref Vector3 point, float innerRadius, float outerRadius )
        {
            return ( IsPointWithinDisc( point - discCentre, innerRadius, outerRadius ) );
        }


        /// <summary>
        /// tests if a 3d point is within a certain radius distance from a centre point
        /// where the point is considered to be within the disc between its radius and
        /// its centre.
        /// </summary>
        /// <param name="discCentre"></param>
        /// <param name="point"></param>
        /// <param name="innerRadius"></param>
        /// <param name="outerRadius"></param>
        /// <returns></returns>
        public static bool IsPointWithinDisc( Vector3 discCentre, Vector3 point, float innerRadius, float outerRadius )
        {
            return ( IsPointWithinDisc( point - discCentre, innerRadius, outerRadius ) );
        }


        /// <summary>
        /// tests if a direction taken by a zombie is within range of the
        /// direction (angle) it is currently facing - used to cut corners and not have to turn
        /// sudden variations e.g. gradual slope changes not sudden
        /// </summary>
        /// <param name="ourHeading"></param>
        /// <param name="newHeading"></param>
        /// <param name="plusAndMinusAngleRange"></param>
        /// <returns></returns>      
        public static bool IsDirectionWithinRange( float ourHeading, float newHeading, float plusAndMinusAngleRange )
        {
            float angleToWithinRange = Math.Abs( CalculateAngleToPlusOrMinusPi( ourHeading, newHeading ) );
            float absoluteAngleToCheck = Math.Abs( plusAndMinusAngleRange );
            return ( angleToWithinRange <= absoluteAngleToCheck );
        }
    }
}
