using System;
using Microsoft.Xna.Framework;
using LanmeLin;

namespace ZombieDeathQuota
{

    internal static class CDHelpers
    {
        public static CD_Direction GetDirection(float v)
        {
            if (v < 0) return CD_Direction.Negative; else return CD_Direction.Positive;
        }

        public static bool IsCloseToZero(float v) { return v < 0.001f && v > -0.001f; }

        public static bool TestTriangleBoundingBox(ref Vector3 v0, ref Vector3 v1, ref Vector3 v2, ref BoundingBox b)
        {

            // Test if the triangle bounding box is inside another bounding box.

            // Compute a plane for the triangle, as well as one additional plane pointing into the direction of the normal
            Plane p0 = new Plane(v0, v1, v2);
            Vector3 pPointInPlane = (v0 + v1 + v2) / 3.0f; //Any point

            Plane p1 = new Plane(v0, v1, v1 + p0.Normal);
            Plane p2 = new Plane(v0, v2, v2 + p0.Normal);
            Plane p3 = new Plane(v1, v2, v2 + p0.Normal);


            // Rule 1 - see if the bounding box intersects the voxel's plane
            if (b.Intersects(p0) != PlaneIntersectionType.Intersecting)
                return false;

            if (!PlaneHelper_IsBoundingBoxIntersectingOrBehindPlane(ref p1, ref pPointInPlane, ref b))
                return false;

            if (!PlaneHelper_IsBoundingBoxIntersectingOrBehindPlane(ref p2, ref pPointInPlane, ref b))
                return false;

            if (!PlaneHelper_IsBoundingBoxIntersectingOrBehindPlane(ref p3, ref pPointInPlane, ref b))
                return false;

            return true;
        }

        public static bool PlaneHelper_IsBoundingBoxIntersectingOrBehindPlane(ref Plane plane, ref Vector3 pointDefinatelyBehind, ref BoundingBox bbox)
        {
            PlaneIntersectionType intersection = plane.Intersects(bbox);
            float distanceBoundingBoxCenterToPlane = plane.DotCoordinate(pointDefinatelyBehind);

            if (intersection == PlaneIntersectionType.Intersecting)
            {
                return true;
            }
            else if (distanceBoundingBoxCenterToPlane < 0)
            { // Behind
                if (intersection == PlaneIntersectionType.Back)
                { //fully behind
                    return true;
                }
            }
            else
            { // Front
                if (intersection == PlaneIntersectionType.Front)
                { //fully in front
                    return true;
                }
            }

            return false;
        }

        public static BoundingBox BoundingBoxHelper_CreateBoundingBoxFromCanvasPosition(int iX, int iY, int iZ)
        {
            Vector3 bbMin = new Vector3(iX, iY, iZ), bbMax = bbMin + Vector3.One;
            return new BoundingBox(bbMin, bbMax);
        }

        internal static bool TestSphereEdgeBoundingBox(ref Vector3 centre, float radius, int ix, int iy, int iz)
        {
            // Test if the voxel is inside a sphere.

            Vector3 boundingBoxCentre = new Vector3(ix + 0.5f, iy + 0.5f, iz + 0.5f); //centre of cube

            // Modify the radius to be smaller, because the radius should be centered on the face of the boundingboxcentre's square, and not touching the outer corners.
            float radiusInner = radius - 0.5f;
            float radiusOuter = radius + 0.5f;

            if (radiusInner < 0) radiusInner = 0;

            // Compare the distance between the two centres and the two radiuses.
            float distanceBetweenCentres = 0;
            Vector3.DistanceSquared(ref centre, ref boundingBoxCentre, out distanceBetweenCentres);

            return (distanceBetweenCentres >= (radiusInner * radiusInner)) && (distanceBetweenCentres < radiusOuter * radiusOuter);     //true == inside
        }

