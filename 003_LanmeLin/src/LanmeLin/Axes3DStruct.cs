/*
 * Keeps an object's frame in one XNA Matrix: rows one to three (M11–M33) are its X, Y and Z axes,
 * and the translation row (M41–M43) is its position. Callers move the frame along local or world
 * axes, rotate it about local or world axes, or aim its Z axis. They can read back the axes, the
 * position, a rotation-only copy or a view matrix. Each rotation saves the position, multiplies
 * through Rotate3x3Matrix on translation-free copies, and then writes the position back. Because
 * this is a value type, methods change only the copy they are called on.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanmeLin
{
  public struct Axes3DStruct
  {
    /// <summary>
    /// Holds orientation and position together, despite the field name.
    /// </summary>
    public Matrix rotation;

    public Axes3DStruct(Axes3D axes)
    {
      rotation = axes.GetAxes();
    }

    public Axes3DStruct(Matrix axes)
    {
      rotation = axes;
    }

    public static Axes3DStruct ZeroRotationaAndPosition
    {
      get
      {
        // The default constructor zeroes every element, so Identity is needed to give unit axes;
        // the result is the same value IdentityMatrix() returns.
        Axes3DStruct result = new Axes3DStruct();
        result.rotation = Matrix.Identity;

        return result;
      }
    }

    public static Axes3DStruct IdentityMatrix()
    {
      Axes3DStruct result = new Axes3DStruct();
      result.rotation = Matrix.Identity;

      return result;
    }

    /// <summary>
    /// Writes only the translation row; the three axes are untouched.
    /// </summary>
    public void SetPosition(float xx, float yy, float zz)
    {
      rotation.M41 = xx;
      rotation.M42 = yy;
      rotation.M43 = zz;
    }

    public void SetPosition(ref Vector3 pos)
    {
      rotation.Translation = pos;
    }

    public void SetRotation(ref Matrix mat)
    {
      rotation = mat;
    }

    public void SetRotationToZero()
    {
      // Identity also zeroes the translation row, so this clears the position too, the same as
      // Reset.
      rotation = Matrix.Identity;
    }

    public void SetPositionToZero()
    {
      rotation.Translation = new Vector3();
    }

    public void SetAxes(ref Matrix mat)
    {
      rotation = mat;
    }

    public void SetAxes(Axes3DStruct ax)
    {
      rotation = ax.rotation;
    }

    /// <summary>
    /// Overwrites the position and all three axis rows and clears their fourth column; M44 keeps
    /// whatever value it already had.
    /// </summary>
    public void SetAxes(ref Vector3 pos, ref Vector3 xaxis, ref Vector3 yaxis, ref Vector3 zaxis)
    {
      rotation.Translation = pos;

      rotation.M11 = xaxis.X;
      rotation.M12 = xaxis.Y;
      rotation.M13 = xaxis.Z;
      rotation.M14 = 0.0f;

      rotation.M21 = yaxis.X;
      rotation.M22 = yaxis.Y;
      rotation.M23 = yaxis.Z;
      rotation.M24 = 0.0f;

      rotation.M31 = zaxis.X;
      rotation.M32 = zaxis.Y;
      rotation.M33 = zaxis.Z;
      rotation.M34 = 0.0f;
    }

    // Points the Z axis in the given direction and keeps the position as is.
    // The other two axes are rebuilt from a constant up vector so all three stay perpendicular to each other.
    public void HACK_SetDirection_KeepPos(Vector3 zAxis)
    {
      zAxis.Normalize();

      Vector3 update;
      Vector3 sideways;

      Vector3 constUp = Vector3.Zero;
      constUp.X = 0.0f;
      constUp.Y = 1.0f;
      constUp.Z = 0.0f;

      // Example: zAxis (0,0,1) gives sideways = (0,1,0)×(0,0,1) = (1,0,0), then update =
      // (0,0,1)×(1,0,0) = (0,1,0), the identity axes; update needs no normalising because its
      // inputs are unit length and perpendicular.
      Vector3.Cross(ref constUp, ref zAxis, out sideways);
      sideways.Normalize();
      Vector3.Cross(ref zAxis, ref sideways, out update);

      // Row one becomes sideways, row two update and row three zAxis; the translation row is not
      // written, which keeps the position.
      rotation.M11 = sideways.X;
      rotation.M21 = update.X;
      rotation.M31 = zAxis.X;

      rotation.M12 = sideways.Y;
      rotation.M22 = update.Y;
      rotation.M32 = zAxis.Y;

      rotation.M13 = sideways.Z;
      rotation.M23 = update.Z;
      rotation.M33 = zAxis.Z;

      rotation.M14 = 0.0f;
      rotation.M24 = 0.0f;
      rotation.M34 = 0.0f;
      rotation.M44 = 1.0f;
    }

    /*
     * NOTICE for 3 IMPORTANT things that work on Matrix result.M41,.M42,.M43 ... They must be left to the end as they are wiped out if they were called before the final matrix mulitiplication!  
     */
    private void Rotate3x3Matrix(Matrix mat1, Matrix mat2, out Matrix result)
    {
      mat1.Translation = new Vector3();
      mat2.Translation = new Vector3();
      // Matrix is a struct, so clearing Translation above changes only these local copies; with
      // XNA's row-vector convention mat1 is applied first.
      result = mat1 * mat2;
    }

    public void RotateAroundLocalXAxis(float rotx)
    {
      // Save the position because the product from Rotate3x3Matrix has a zero translation row.
      Vector3 tran = rotation.Translation;
      // With the axis rotation on the left, the frame turns about its own X axis; rotation is
      // passed by value, so it is copied before the out parameter overwrites it.
      Rotate3x3Matrix(Matrix.CreateRotationX(rotx), rotation, out rotation);

      rotation.Translation = tran;
    }

    public void RotateAroundLocalYAxis(float roty)
    {
      Vector3 tran = rotation.Translation;
      Rotate3x3Matrix(Matrix.CreateRotationY(roty), rotation, out rotation);

      rotation.Translation = tran;
    }

    public void RotateAroundLocalZAxis(float rotz)
    {
      Vector3 tran = rotation.Translation;
      Rotate3x3Matrix(Matrix.CreateRotationZ(rotz), rotation, out rotation);


      rotation.Translation = tran;
    }



    public void RotateAroundWorldXAxis(float rotx)
    {
      Vector3 tran = rotation.Translation;
      // With the axis rotation on the right, the frame turns about the world X axis instead; the Y
      // and Z versions follow the same pattern.
      Rotate3x3Matrix(rotation, Matrix.CreateRotationX(rotx), out rotation);


      rotation.Translation = tran;
    }

    public void RotateAroundWorldYAxis(float roty)
    {
      Vector3 tran = rotation.Translation;
      Rotate3x3Matrix(rotation, Matrix.CreateRotationY(roty), out rotation);


      rotation.Translation = tran;
    }

    public void RotateAroundWorldZAxis(float rotz)
    {
      Vector3 tran = rotation.Translation;
      Rotate3x3Matrix(rotation, Matrix.CreateRotationZ(rotz), out rotation);


      rotation.Translation = tran;
    }



    public void MoveInLocalAxes(float xx, float yy, float zz)
    {
      // Adds xx of the X axis, yy of the Y axis and zz of the Z axis to the position. Example:
      // with X axis (0,0,-1), MoveInLocalAxes(2,0,0) moves the position by (0,0,-2).
      rotation.M41 += rotation.M11 * xx + rotation.M21 * yy + rotation.M31 * zz;
      rotation.M42 += rotation.M12 * xx + rotation.M22 * yy + rotation.M32 * zz;
      rotation.M43 += rotation.M13 * xx + rotation.M23 * yy + rotation.M33 * zz;
    }

    public void MoveInLocalAxes(ref Vector3 pos)
    {
      MoveInLocalAxes(pos.X, pos.Y, pos.Z);
    }



    public void MoveInWorldAxes(float xx, float yy, float zz)
    {
      rotation.M41 += xx;
      rotation.M42 += yy;
      rotation.M43 += zz;
    }

    public void MoveInWorldAxes(ref Vector3 pos)
    {
      rotation.Translation += pos;
    }




    public void TransformBy(ref Axes3D axes)
    {
        // Composes this frame and then the other one, and the product replaces the whole matrix,
        // position included.
        Matrix mat = GetAxes() * axes.GetAxes();


      SetAxes(ref mat);
    }

    public Matrix GetAxes()
    {
      Matrix mat = rotation;
      return mat;
    }

    // Please keep this - it's fast for some operations
    public void GetAxes(out Matrix mat)
    {
      mat = rotation;
    }

    public Vector3 GetPosition()
    {
      return rotation.Translation;
    }

    public Matrix GetRotation()
    {
      Matrix result = rotation;
      result.Translation = new Vector3();

      return result;
    }

    /// <summary>
    /// Axes are read as rows, matching how SetAxes and the direction setter write them.
    /// </summary>
    public Vector3 GetXAxis()
    {
      Vector3 result = new Vector3();
      result.X = rotation.M11;
      result.Y = rotation.M12;
      result.Z = rotation.M13;

      return result;
    }

    public Vector3 GetYAxis()
    {
      Vector3 result = new Vector3();
      result.X = rotation.M21;
      result.Y = rotation.M22;
      result.Z = rotation.M23;

      return result;
    }

    public Vector3 GetZAxis()
    {
      Vector3 result = new Vector3();
      result.X = rotation.M31;
      result.Y = rotation.M32;
      result.Z = rotation.M33;

      return result;
    }



    public static void TransformAxes(out Axes3D result, ref Axes3D axes1, ref Axes3D axes2)
    {
      // Passes straight through to Axes3D and neither reads nor changes this struct.
      Axes3D.TransformAxes(out result, ref axes1, ref axes2);
    }

    public void PointInLocalCoords(ref Vector3 worldPoint, out Vector3 localPoint)
    {
      // Shifts the point to the frame's origin, then projects it on Right (row one), Up (row two)
      // and Backward (row three). This undoes the frame only while the axes are unit length and
      // perpendicular. Example: position (10,0,0) with identity axes maps world (12,3,0) to local
      // (2,3,0).
      Vector3 translated = worldPoint - rotation.Translation;

      localPoint = Vector3.Zero;
      localPoint.Z = Vector3.Dot(translated, rotation.Backward);
      localPoint.X = Vector3.Dot(translated, rotation.Right);
      localPoint.Y = Vector3.Dot(translated, rotation.Up);
    }
    
    public Vector3 PointInLocalCoords(Vector3 worldPoint)
    {
        // worldPoint is a by-value copy, so subtracting from it leaves the caller's vector
        // unchanged.
        worldPoint -= rotation.Translation;

        Vector3 localPoint = Vector3.Zero;
        localPoint.Z = Vector3.Dot(worldPoint, rotation.Backward);
        localPoint.X = Vector3.Dot(worldPoint, rotation.Right);
        localPoint.Y = Vector3.Dot(worldPoint, rotation.Up);

        return localPoint;
    }

    public Matrix GetViewMatrixFromAxes()
    {
      // XNA's Forward is the negated third row, so the camera looks down the frame's -Z axis, with
      // its Y axis as up.
      return Matrix.CreateLookAt(rotation.Translation, rotation.Translation + rotation.Forward, rotation.Up);
    }

    public void Reset()
    {
      rotation = Matrix.Identity;
    }
  }
}
