// How the play tests get into a level (the menus, as a player does) and put a zombie or a pickup where a test needs it
// (through the game's own MonsterManager and PickupManager, on the game thread).
namespace ZombieDeathQuota.Tests.Play
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Xunit;
    using ZombieDeathQuota;
    using ZombieDeathQuota.Tests.Harness;

    static class Play
    {
        /// <summary>From the title: A to the main menu (Single Player highlighted).</summary>
        public static void OpenMainMenu(GameHarness game)
        {
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("MainMenuScreen"));
        }

        /// <summary>From the title: Single Player, the level slider down to 1 and up to the level, Begin Level; runs
        /// until the level's intro panel has gone and the player has the controls.</summary>
        public static void StartLevel(GameHarness game, int level = 1)
        {
            OpenMainMenu(game);
            StartLevelFromMainMenu(game, level);
        }

        /// <summary>From the main menu with Single Player highlighted.</summary>
        public static void StartLevelFromMainMenu(GameHarness game, int level = 1)
        {
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("LevelSelectScreen"));
            ChooseLevelAndBegin(game, level);
            RunPastIntro(game);
        }

        /// <summary>From the title: Two Player Co-op, pad 2 joins, player one begins the level.</summary>
        public static void StartCoopLevel(GameHarness game, int level = 1)
        {
            OpenMainMenu(game);
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("PlayerSelectScreen"));
            game.Tap(Buttons.A, 2);
            game.Run(10);
            ChooseLevelAndBegin(game, level);
            RunPastIntro(game);
        }

        static void ChooseLevelAndBegin(GameHarness game, int level)
        {
            // the slider remembers the last level chosen
            for (int i = 0; i < 6; i++)
            {
                game.Tap(Buttons.DPadLeft);
            }

            for (int i = 1; i < level; i++)
            {
                game.Tap(Buttons.DPadRight);
            }

            game.Tap(Buttons.A);
            Assert.True(game.RunUntilTop("GameplayScreen", 600));
        }

        public static void RunPastIntro(GameHarness game)
        {
            Assert.True(game.RunUntil(() => World.aiMasterBrain.LevelIntroTextHasFinishedShowing(), 300));
        }

        /// <summary>A zombie standing on the ground in the player's line of fire, facing the player; its head is at
        /// the player's eye height, so a shot straight ahead hits the head.</summary>
        public static MonsterZombie PlaceZombie(GameHarness game, Dela player, float distance, ZombieTypes type,
                                                ZombieStates state = ZombieStates.InitialState_StandingStill, float to_the_right = 0f)
        {
            return game.OnGameThread(() =>
            {
                Vector3 ahead = player.GetDirection();
                ahead.Y = 0;
                ahead.Normalize();

                Vector3 feet = player.GetPosition() + ahead * distance + Vector3.Cross(ahead, Vector3.Up) * to_the_right;
                feet.Y -= 1.7f;

                int slot = Array.FindIndex(MonsterManager.zombies, z => z.IsActive == false);
                MonsterManager.AddZombieToWorld(new CanvasInt3(feet), state, type, (float)Math.Atan2(-ahead.X, -ahead.Z));

                MonsterZombie zombie = MonsterManager.zombies[slot];
                zombie.position = feet;
                zombie.positionLastFrame = feet;
                return zombie;
            });
        }

        /// <summary>A pickup in the cube the player stands in, forward of the player by this many metres.</summary>
        public static void PlacePickup(GameHarness game, Dela player, PickupItemNames item, float forward = 0f)
        {
            game.OnGameThread(() =>
            {
                Vector3 at = player.GetPosition() + player.GetDirection() * forward;
                at.Y -= 1.2f;
                CanvasInt3 cube = new CanvasInt3(at);
                Assert.True(World.pickupManager.AddPickupToWorld(item, cube.iX, cube.iY, cube.iZ));
            });
        }
    }
}