        internal static bool TestSphereFilledBoundingBox(ref Vector3 centre, float radius, int ix, int iy, int iz)
        {
            // Test if the voxel is inside a sphere.

            Vector3 boundingBoxCentre = new Vector3(ix + 0.5f, iy + 0.5f, iz + 0.5f); //centre of cube

            // Modify the radius to be smaller, because the radius should be centered on the face of the boundingboxcentre's square, and not touching the outer corners.
            float radiusInner = radius - 0.5f;
            float radiusOuter = radius + 0.5f;

            if (radiusInner < 0) radiusInner = 0;

            // Compare the distance between the two centres and the two radiuses.
            float distanceBetweenCentres = 0;
            Vector3.DistanceSquared(ref centre, ref boundingBoxCentre, out distanceBetweenCentres);

            return (distanceBetweenCentres < radiusOuter * radiusOuter);     //true == inside
        }

        internal static bool TestSphereBoundingBox(ref Vector3 centre, float radius,int ix,int iy,int iz, bool filled)
        {
            // Test if the voxel is inside a sphere.

            Vector3 boundingBoxCentre = new Vector3(ix+0.5f, iy +0.5f, iz +0.5f); //centre of cube

            // Modify the radius to be smaller, because the radius should be centered on the face of the boundingboxcentre's square, and not touching the outer corners.
            float radiusInner = radius - 0.5f;
            float radiusOuter = radius + 0.5f;

            if (radiusInner < 0) radiusInner = 0;

            // Compare the distance between the two centres and the two radiuses.
            float distanceBetweenCentres = 0;
            Vector3.DistanceSquared(ref centre, ref boundingBoxCentre, out distanceBetweenCentres);
            
            if (filled) return (distanceBetweenCentres < radiusOuter * radiusOuter);     //true == inside
            else return (distanceBetweenCentres >= (radiusInner * radiusInner)) && (distanceBetweenCentres < radiusOuter*radiusOuter);     //true == inside
        }

        public static Vector3 Vec3FloorThenCentre(Vector3 v)
        {
            return new Vector3((float)Math.Floor(v.X) + 0.5f, (float)Math.Floor(v.Y) + 0.5f, (float)Math.Floor(v.Z) + 0.5f);
        }

        public static bool CollisionResponseSelfVsCube(CanvasInt3 worldCube,Vector3 selfPosCentre, Vector3 selfDimensionsRadius, ref Vector3 push)
        {
            // based on axis aligned bounding boxes (AABBs) <<< different to rotated cuboids!
            //assume already know there's collision detection (via spatial hashing and checking the cells the player overlaps)
            // The push vector is the nearest AABB overlap direction which includes the *actual* distance of the overlap
            //

            Vector3 cubeCentre = worldCube.GetCenteOfCubeVec3();

            Vector3 cubeHalfLength = new Vector3(0.5f);
            // cube overlaps (in all three dimensions)... then pushes the smallest overlap height back to cure it

            Vector3 SelfCentreMinusCube = cubeCentre - selfPosCentre;

            Vector3 SelfCentreMinusCubeAbs = GeneralMathsHelpers.Abs(SelfCentreMinusCube);
            SelfCentreMinusCubeAbs -= Vector3.Add(cubeHalfLength, selfDimensionsRadius); // this takes the minkowski sum
            if ((SelfCentreMinusCubeAbs.X < 0) && SelfCentreMinusCubeAbs.Y < 0 && SelfCentreMinusCubeAbs.Z < 0)
            {
                float directionX = (SelfCentreMinusCube.X > 0 ? 1 : -1);
                float directionY = (SelfCentreMinusCube.Y > 0 ? 1 : -1);
                float directionZ = (SelfCentreMinusCube.Z > 0 ? 1 : -1);
                Vector3 pushUnidirectional = new Vector3(SelfCentreMinusCubeAbs.X * directionX, SelfCentreMinusCubeAbs.Y * directionY, SelfCentreMinusCubeAbs.Z * directionZ);
                // Now I have to clamp to whichever is the maximum (closest to zero) 
                Vector3 pushUnidirectionalStf = GeneralMathsHelpers.Abs(pushUnidirectional);
                if (pushUnidirectionalStf.X<=pushUnidirectionalStf.Y && pushUnidirectionalStf.X <= pushUnidirectionalStf.Z)
                {
                    pushUnidirectional.Y = 0;
                    pushUnidirectional.Z = 0;
                    push = pushUnidirectional;
                    return true;
                }
                else if (pushUnidirectionalStf.Y <= pushUnidirectionalStf.X && pushUnidirectionalStf.Y <= pushUnidirectionalStf.Z)
                {
                    pushUnidirectional.X = 0;
                    pushUnidirectional.Z = 0;
                    push = pushUnidirectional;
                    return true;
                }
                else if (pushUnidirectionalStf.Z <= pushUnidirectionalStf.X && pushUnidirectionalStf.Z <= pushUnidirectionalStf.Y)
                {
                    pushUnidirectional.X = 0;
                    pushUnidirectional.Y = 0;
                    push = pushUnidirectional;
                    return true;
                }
            }

            return false;
        }
        public static bool CollisionDetection_SelfVsCube(CanvasInt3 worldCube, Vector3 selfPosCentre, Vector3 selfDimensionsRadius)
        {

            Vector3 cubeCentre = worldCube.GetCenteOfCubeVec3();

            Vector3 cubeHalfLength = new Vector3(0.5f);
            // cube overlaps (in all three dimensions)... then pushes the smallest overlap height back to cure it

            Vector3 SelfCentreMinusCube = cubeCentre - selfPosCentre;

            Vector3 SelfCentreMinusCubeAbs = GeneralMathsHelpers.Abs(SelfCentreMinusCube);
            SelfCentreMinusCubeAbs -= Vector3.Add(cubeHalfLength, selfDimensionsRadius); // this takes the minkowski sum
            if ((SelfCentreMinusCubeAbs.X < 0) && SelfCentreMinusCubeAbs.Y < 0 && SelfCentreMinusCubeAbs.Z < 0)
            {
                return true;
            }

            return false;
        }



