/*
 * Represents a coordinate frame as an orientation matrix plus a world position, kept apart so
 * rotations and moves can be applied independently and recombined when needed. The first three
 * rows of the rotation matrix are the frame's X, Y and Z axes in world space, which is why the
 * setters write rows, the axis getters read rows, and local moves and point conversions are built
 * from those rows. GetAxes joins the two parts into one XNA world matrix and SetAxes(ref Matrix)
 * splits one back apart, and TransformBy and the struct overload pass through that pair. The
 * view-matrix methods use the same state to build camera matrices, looking along the negated third
 * row.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace LanmeLin
{
    /// <summary>
    /// This is a way to store axes for a coordinate system in world space, stored as a position and rotation.  Produces rotation and translation
    /// matrices quickly
    /// position is stored in world space
    /// Rotation has the correct axes for the system, and these are in world space orientation
    /// e.g. if xaxis = 1,0,0 then the X axis of this coordinate system point in the world X direction and so on.
    /// convention is right handed y up system in world space
    /// x = right, y=up,z=forward at rotation of id matrix.
    /// </summary>
    public class Axes3D
    {
        /// <summary>
        /// Orientation only: rows 1 to 3 hold the X, Y and Z axes in world space. The row-writing
        /// setters and SetAxes(ref Matrix) leave its translation row zero, and GetAxes writes the
        /// position into a copy rather than into this field.
        /// </summary>
        Matrix rotation;
        /// <summary>
        /// World-space origin of the frame, stored separately so moves never touch the rotation and
        /// rotations never move it.
        /// </summary>
        Vector3 position;

        // ------------------------------------------------------------------------------------------------------

        public Axes3D()
        {
            // Identity and zero make the frame coincide with world space, so local and world
            // coordinates are equal until it is moved or rotated.
            rotation = Matrix.Identity;
            position = Vector3.Zero;
        }

        // ------------------------------------------------------------------------------------------------------

        public void SetPosition(float xx, float yy, float zz)
        {
            position.X = xx;
            position.Y = yy;
            position.Z = zz;
        }

        // ------------------------------------------------------------------------------------------------------

        public void SetPosition_YtoZero()
        {
            position.Y = 0;
        }

        // ------------------------------------------------------------------------------------------------------

        public void SetPosition_Y(float yy)
        {
            position.Y = yy;
        }

        // ------------------------------------------------------------------------------------------------------

        public void SetPosition(ref Vector3 pos)
        {
            position = pos;
        }

        // ------------------------------------------------------------------------------------------------------

        public void SetRotation(ref Matrix mat)
        {
            // The matrix is copied as given, translation row included; SetAxes(ref Matrix) is the
            // form that splits a combined world matrix into position and rotation.
            rotation = mat;
        }

        // ------------------------------------------------------------------------------------------------------

        public void SetRotationToZero()
        {
            rotation = Matrix.Identity;
        }

        // ------------------------------------------------------------------------------------------------------

        public void SetPositionToZero()
        {
            position = Vector3.Zero;
        }

        // ------------------------------------------------------------------------------------------------------

        public void SetAxes(ref Matrix mat)
        {
            // Splits a combined matrix: its translation becomes the position and is then cleared
            // from the copy, so rotation holds orientation only. Any scale in the upper 3x3 stays
            // in rotation.
            position = mat.Translation;
            rotation = mat;
            rotation.Translation = Vector3.Zero;

        }

        // ------------------------------------------------------------------------------------------------------

        public void SetAxes(Axes3D ax)
        {
            position = ax.position;
            rotation = ax.rotation;
        }

        // ------------------------------------------------------------------------------------------------------

        public void SetAxes(Axes3DStruct ax)
        {
            // Goes through the struct's combined matrix so the same split into position and
            // rotation applies.
            Matrix tmp = ax.GetAxes();
            SetAxes(ref tmp);
        }

        // ------------------------------------------------------------------------------------------------------

        public void SetAxes(ref Vector3 pos, ref Vector3 xaxis, ref Vector3 yaxis, ref Vector3 zaxis)
        {
            position = pos;
            // Each axis fills one row and the fourth column is zeroed, so with row vectors (1,0,0)
            // maps onto xaxis, (0,1,0) onto yaxis and (0,0,1) onto zaxis. The axes are stored as
            // passed, not normalized or made perpendicular.
            rotation.M11 = xaxis.X; rotation.M12 = xaxis.Y; rotation.M13 = xaxis.Z; rotation.M14 = 0;
            rotation.M21 = yaxis.X; rotation.M22 = yaxis.Y; rotation.M23 = yaxis.Z; rotation.M24 = 0;
            rotation.M31 = zaxis.X; rotation.M32 = zaxis.Y; rotation.M33 = zaxis.Z; rotation.M34 = 0;
            rotation.M41 = 0; rotation.M42 = 0; rotation.M43 = 0; rotation.M44 = 1;
        }

        // ------------------------------------------------------------------------------------------------------

        public void SetDirection(Vector3 zAxis)
        {
            // Builds an orientation whose Z axis is the given direction, keeping X horizontal by
            // crossing world up with it; position is unchanged. A zAxis that is zero or parallel
            // to world up gives a zero cross product, and normalizing that does not produce a
            // usable axis.
            rotation = Matrix.Identity;

            zAxis.Normalize();

            Vector3 xx = Vector3.Zero;
            xx.X = 0.0f;
            xx.Y = 1.0f;
            xx.Z = 0.0f;
            Vector3 newxAxis;
            Vector3 newyAxis;

            Vector3.Cross(ref xx, ref zAxis, out newxAxis);
            newxAxis.Normalize();
            // Y completes the basis as Z cross X, so it is already unit length. Example: zAxis
            // (1,0,0) gives X = (0,1,0)x(1,0,0) = (0,0,-1) and Y = (1,0,0)x(0,0,-1) = (0,1,0).
            Vector3.Cross(ref zAxis, ref newxAxis, out newyAxis);



            // Written column by column, but the result has the same row layout as SetAxes: row 1 =
            // X, row 2 = Y, row 3 = Z.
            rotation.M11 = newxAxis.X;  rotation.M21 = newyAxis.X; rotation.M31 = zAxis.X; rotation.M41 = 0;
            rotation.M12 = newxAxis.Y;  rotation.M22 = newyAxis.Y; rotation.M32 = zAxis.Y; rotation.M42 = 0;
            rotation.M13 = newxAxis.Z;  rotation.M23 = newyAxis.Z; rotation.M33 = zAxis.Z; rotation.M43 = 0;
            rotation.M14 = 0; rotation.M24 = 0; rotation.M34 = 0; rotation.M44 = 1;
        }

        // ------------------------------------------------------------------------------------------------------

        public void RotateAroundLocalXAxis(float rotx)
        {
            // Pre-multiplying applies the turn before the existing orientation, so it happens
            // about the frame's own X axis; the world-axis versions below post-multiply instead.
            rotation = Matrix.CreateRotationX(rotx) * rotation;
        }

        // ------------------------------------------------------------------------------------------------------

        public void RotateAroundLocalYAxis(float roty)
        {
            rotation = Matrix.CreateRotationY(roty) * rotation;
        }

        // ------------------------------------------------------------------------------------------------------

        public void RotateAroundLocalZAxis(float rotz)
        {
            rotation = Matrix.CreateRotationZ(rotz) * rotation;
        }

        // ------------------------------------------------------------------------------------------------------

        public void RotateAroundWorldXAxis(float rotx)
        {
            // Post-multiplying turns the already-oriented axes about the fixed world X axis, so
            // call order matters: a local turn then a world turn generally differs from the
            // reverse.
            rotation *= Matrix.CreateRotationX(rotx);
        }

        // ------------------------------------------------------------------------------------------------------

        public void RotateAroundWorldYAxis(float roty)
        {
            rotation *= Matrix.CreateRotationY(roty);
        }

        // ------------------------------------------------------------------------------------------------------

        public void RotateAroundWorldZAxis(float rotz)
        {
            rotation *= Matrix.CreateRotationZ(rotz);
        }

        // ------------------------------------------------------------------------------------------------------

        public void MoveInLocalAxes(float xx, float yy, float zz)
        {
            // Adds xx times the X row, yy times the Y row and zz times the Z row. Example: after
            // RotateAroundWorldYAxis(pi/2) on an identity frame the X row is (0,0,-1), so
            // MoveInLocalAxes(1,0,0) moves the position by (0,0,-1).
            position.X += rotation.M11 * xx + rotation.M21 * yy + rotation.M31 * zz;
            position.Y += rotation.M12 * xx + rotation.M22 * yy + rotation.M32 * zz;
            position.Z += rotation.M13 * xx + rotation.M23 * yy + rotation.M33 * zz;
        }

        // ------------------------------------------------------------------------------------------------------
        public void MoveInLocalAxes(ref Vector3 pos)
        {
            MoveInLocalAxes(pos.X, pos.Y, pos.Z);
        }

        // ------------------------------------------------------------------------------------------------------

        public void MoveInWorldAxes(float xx, float yy, float zz)
        {
            position.X += xx; position.Y += yy; position.Z += zz;
        }

        // ------------------------------------------------------------------------------------------------------

        public void MoveInWorldAxes(ref Vector3 pos)
        {
            position += pos;
        }
                        
        // ------------------------------------------------------------------------------------------------------
               
        public void TransformBy(ref Axes3D axes)
        {
            // With row vectors this frame is applied first and axes second, so the result places
            // this frame inside axes: the new position is this position rotated by axes and then
            // offset by axes' position. Swapping the order gives a different frame.
            Matrix mat = GetAxes() * axes.GetAxes();
            
            SetAxes(ref mat);
        }

        // ------------------------------------------------------------------------------------------------------

        public Matrix GetAxes()
        {
            // Works on a copy, so the rotation field keeps a zero translation while the returned
            // matrix carries the position in its fourth row and can serve as a world matrix.
            Matrix res = rotation;
            res.Translation = position;
            return res;
        }

        // ------------------------------------------------------------------------------------------------------

        public void GetAxes(out Matrix mat)
        {
            mat = rotation;
            mat.Translation = position;
        }

        // ------------------------------------------------------------------------------------------------------

        public Vector3 GetPosition()
        {
            return position;
        }

        // ------------------------------------------------------------------------------------------------------

        public void GetPosition(out Vector3 pos)
        {
            pos = position;
        }

        // ------------------------------------------------------------------------------------------------------
        
        public Matrix GetRotation()
        {
            return rotation;
        }

        // ------------------------------------------------------------------------------------------------------

        public Vector3 GetXAxis()
        {
            // Reads row 1, the frame's X axis in world space; GetYAxis and GetZAxis read rows 2
            // and 3 the same way.
            Vector3 ret = Vector3.Zero;
            ret.X = rotation.M11; ret.Y = rotation.M12; ret.Z = rotation.M13;
            return ret;
        }

        // ------------------------------------------------------------------------------------------------------

        public Vector3 GetYAxis()
        {
            Vector3 ret = Vector3.Zero;
            ret.X = rotation.M21; ret.Y = rotation.M22; ret.Z = rotation.M23;
            return ret;
        }

        // ------------------------------------------------------------------------------------------------------

        public Vector3 GetZAxis()
        {
            Vector3 ret = Vector3.Zero;
            ret.X = rotation.M31; ret.Y = rotation.M32; ret.Z = rotation.M33;
            return ret;
        }

        // ------------------------------------------------------------------------------------------------------

        public Vector3 GetZAxisReversed()
        {
            // The negated third row, the same vector XNA's Matrix.Forward returns and the one the
            // view-matrix methods look along.
            return new Vector3(-rotation.M31, -rotation.M32, -rotation.M33);
        }

        // ------------------------------------------------------------------------------------------------------

        public void GetZAxisReversed(out Vector3 dir)
        {
            dir = new Vector3(-rotation.M31, -rotation.M32, -rotation.M33);
        }


        // ------------------------------------------------------------------------------------------------------

        public static void TransformAxes(out Axes3D result, ref Axes3D axes1, ref Axes3D axes2)
        {
            // Starts from a fresh copy of axes1, so neither input is changed; the result is axes1
            // placed inside axes2, as in TransformBy.
            result = new Axes3D();
            result.SetAxes(axes1);
            result.TransformBy(ref axes2);
        }

        // ------------------------------------------------------------------------------------------------------

        public void ConvertToLocalCoordinates(ref Vector3 worldPoint, out Vector3 localPoint)
        {
            // Offsets the point to the frame's origin and projects it onto each axis row (Right =
            // row 1, Up = row 2, Backward = row 3). This inverts ConvertToWorldCoordinates only
            // while the rows are unit length and perpendicular. Example: position (10,0,0),
            // identity rotation, world point (12,3,0) gives local (2,3,0).
            Vector3 worldToThis = worldPoint - this.position; 

            localPoint = Vector3.Zero;

            localPoint.Z = Vector3.Dot(worldToThis, this.rotation.Backward);
            localPoint.X = Vector3.Dot(worldToThis, this.rotation.Right);
            localPoint.Y = Vector3.Dot(worldToThis, this.rotation.Up);
        }

        // ------------------------------------------------------------------------------------------------------

        public Vector3 ConvertToLocalCoordinates(Vector3 worldPoint)
        {
            // worldPoint is a by-value copy, so subtracting here leaves the caller's vector
            // unchanged.
            worldPoint -= this.position;

            Vector3 point = Vector3.Zero;

            point.Z = Vector3.Dot(worldPoint, this.rotation.Backward);
            point.X = Vector3.Dot(worldPoint, this.rotation.Right);
            point.Y = Vector3.Dot(worldPoint, this.rotation.Up);

            return point;
        }

        // ------------------------------------------------------------------------------------------------------

        public void ConvertToWorldCoordinates(ref Vector3 localPoint, out Vector3 worldPoint)
        {
            // Vector3.Transform sums the local components times the axis rows, then the position
            // is added; with position (10,0,0) and identity rotation, local (2,3,0) maps back to
            // (12,3,0).
            Vector3.Transform(ref localPoint, ref rotation, out worldPoint);
            worldPoint = worldPoint + position;
        }

        // ------------------------------------------------------------------------------------------------------

        public Vector3 ConvertToWorldCoordinates(Vector3 localPoint)
        {
            return Vector3.Transform(localPoint, this.rotation) + position;
        }

        // ------------------------------------------------------------------------------------------------------

        public Matrix GetViewMatrixFromAxes()
        {
            // The eye sits at the position and looks one unit along the negated Z row, with the Y
            // row as up.
            return Matrix.CreateLookAt(position, position + rotation.Forward, rotation.Up);
            
        }

        // ------------------------------------------------------------------------------------------------------

        public Matrix GetViewMatrixFromAxes_StereoScopic(float leftRight_HeadOffset, float leftRight_LookAtOffset)
        {
            // The eye and the look target slide sideways along the X row by separate amounts;
            // equal offsets give parallel views, differing offsets angle the view inward or
            // outward.
            Vector3 newPos = position + rotation.Right * leftRight_HeadOffset;
            Vector3 tmp = position + rotation.Right * leftRight_LookAtOffset;
            return Matrix.CreateLookAt(newPos, tmp + rotation.Forward, rotation.Up);

        }
        
        // ------------------------------------------------------------------------------------------------------        

        public Matrix GetViewMatrixFromAxes_StereoScopic_FocusPoint(float leftRight_HeadOffset, float focusPointDistance)
        {
            Vector3 newPos = position + rotation.Right * leftRight_HeadOffset;
            // The eye is offset sideways but the target stays on the central line
            // focusPointDistance ahead, so views from opposite offsets converge. Example: offsets
            // -0.03 and +0.03 with distance 10 both aim at position plus 10 along forward.
            return Matrix.CreateLookAt(newPos, position + rotation.Forward * focusPointDistance, rotation.Up);

        }

        // ------------------------------------------------------------------------------------------------------        

        public Matrix GetViewMatrixFromAxes_StereoScopic_FocusPoint(float leftRight_HeadOffset, float focusPointDistance, float moveForwardOrBack)
        {
            // Shifts the eye along forward by moveForwardOrBack and the focus point by the same
            // amount, so the forward distance from eye to focus stays focusPointDistance.
            Vector3 newPos = position + rotation.Forward * moveForwardOrBack + rotation.Right * leftRight_HeadOffset;
            return Matrix.CreateLookAt(newPos, position + rotation.Forward * (focusPointDistance + moveForwardOrBack), rotation.Up);
        }
        // ------------------------------------------------------------------------------------------------------

        public void Reset()
        {
            position = new Vector3();
            rotation = Matrix.Identity;
        }

        // ------------------------------------------------------------------------------------------------------

        public Axes3DStruct ToAxes3DStruct()
        {
            return new Axes3DStruct(this);
        }
    } 
}
