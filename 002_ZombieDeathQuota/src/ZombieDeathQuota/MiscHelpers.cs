/*
 * Stateless helpers for gameplay code: speed conversions at 30 frames per second, a sprite-sheet
 * rectangle lookup, a colour per level block type, and vector routines for normalising, blending
 * direction and testing angles. Nothing here keeps state, so calls can be made in any order.
 */
namespace ZombieDeathQuota
{
	using Microsoft.Xna.Framework;
	using LanmeLin;

	public static class MiscHelpers
	{
		/// <summary>
		/// speed unit conversions
		/// </summary>
		public const float KilometresPerHour_To_MetresPerFrame = 1000f / (60f * 60f * 30f);
		/// <summary>
		/// Both constants assume 30 frames per second: 108 km/h and 30 m/s each come to 1 metre per
		/// frame.
		/// </summary>
		public const float MetresPerSecond_To_MetresPerFrame = 1.0f / 30f;

		public static Rectangle GetPatternRectangle(int iPattern)
		{
			// Two patterns per row: iPattern 5 gives column 1 and row 2, a 32 by 32 rectangle at
			// (128, 64).
			int x = iPattern % 2;
			int y = iPattern / 2;
			return new Rectangle(128 * x, 32 * y, 32, 32);
		}

		public static Color GetCubeColour(ZombieLevelBlockTypeLookup cube_type)
		{
			// NoSpawn variants share their base type's colour, and any unlisted type falls back to
			// Gray.
			switch (cube_type)
			{
				case ZombieLevelBlockTypeLookup.MudAndGrass:
				case ZombieLevelBlockTypeLookup.MudAndGrass_NoSpawn:
					return Color.Tan;
				case ZombieLevelBlockTypeLookup.Mud:
					return Color.Tan;
				case ZombieLevelBlockTypeLookup.Bark:
					return new Color(0.39f, 0.32f, 0.28f);
				case ZombieLevelBlockTypeLookup.GreyCobbles:
					return Color.Gray;
				case ZombieLevelBlockTypeLookup.Sand:
					return Color.Tan;
				case ZombieLevelBlockTypeLookup.Leaves:
					return Color.DarkSeaGreen;
				case ZombieLevelBlockTypeLookup.WoodenPlanks:
				case ZombieLevelBlockTypeLookup.WoodenPlanks_NoSpawn:
					return Color.BurlyWood;
				case ZombieLevelBlockTypeLookup.ThatchRoofing:
					return new Color(69, 57, 43);
				case ZombieLevelBlockTypeLookup.RoofTiles:
					return Color.RosyBrown;
				case ZombieLevelBlockTypeLookup.Sandstone:
				case ZombieLevelBlockTypeLookup.Sandstone_NoSpawn:
					return Color.Tan;
				case ZombieLevelBlockTypeLookup.LogCabin:
					return Color.BurlyWood;
				case ZombieLevelBlockTypeLookup.PlainStone:
				case ZombieLevelBlockTypeLookup.PlainStone_NoSpawn:
					return Color.Gray;
				case ZombieLevelBlockTypeLookup.BrownCobbles:
					return Color.SandyBrown;
				case ZombieLevelBlockTypeLookup.WoodenCrate:
					return Color.BurlyWood;
				case ZombieLevelBlockTypeLookup.GreyMetalCase:
					return Color.DarkSlateGray;
				case ZombieLevelBlockTypeLookup.WoodChip:
					return new Color(68, 56, 42);
				case ZombieLevelBlockTypeLookup.RustyMetalCrate:
					return Color.DimGray;
				case ZombieLevelBlockTypeLookup.SmoothRedBrick:
					return new Color(101, 63, 52);
				case ZombieLevelBlockTypeLookup.SandstonePaving:
				case ZombieLevelBlockTypeLookup.SandstonePaving_NoSpawn:
					return new Color(111, 95, 71);
				case ZombieLevelBlockTypeLookup.SmoothSandstoneBrick:
					return new Color(121, 105, 79);
				case ZombieLevelBlockTypeLookup.MetalGrate:
					return new Color(31, 35, 37);
				case ZombieLevelBlockTypeLookup.RoughRedBrick:
					return new Color(74, 39, 33);
				case ZombieLevelBlockTypeLookup.RemovablePickupItem:
					return Color.DarkGray;
				default:
					return Color.Gray;
			}
		}

		/// <summary>
		/// e.g. for ghost dog as he chases a player blend smoothly towards where he should face.
		/// </summary>
		public static Vector3 GraduallyChangeDirection(Vector3 currentDirAndSpeed, Vector3 desiredDir, float blendToDesired_0_1)
		{
			float currentSpeed = currentDirAndSpeed.Length();
			Vector3 currentDir = currentDirAndSpeed;

			// Keeps the speed and turns only the direction; a vector of length 0.001 or less comes
			// back unchanged. For example, (2,0,0) toward (0,0,1) with blend 0.5 lerps to
			// (0.5,0,0.5), normalises to about (0.707,0,0.707) and scales to about
			// (1.414,0,1.414).
			if (currentSpeed > 0.001f)
			{
				currentDir = currentDir / currentSpeed;
			}
			else
			{
				return currentDirAndSpeed;
			}

			currentDir = Vector3.Lerp(currentDir, desiredDir, blendToDesired_0_1);
			// If the blend cancels out, as with opposite directions at 0.5, normalising fails and
			// the short vector is scaled as it is.
			MiscHelpers.SafeNormalize(ref currentDir);
			currentDir = currentDir * currentSpeed;

			return currentDir;
		}

		/// <summary>
		/// returns true if the vector is normalised
		/// </summary>
		public static bool SafeNormalize(ref Vector3 v, out float length)
		{
			length = v.Length();
			if (length > 0.001f)
			{
				v = v / length;
				return true;
			}
			else
			{
				// On failure the vector is left as it was and length reports 0.
				length = 0.0f;
				return false;
			}
		}

		public static bool SafeNormalize(ref Vector3 v)
		{
			float length = v.Length();
			if (length > 0.001f)
			{
				v = v / length;
				return true;
			}
			else
			{
				return false;
			}
		}

		public static float CalculateAngle(float xx, float zz)
		{
			// Atan2 takes x first, so +Z gives 0 and +X gives Pi/2 before wrapping.
			float angle = (float)System.Math.Atan2(xx, zz);
			angle = GeneralMathsHelpers.WrapAngle(angle);
			return angle;
		}

		public static bool DirectionIsRoughlyUpOrDown(Vector3 v)
		{
			// The absolute dot with Up is near 1 only for unit vectors along Y; (0,2,0) gives 2
			// and fails the test.
			float roughDotProdOne_ForUpOrDown = System.Math.Abs(Vector3.Dot(v, Vector3.Up));
			float tolerance = 0.01f;

			if (roughDotProdOne_ForUpOrDown > 1f - tolerance && roughDotProdOne_ForUpOrDown < 1f + tolerance)
			{
				return true;
			}

			return false;
		}
	}
}
