/*
 * Holds the result of a cube-picking query: whether a cube was hit, which cube, which face
 * neighbour may be added and where, and the hit point.
 */
using Microsoft.Xna.Framework;
using ZombieDeathQuota;

namespace ZombieDeathQuota
{
    public struct CDSnappingCollision
    {
        public bool haveValidSelectedCube;
        public CanvasInt3 selectedCube;
        public CD_CubeFace haveValidSelectedNeighbourToAdd;
        public CanvasInt3 selectedNeighbourToAdd;
        public Vector3 collisionPoint;

        public void Clear()
        {
            haveValidSelectedCube = false;
            selectedCube = new CanvasInt3();
            haveValidSelectedNeighbourToAdd = CD_CubeFace.NoValidNeighbour;
            selectedNeighbourToAdd = new CanvasInt3();
            collisionPoint = new Vector3();
        }

        public bool HaveValidNeighbouringCube()
        {
            // Valid only when the face is neither NoValidNeighbour nor NotSet, so a struct that
            // has just been cleared reports false.
            return haveValidSelectedNeighbourToAdd != CD_CubeFace.NoValidNeighbour && !(haveValidSelectedNeighbourToAdd == CD_CubeFace.NotSet);
        }
    }
}
