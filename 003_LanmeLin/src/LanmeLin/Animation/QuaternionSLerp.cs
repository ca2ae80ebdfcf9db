using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanmeLin.Animation
{
  class RotationInterpolation
  {
    public RotationInterpolation()
    {
      rotations = new List<Quaternion>();
      this.CreateTestRotations();
    }

    public void CreateTestRotations()
    {
      this.AddMatrix(Matrix.Identity);
      this.AddMatrix(Matrix.CreateRotationY((float)0.5));
      this.AddMatrix(Matrix.CreateRotationX((float)0.5));
      this.AddMatrix(Matrix.CreateRotationZ((float)0.5));
    }

    public void AddMatrix(Matrix matrix)
    {
      Quaternion quaternion;
      Quaternion.CreateFromRotationMatrix(ref matrix, out quaternion);
      rotations.Add(quaternion);
    }

    //t should be between 0.0 and 1.0f
    // will always return a valid value
    public Matrix GetRotation(float t)
    {
      // perform a few sanity checks.
      if(rotations.Count == 0) { return(Matrix.Identity); }
      if(rotations.Count == 1) { return(StartRotation()); }
      if(t <= 0.0) return(StartRotation());
      if(t >= 1.0) return(EndRotation());

      int idx = rotations.Count - 1;
      int start_idx = (int)(idx * t);
      int end_idx = start_idx + 1;
      float start_t = start_idx * (1.0f / idx);
      
      // fraction of the way between rotations[start_idx] and rotations[end_idx]
      float real_t = (t - start_t) / (1.0f / idx);

      Quaternion q = Quaternion.Slerp(rotations[start_idx], rotations[end_idx], real_t);
      
      return(Matrix.CreateFromQuaternion(q));
    }

    Matrix StartRotation()
    {
      return Matrix.CreateFromQuaternion(rotations[0]);
    }

    Matrix EndRotation()
    {
      return Matrix.CreateFromQuaternion(rotations[rotations.Count - 1]);
    }

    List<Quaternion> rotations;
  }
}