        //
        // Suspension calculation

        public static bool CollisionResponseSelfVsCubePushUp(CanvasInt3 worldCube, Vector3 selfPosCentre, float legLength, ref Vector3 push)
        {

            //// Shift the box down slightly, so testing the lower point instead
            selfPosCentre -= new Vector3(0, legLength / 2.0f, 0);
            Vector3 selfDimensionsRadius = new Vector3(0, legLength / 2.0f, 0);

            Vector3 cubeCentre = worldCube.GetCenteOfCubeVec3();

            Vector3 cubeHalfLength = new Vector3(0.5f);


            Vector3 SelfCentreMinusCube = cubeCentre - selfPosCentre;



            Vector3 SelfCentreMinusCubeAbs = GeneralMathsHelpers.Abs(SelfCentreMinusCube);
            SelfCentreMinusCubeAbs -= Vector3.Add(cubeHalfLength, selfDimensionsRadius); // this takes the minkowski sum
            if ((SelfCentreMinusCubeAbs.X < 0) && SelfCentreMinusCubeAbs.Y < 0 && SelfCentreMinusCubeAbs.Z < 0)
            {

                // Only push the suspension up.
                float suspensionPush = -SelfCentreMinusCubeAbs.Y;

                push = new Vector3(0, suspensionPush, 0);
                return true;
            }

            return false;
        }

        //
        // Suspension calculation

        public static bool CollisionResponseSelfVsCubePushUp_Suspension(CanvasInt3 worldCube, Vector3 selfPosCentre, float legLength, ref Vector3 push)
        {

            //// Shift the box down slightly, so testing the lower point instead
            selfPosCentre -= new Vector3(0, legLength / 2.0f, 0);
            Vector3 selfDimensionsRadius = new Vector3(0, legLength / 2.0f, 0);

            Vector3 cubeCentre = worldCube.GetCenteOfCubeVec3();

            Vector3 cubeHalfLength = new Vector3(0.5f);


            Vector3 SelfCentreMinusCube = cubeCentre - selfPosCentre;



            Vector3 SelfCentreMinusCubeAbs = GeneralMathsHelpers.Abs(SelfCentreMinusCube);
            SelfCentreMinusCubeAbs -= Vector3.Add(cubeHalfLength, selfDimensionsRadius); // this takes the minkowski sum
            if ((SelfCentreMinusCubeAbs.X < 0) && SelfCentreMinusCubeAbs.Y <= 0 && SelfCentreMinusCubeAbs.Z < 0)
            {

                // Only push the suspension up.
                float suspensionPush = -SelfCentreMinusCubeAbs.Y;

                suspensionPush = Math.Min(0.23f, suspensionPush);


                push = new Vector3(0, suspensionPush, 0);
                return true;
            }

            return false;
        }
    }
}
