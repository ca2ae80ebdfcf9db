using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LanmeLin{
public class JoypadControlledCamera {
  Matrix rotation;
  Vector3 position;
  float rotationSpeed;
  float forwardMovementSpeed;
  float upDownLeftRightMovementSpeed;
  float RotationSpeed
  {
    get { return rotationSpeed; }
    set { rotationSpeed = value; }
  }
  float ForwardMovementSpeed
  {
    get { return forwardMovementSpeed; }
    set { forwardMovementSpeed = value; }
  }
  float UpDownLeftRightMovementSpeed
  {
    get { return upDownLeftRightMovementSpeed; }
    set { upDownLeftRightMovementSpeed = value; }
  }
  
  // Options for adjusting the projection matrix
  // dont want users to change projection matrix directly
  // so only give them custom setters and getters
  // so we know when to recalc
  Matrix ProjectionMatrix;
  float fov;
  float AspectRatio
  {
    get { return aspectRatio; }
    set
    {
      aspectRatio = value;
      ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);
    }
  }
  float FieldOfView { // FOV
    get { return fov; }
    set
    {
      fov = value;
      if(fov < (float)0.1) fov = (float)0.1;
      if(fov > (float)3.1) fov = (float)3.1;
      ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);
    }
  }
    
  float aspectRatio;
  float nearPlane;
  float NearPlane
  {
    get { return nearPlane; }
    set
    {
      nearPlane = value;
      ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);
    }
  }
  float farPlane;
  float FarPlane
  {
    get { return farPlane; }
    set
    {
      farPlane = value;
      ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);
    }
  }
  
  public JoypadControlledCamera() {
    this.fov = MathHelper.PiOver4;
    this.aspectRatio = (float)1.7777778;
    this.nearPlane = (float)0.1;
    this.farPlane = (float)1050.0;
    rotation = Matrix.Identity;
    position = Vector3.Zero;
    rotationSpeed = (float)0.05;
    forwardMovementSpeed = (float)0.05;
    upDownLeftRightMovementSpeed = (float)0.01;

    orbit_distance = 5;
    orbit_heading = 0;
    orbit_pitch = 0;
    ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);

  }

  // Functions for modifying position / rotation

public void SetPosition(float xx, float yy, float zz) {
  position.X = xx;
  position.Y = yy;
  position.Z = zz;
}
public void SetPosition(ref Vector3 pos){
  position = pos;
}
public void SetRotation(ref Matrix mat) {
  rotation = mat;
}
public void SetRotationToZero() {
  rotation = Matrix.Identity;
}
public void SetPositionToZero() {
  position = Vector3.Zero;
}
public void SetPositionAndRotation(ref Matrix mat) {
  position  = mat.Translation;
  rotation  = mat;
  rotation.Translation = Vector3.Zero;
}

public void SetPositionAndRotation(JoypadControlledCamera cam) {
  this.position = cam.position;
  this.rotation = cam.rotation;
}
public void SetAxes(ref Vector3 pos, ref Vector3 xaxis, ref Vector3 yaxis, ref Vector3 zaxis) {
  position = pos;
  rotation.M11 = xaxis.X;
  rotation.M12 = xaxis.Y;
  rotation.M13 = xaxis.Z;
  rotation.M14 = (float)0.0; // needs to be zero or it will cause skewing problems
  rotation.M21 = yaxis.X;
  rotation.M22 = yaxis.Y;
  rotation.M23 = yaxis.Z;
  rotation.M24 = (float)0.0;
  rotation.M31 = zaxis.X;
  rotation.M32 = zaxis.Y;
  rotation.M33 = zaxis.Z;
  rotation.M34 = (float)0.0;
  rotation.M41 = (float)0.0;
  rotation.M42 = (float)0.0;
  rotation.M43 = (float)0.0;
  rotation.M44 = (float)1.0;
}

public void SetDirection(Vector3 zAxis) // sets the zAxis rotation - this is the direction I want the player to face
{
  zAxis.Normalize();
  Vector3 xAxis;
  Vector3 inPutXAxis = Vector3.Zero;
  inPutXAxis.X = (float)0.0;
  inPutXAxis.Y = (float)1.0;
  inPutXAxis.Z = (float)0.0;

  Vector3.Cross(ref inPutXAxis, ref zAxis, out xAxis);
  xAxis.Normalize();
  Vector3 yAxis;
  Vector3.Cross(ref zAxis, ref xAxis, out yAxis);

  rotation.M11 = xAxis.X;
  rotation.M21 = yAxis.X;
  rotation.M31 = zAxis.X;
  rotation.M41 = (float)0;

  rotation.M12 = xAxis.Y;
  rotation.M22 = yAxis.Y;
  rotation.M32 = zAxis.Y;
  rotation.M42 = (float)0;

  rotation.M13 = xAxis.Z;
  rotation.M23 = yAxis.Z;
  rotation.M33 = zAxis.Z;
  rotation.M43 = (float)0;

  rotation.M14 = (float)0;
  rotation.M24 = (float)0;
  rotation.M34 = (float)0;
  rotation.M44 = (float)1;
}

public Vector3 GetDirection() {
  return (rotation.Forward);
}

public void SetPositionAndDirection(Vector3 pos, Vector3 zAxisDirection)
{
  position = pos;
  SetDirection(zAxisDirection);
}

public void PointTowards(Vector3 zPointsTo)
{
  Vector3 direction = zPointsTo - position;
  SetDirection(direction);
}

public void PointTowards2(Vector3 zPointsTo)
{
  Vector3 direction = position - zPointsTo;
  SetDirection(direction);
}
  
