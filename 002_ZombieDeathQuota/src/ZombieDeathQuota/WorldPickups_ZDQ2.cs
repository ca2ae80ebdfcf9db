using Microsoft.Xna.Framework;
using LanmeLin;

namespace ZombieDeathQuota
{
    public static partial class World
    {
        private static void AddLevelSpecificMiscPickupLocations_ZDQ2(WorldLevelName level)
        {
        }

        private static void AddStandardPickupLocations_Levels_ZDQ2(WorldLevelName level)
        {
            World.PopulateWorldWithItems_ZDQ2_BiohazardPlusExtra(PlayerBadgesLevelsScoringAndSettings.standardPickupLocations);
        }

        public static void PopulateWorldWithItems_ZDQ2_BiohazardPlusExtra(params CanvasInt3[] pickup_locations)
        {
            int num_pickups = pickup_locations.Length;

            if (num_pickups <= 0) return;


            // create a random bool list, this will determin if there is something on a location
            RandomBoolList random_bool_list = new RandomBoolList(num_pickups, 18);
            PickupItemNames health_item_to_lay_down = PickupItemNames.Heatlh_FirstAidPack;

            for (int loop = 0; loop < num_pickups; loop++)
            {
                if (random_bool_list[loop])
                {
                    // occupy that spot
                    pickupManager.AddPickupToWorld(PickupItemNames.BioHazard, pickup_locations[loop]);

                    // one in three occupied pickup locations has a bonus
                    if (GenerateRandom.Chance_OneOutOf(3))
                    {
                        //  first aid 40%
                        //  40% grenades
                        //  20% ammo

                        float random_value = GenerateRandom.Float();

                        if (random_value < 0.4f)
                        {
                            health_item_to_lay_down = PickupItemNames.Heatlh_FirstAidPack;
                        }
                        else if (random_value < 0.8f)
                        {
                            health_item_to_lay_down = PickupItemNames.Grenades;
                        }
                        else
                        {
                            health_item_to_lay_down = PickupItemNames.Ammo;
                        }


                        CanvasInt3 bonus_location = pickup_locations[loop];
                        bonus_location.iY += 1;

                        pickupManager.AddPickupToWorld(health_item_to_lay_down, bonus_location);
                    }
                }
            }
        }
    }
}
