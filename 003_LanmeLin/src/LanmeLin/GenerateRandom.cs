using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace LanmeLin
{
    /// <summary>
    /// This class generates random numbers, usually upto or between a max value.
    /// There are many variations on this theme
    /// </summary>
    public class GenerateRandom
    {
        static Random rnd;

        static GenerateRandom()
        {
            rnd = new Random();
        }

        /// <summary>
        /// Allows us to determine the seed for the random number generator.
        /// So that we consistently get the same sequence.
        /// </summary>
        /// <param name="seedValue">Seed</param>
        public static void SetSeed(int seedValue)
        {
            rnd = new Random(seedValue);
        }

        /// <summary>
        /// Returns a Vec2 with a value between 0 and maxValue.
        /// </summary>
        /// <returns>Vector2</returns>
        public static Vector2 Vec2Positive(float maxValue)
        {
            return new Vector2((float)rnd.NextDouble() * maxValue, (float)rnd.NextDouble() * maxValue);
        }

        /// <summary>
        /// Returns a Vec2 with a value between 1 and negative 1.
        /// </summary>
        /// <returns>Vector2</returns>
        public static Vector2 Vec2PositiveOneToNegativeOne()
        {
            return new Vector2(FloatPositiveOneToNegativeOne(), FloatPositiveOneToNegativeOne());
        }

        /// <summary>
        /// Returns a Vec2 with a value between min and max.  Note they can
        /// be positive or negative values.  (-2, 3) will generate values between -2 and 3.
        /// </summary>
        /// <param name="minValuePosOrNeg">can be positive or negative</param>
        /// <param name="maxValuePosOrNeg">can be positive or negative</param>
        /// <returns>Vector2</returns>
        public static Vector2 Vec2Range(float minValuePosOrNeg, float maxValuePosOrNeg)
        {
            return new Vector2(Float(minValuePosOrNeg, maxValuePosOrNeg), Float(minValuePosOrNeg, maxValuePosOrNeg));
        }

        /// <summary>
        /// Returns a Vec2 with a value between maxMinValue and -maxMinValue.
        /// i.e. returns a positive or negative value randomly.
        /// </summary>
        /// <returns>Vector2</returns>
        public static Vector2 Vec2PositiveOrNegative(float maxMinValue)
        {
            return new Vector2(FloatPositiveOrNegative(maxMinValue), FloatPositiveOrNegative(maxMinValue));
        }

        /// <summary>
        /// Returns a Vec2 with a value between minAbsValue and maxAbsValue and -minAbsValue and
        /// -maxAbsValue.
        /// </summary>
        /// <param name="minAbsValue">min positive value</param>
        /// <param name="maxAbsValue">max positive value</param>
        /// <returns>Vector2</returns>
        public static Vector2 Vec2PositiveOrNegative(float minAbsValue, float maxAbsValue)
        {
            return new Vector2(FloatPositiveOrNegative(minAbsValue, maxAbsValue), FloatPositiveOrNegative(minAbsValue, maxAbsValue));
        }

        /// <summary>
        /// Returns a Vec2 in a random direction.
        /// </summary>
        /// <returns>Vector2</returns>
        public static Vector2 Vec2Direction()
        {
            Vector2 tempVect = new Vector2((float)rnd.NextDouble() - 0.5f, (float)rnd.NextDouble() - 0.5f);
            float Length = tempVect.Length();
            if (Length < 0.001f)  // can't be null direction
            {
                return Vector2.UnitY;
            }
            return tempVect / Length;
        }

        /// <summary>
        /// Returns a Vec3 with a value between 0 and 1.  Each will be a different value.
        /// Handy to generate a position in a unit cube area.
        /// </summary>
        /// <returns>Vector3</returns>
        public static Vector3 Vec3()
        {
            return new Vector3((float)rnd.NextDouble(), (float)rnd.NextDouble(), (float)rnd.NextDouble());
        }

        /// <summary>
        /// Returns a Vec3 with a value between 0 and Max.  Each will be a different value.
        /// Handy to generate a position in cuboid with extent of 0 to max
        /// </summary>
        /// <param name="max">Max extent in X, Y and Z</param>
        /// <returns>Vector3</returns>
        public static Vector3 Vec3(float max)
        {
            return new Vector3((float)rnd.NextDouble() * max, (float)rnd.NextDouble() * max, (float)rnd.NextDouble() * max);
        }

        /// <summary>
        /// Returns a normalized vector.
        /// </summary>
        /// <returns>Normalised vector</returns>
        public static Vector3 DirectionVector()
        {
            Vector3 position = new Vector3((float)rnd.NextDouble() - 0.5f, (float)rnd.NextDouble() - 0.5f, (float)rnd.NextDouble() - 0.5f);
            if (position.LengthSquared() < 0.001f)  // can't be null direction
            {
                position.Y = (float)rnd.NextDouble() - 0.5f;
                position.Y = rnd.Next(9) > 4 ? 0.5f : -0.5f;
                position.Z = (float)rnd.NextDouble() - 0.5f;
            }
            position.Normalize();
            return position;
        }

        /// <summary>
        /// Returns a random angle between 0 and 2PI (in radians)
        /// </summary>
        /// <returns>angle in radians</returns>
        public static float AngleRadians()
        {
            return (float)rnd.NextDouble() * MathHelper.TwoPi;
        }

        /// <summary>
        /// Generates a random rotation matrix - useful for random spawning orientation
        /// </summary>
        public static Matrix RotationMatrix()
        {
            return Matrix.CreateFromYawPitchRoll((float)rnd.NextDouble() * MathHelper.TwoPi, (float)rnd.NextDouble() * MathHelper.TwoPi, (float)rnd.NextDouble() * MathHelper.TwoPi);
        }

        /// <summary>
        /// Generates a random rotation matrix - useful for random spawning orientation
        /// </summary>
        public static Matrix RotationMatrix2()
        {
            return Matrix.CreateFromYawPitchRoll((float)rnd.NextDouble() * MathHelper.Pi, (float)rnd.NextDouble() * MathHelper.Pi, (float)rnd.NextDouble() * MathHelper.Pi);
        }

        /// <summary>
        /// Returns a float from 0 to 1.
        /// </summary>
        /// <returns>a float</returns>
        public static float Float()
        {
            return (float)rnd.NextDouble();
        }

        /// <summary>
        /// Returns a float from 0 to maxValue.
        /// </summary>
        /// <returns>a float</returns>
        public static float Float(float maxValue)
        {
            return (float)rnd.NextDouble() * maxValue;
        }

        /// <summary>
        /// Returns a float from minValue to maxValue.
        /// </summary>
        /// <returns>a float</returns>
        public static float Float(float minValue, float maxValue)
        {
            return minValue + ((maxValue - minValue) * (float)rnd.NextDouble());
        }

        /// <summary>
        /// Returns a float between minus maxValue and positive maxValue
        /// </summary>
        /// <returns>a float</returns>
        public static float FloatPositiveOrNegative(float maxValue)
        {
            return maxValue - ((float)rnd.NextDouble() * maxValue * 2);
        }

        /// <summary>
        /// Returns a float between minAbsValue and maxAbsValue or between -minAbsValue and -maxAbsValue.
        /// </summary>
        /// <returns>a float</returns>
        public static float FloatPositiveOrNegative(float minAbsValue, float maxAbsValue)
        {
            float value = minAbsValue + ((maxAbsValue - minAbsValue) * (float)rnd.NextDouble());
            return rnd.NextDouble() > 0.5 ? value : -value;
        }

        /// <summary>
        /// Returns a value between 1 and -1
        /// </summary>
        /// <returns>float</returns>
        public static float FloatPositiveOneToNegativeOne()
        {
            return 1.0f - ((float)rnd.NextDouble() * 2);
        }

        /// <summary>
        /// Exposes the rnd.NextDouble()
        /// </summary>
        /// <returns>double</returns>
        public static double NextDouble()
        {
            return rnd.NextDouble();
        }


        /// <summary>
        /// Returns a random value that's true or false.
        /// </summary>
        /// <returns>a bool</returns>
        public static bool Bool()
        {
            return rnd.Next(2) == 1 ? true : false;
        }


        /// <summary>
        /// Returns an integer.
        /// </summary>
        public static int Integer()
        {
            return rnd.Next();
        }

        /// <summary>
        /// Returns an integer between 0 and maxValue.
        /// </summary>
        public static int Integer(int maxValue)
        {
            return rnd.Next(maxValue);
        }

        /// <summary>
        /// Returns an integer between minValue and maxValue
        /// </summary>
        public static int Integer(int minValue, int maxValue)
        {
            return rnd.Next(minValue, maxValue);
        }

        /// <summary>
        /// Returns an integer of the number of frames e.g. if 60 frames per second, 60 = 1 second.
        /// </summary>
        public static int Integer_NumberOfFramesFromSeconds(float minSeconds, float maxSeconds)
        {
            return rnd.Next((int)(minSeconds * 60.0f), (int)(maxSeconds * 60.0f));
        }

        /// <summary>
        /// Returns an integer between -maxValue and maxValue
        /// </summary>
        public static int IntegerPositiveOrNegative(int maxValue)
        {
            return maxValue - (rnd.Next(maxValue * 2));
        }

        /// <summary>
        /// Returns a color with a random R, G, and B value.
        /// </summary>
        /// <returns>Color</returns>
        public static Color Colour()
        {
            return new Color((byte)rnd.Next(256), (byte)rnd.Next(256), (byte)rnd.Next(256));
        }

        /// <summary>
        /// colour ranges from almost pure black to pure white.  It has neither transparency
        /// or saturation.
        /// </summary>
        /// <returns>Vector4</returns>
        public static Vector4 Vec4OpaqueColour()
        {
            return new Vector4((float)rnd.NextDouble(), (float)rnd.NextDouble(), (float)rnd.NextDouble(), 1);
        }

        /// <summary>
        /// colour ranges from almost red to green, blue and white.
        /// It has neither transparency or saturation controlled.
        /// If saturation gets too high, it can go crazy, so set to be positive and negative.
        /// Set saturation to 1 will risk turning colours to full.
        /// </summary>
        /// <returns>Vector4</returns>
        public static Vector4 Vec4PositiveToNegative(float minmax)
        {
            return new Vector4(FloatPositiveOrNegative(minmax), FloatPositiveOrNegative(minmax), FloatPositiveOrNegative(minmax), 1);
        }

        /// <summary>
        /// colour ranges from almost red to green, blue and white.
        /// It has neither transparency or saturation controlled.
        /// If saturation gets too high, it can go crazy, so set to be positive and negative.
        /// Set saturation to 1 will risk turning colours to full.
        /// </summary>
        /// <returns>Vector4</returns>
        public static Vector4 Vec4PositiveToNegative(float min, float max)
        {
            return new Vector4(Float(min, max), Float(min, max), Float(min, max), 1);
        }

        /// <summary>
        /// Colour ranges from almost pure black to pure white.  It has transparency and
        /// saturation applied too.
        /// </summary>
        /// <returns>Vector4</returns>
        public static Vector4 Vec4TransparentColour()
        {
            return new Vector4((float)rnd.NextDouble(), (float)rnd.NextDouble(), (float)rnd.NextDouble(), (float)rnd.NextDouble());
        }

        /// <summary>
        /// Calculates the chance of a positive boolean result if
        /// provided a probability.
        /// This is a 1 in X chance.  e.g. if you call with a 20,
        /// then there is a 1 in 20 chance of success.
        /// </summary>
        /// <returns>True or False depending on probability</returns>
        public static bool Chance_OneOutOf(int thisNumber)
        {
            if (thisNumber <= 0)
            {
                return false;
            }
            float numberBetween0And1 = (float)rnd.NextDouble();
            float probabilityOutOf1 = 1.0f / thisNumber;
            return probabilityOutOf1 >= numberBetween0And1 ? true : false;
        }


        /// <summary>
        /// Calculates the chance of a positive boolean result if
        /// provided a probability.
        /// This is a 1 in X chance.  e.g. if you call with a 20,
        /// then there is a 1 in 20 chance of success.
        /// </summary>
        /// <returns>True or False depending on probability</returns>
        public static bool Chance_OneOutOf(float thisNumber)
        {
            if (thisNumber <= 0)
            {
                return false;
            }
            float numberBetween0And1 = (float)rnd.NextDouble();
            float probabilityOutOf1 = 1.0f / thisNumber;
            return probabilityOutOf1 >= numberBetween0And1 ? true : false;
        }

        /// <summary>
        /// Calculates the chance of a positive boolean result if
        /// provided a probability.
        /// This is a 1 in X chance per second.  e.g. if you call with a 20,
        /// then there is a 1 in 20 chance of success per second.
        /// </summary>
        /// <remarks>picked a value of 60 as a good fit as a value for 'one second',
        /// which happens to lie fairly well with a tick on a PC as well.</remarks>
        /// <returns>True or False depending on probability</returns>
        public static bool ChancePerSecond_OneOutOf(int thisNumber)
        {
            if (thisNumber <= 0)
            {
                return false;
            }
            float numberBetween0And1 = (float)rnd.NextDouble();
            float probabilityOutOf1 = 1.0f / (60.0f * thisNumber);
            return probabilityOutOf1 >= numberBetween0And1 ? true : false;
        }

        /// <summary>
        /// Calculates the chance of a positive boolean result if
        /// provided a probability.
        /// This is a 1 in X chance per second.  e.g. if you call with a 20,
        /// then there is a 1 in 20 chance of success per second.
        /// </summary>
        /// <remarks>picked a value of 60 as a good fit as a value for 'one second',
        /// which happens to lie fairly well with a tick on a PC as well.</remarks>
        /// <returns>True or False depending on probability</returns>
        public static bool ChancePerSecond_OneOutOf(float thisNumber)
        {
            if (thisNumber <= 0.001f)
            {
                return false;
            }
            float numberBetween0And1 = (float)rnd.NextDouble();
            float probabilityOutOf1 = 1.0f / (60 * thisNumber);
            return probabilityOutOf1 >= numberBetween0And1 ? true : false;
        }

        /// <summary>
        /// Calculates the chance of a positive boolean result if
        /// provided a probability.
        /// This is a # chance per second.  e.g. if you call with probability_0_1 = 0.2,
        /// then there is a 20% chance of success per second.
        /// </summary>
        public static bool ChancePerSecond_Probability(float probability_0_1)
        {
            if (probability_0_1 <= 0)
            {
                return false;
            }
            if (probability_0_1 >= 1.0f)
            {
                return true;
            }
            float numberBetween0And1 = (float)rnd.NextDouble();
            float probabilityOutOf1 = probability_0_1 / 60.0f;
            return probabilityOutOf1 >= numberBetween0And1 ? true : false;
        }

        /// <summary>
        /// Calculates the chance of a positive boolean result if
        /// provided a probability.
        /// specify seconds, so if you specify 1.0f, then it happens once per second.
        /// </summary>
        /// <remarks>picked a value of 60 as a good fit as a value for 'one second',
        /// which happens to lie fairly well with a tick on a PC as well.</remarks>
        /// <returns>True or False depending on probability</returns>
        public static bool Chance_OnceEvery(float seconds)
        {
            if (seconds <= 0.001f)
            {
                return false;
            }
            float numberBetween0And1 = (float)rnd.NextDouble();
            float probabilityOutOf1 = 1.0f / (60 * seconds);
            return probabilityOutOf1 >= numberBetween0And1 ? true : false;
        }
    }
}
