/*
 * Holds the data for one cube: grid coordinates stored as shorts, a cube type, a special type and
 * one short of extra data for that special type. The constructor takes int coordinates and casts
 * each one to short.
 */
namespace ZombieDeathQuota
{
    public class ExpCube
    {
        public short iX;
        public short iY;
        public short iZ;
        public ExCubeType cubeType;
        public SpecialCubeType specialType;
        public short specialExtraData1;


        public ExpCube(int ix, int iy, int iz, ExCubeType cube_type, SpecialCubeType special_type, short special_extra_data1)
        {
            this.iX = (short)ix;
            this.iY = (short)iy;
            this.iZ = (short)iz;
            this.cubeType = cube_type;//dirttype, rock etc
            this.specialType = special_type;
            this.specialExtraData1 = special_extra_data1; //for the heart drop cube: 255 is 255 hearts, 8bits.
        }
    }
}