public void RotateAroundLocalXAxis(float rotx) // pitch up or down
{
  Matrix rotMatrix = Matrix.CreateRotationX(rotx) * rotation;
  rotation = rotMatrix;
}

public void RotateAroundLocalYAxis(float roty) // rotate left/right
{
  Matrix rotMatrix = Matrix.CreateRotationY(roty) * rotation;
  rotation = rotMatrix;
}

public void RotateAroundLocalZAxis(float rotz) // roll
{
  Matrix rotMatrix = Matrix.CreateRotationZ(rotz) * rotation;
  rotation = rotMatrix;
}

public void RotateAroundWorldXAxis(float rotx)
{
  rotation *= Matrix.CreateRotationX(rotx);
}

public void RotateAroundWorldYAxis(float roty)
{
  rotation *= Matrix.CreateRotationY(roty);
}

public void RotateAroundWorldZAxis(float rotz)
{
  rotation *= Matrix.CreateRotationZ(rotz);
}
public void MoveInLocalAxes(float xx, float yy, float zz)
{
  position.X += rotation.M11 * xx + rotation.M21 * yy + rotation.M31 * zz;
  position.Y += rotation.M12 * xx + rotation.M22 * yy + rotation.M32 * zz;
  position.Z += rotation.M13 * xx + rotation.M23 * yy + rotation.M33 * zz;
}
public void MoveInLocalAxes(ref Vector3 pos)
{
  MoveInLocalAxes(pos.X, pos.Y, pos.Z);
}
public void MoveInWorldAxes(float xx, float yy, float zz)
{
  position.X += xx;
  position.Y += yy;
  position.Z += zz;
}
public void MoveInWorldAxes(ref Vector3 pos)
{
  position += pos;
}
public Matrix GetAxes() {
  Matrix rot = rotation;
  rot.Translation = position;
  return (rot);
}
public void GetAxes(out Matrix mat) {
  mat = rotation;
  mat.Translation = position;
}

  public Vector3 GetPosition() { return(position); }
  public Matrix GetRotation() { return(rotation); }
  public Vector3 GetEyePosition() { return(position); }
  public Vector3 GetCameraUp() { return(rotation.Up); }
  public Vector3 GetCameraRight() { return(rotation.Right); }
  
  // The view matrix is not store by this camera class, it is just calculated from the position + rotation each time its queried
  public Matrix GetViewMatrix()
  {
    return Matrix.CreateLookAt(position, position + rotation.Forward, rotation.Up);
  }

  public Matrix GetProjectionMatrix()
  {
    return(ProjectionMatrix);
  }

  public Matrix GetViewProjectionMatrix()
  {
    return (GetViewMatrix() * ProjectionMatrix);
  }

  // ##################################################################################
  // User input - reads the first gamepad and moves / rotates the camera
  // ##################################################################################

  public void UpdateUserInputAndPosition()
  {
    float accelerationMultiplier = (float)0.20;
    float up = (float)0.0;
    float sideways = (float)0.0;

    float fovSpeed = 1.0f;

    float forwardMomentum = 1.0f * accelerationMultiplier;
    float sidewardsAndUpMomentum = 1.0f * (accelerationMultiplier * 0.5f);

    GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);
    
    RotateAroundLocalXAxis(gamePadState.ThumbSticks.Right.Y * -rotationSpeed * fovSpeed); // pitch up/down
    RotateAroundLocalYAxis(gamePadState.ThumbSticks.Left.X  * -rotationSpeed * fovSpeed); // left/right
    RotateAroundLocalZAxis(gamePadState.ThumbSticks.Right.X * -rotationSpeed * fovSpeed); // roll

    forwardMomentum += gamePadState.Triggers.Right + gamePadState.Triggers.Left; // accelerate with triggers

    if (forwardMovementSpeed < 0) forwardMovementSpeed = 0;

    if (gamePadState.DPad.Down == ButtonState.Pressed)
    {
      sideways = sidewardsAndUpMomentum * (-upDownLeftRightMovementSpeed);
    }
    else if (gamePadState.DPad.Up == ButtonState.Pressed)
    {
      sideways = sidewardsAndUpMomentum * upDownLeftRightMovementSpeed;
    }

    if (gamePadState.DPad.Left == ButtonState.Pressed)
    {
      up = sidewardsAndUpMomentum * (-upDownLeftRightMovementSpeed);
    }
    else if (gamePadState.DPad.Right == ButtonState.Pressed)
    {
      up = sidewardsAndUpMomentum * upDownLeftRightMovementSpeed;
    }
    float hack_scaling = (float)100.0;
    MoveInLocalAxes(up * hack_scaling * forwardMomentum, sideways * hack_scaling * forwardMomentum, gamePadState.ThumbSticks.Left.Y * -forwardMovementSpeed * forwardMomentum * hack_scaling);
  }

  // orbit camera state
  private float orbit_distance;   
  private float orbit_heading;    
  private float orbit_pitch;     

  public void UpdateUserInputAndPosition_HACK_Orbit()
  {
    GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);

    float speed = 0.075f;

    orbit_distance -= gamePadState.ThumbSticks.Left.Y * 0.5f;
    orbit_heading  += gamePadState.ThumbSticks.Right.X * speed;
    orbit_pitch    += gamePadState.ThumbSticks.Right.Y * -speed;
    
    Matrix heading = Matrix.CreateRotationY(orbit_heading);
    Matrix pitch   = Matrix.CreateRotationX(orbit_pitch);
    rotation = pitch * heading;
    position = Vector3.Transform(Vector3.Backward * orbit_distance, rotation);
  }

  
}
}
