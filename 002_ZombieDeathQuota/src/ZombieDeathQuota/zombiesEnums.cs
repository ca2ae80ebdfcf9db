/*
 * Defines the shared enums for kinds of zombie, the behaviour states a zombie can be in, and the
 * byte codes stored per level block, where block codes sit in the low five bits and a higher bit
 * marks pickup items.
 */
using Microsoft.Xna.Framework;

namespace ZombieDeathQuota
{
    public enum ZombieTypes { NotSet = 0, GreenRunner, RedJumper, GhostDog }
    public enum ZombieStates
    {
        NotSet = 0,
        //states that can be set when spawning a zombie
        InitialState_StandingStill,InitialState_Wandering, InitialState_Sunbathing,
        //full states
        Wandering, Resting, Interested_TurningToLook,
        //attacks
        Attacking, Hit_GetKnockedBack, Hit_GetKnockedDown, DeadAtRestingPlace, Attacking_Punch,
        Attacking_JumpingAttack, Attacking_Teleport,

        //ghost dog stuff
        Crawling, Crawling_ReachExplode, Sitting, SittingAttack, Taunt,
        /// <summary>
        /// Walking and Jumping reuse InitialState_Wandering's value 2, so comparisons cannot tell
        /// the three apart and a switch may list only one.
        /// </summary>
        Walking = InitialState_Wandering, Jumping = InitialState_Wandering,

    }
    public enum ZombieLevelBlockTypeLookup : byte
    {
        //most significant flags
        SpatialLookup_Empty = 0,

        //mainCollisionShapeDepends
        Empty = 0,

        PlainBlockPattern = 1,
        
        /// <summary>
        /// Materials take codes 1 to 31, and each _NoSpawn variant is its own code rather than a
        /// bit added to its base material, e.g. Sandstone 6 versus 27.
        /// </summary>
        MudAndGrass = 0b0000_0101,
        Mud = 0b0000_0011,
        ThatchRoofing = 0b0000_0010,
        RoofTiles = 0b0000_1101,
        GreyCobbles = 0b0000_0100,
        WoodenPlanks = 0b0000_1111,
        Sand = 0b0000_1001,
        Bark = 0b0000_0111,
        Leaves = 0b0000_1011,
        Sandstone = 0b0000_0110,
        LogCabin = 0b0000_1000,
        PlainStone = 0b0000_1010,
        BrownCobbles = 0b0000_1100,
        WoodenCrate = 0b0000_1110,
        GreyMetalCase= 0b0001_0000,
        WoodChip = 0b0001_0001,
        RustyMetalCrate= 0b0001_0010,
        SmoothRedBrick = 0b0001_0100,
        SandstonePaving = 0b0001_0101,
        SmoothSandstoneBrick = 0b0001_0110,
        MetalGrate = 0b0001_0111,
        RoughRedBrick = 0b0001_1000,
        
        Sandstone_NoSpawn = 0b0001_1011,
        PlainStone_NoSpawn = 0b0001_1100,
        MudAndGrass_NoSpawn = 0b0001_1101,
        WoodenPlanks_NoSpawn = 0b0001_1110,
        SandstonePaving_NoSpawn = 0b0001_1111,

        //other bit flags
        RemovablePickupItem = 0b0100_0000,
        /// <summary>
        /// Bit 64 lies above every block code, so it combines with one, e.g. Mud 3 | 64 = 67.
        /// </summary>
        PickupItem = RemovablePickupItem,
    }
}
