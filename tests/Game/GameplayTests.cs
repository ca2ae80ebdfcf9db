namespace ZombieDeathQuota.Tests.Game
{
    using System.Collections.Generic;
    using System.Reflection;
    using Microsoft.Xna.Framework;
    using Xunit;
    using ZombieDeathQuota;
    using Levels = ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings;

    /// <summary>Issue 7: particles, grenades and rumble.</summary>
    [Collection("Game statics")]
    public class GameplayTests
    {
        [Fact]
        public void PlayedOutEmittersGoBackToTheDispenserAndAreHandedOutAgainCleared()
        {
            var list = new CubeEmitterInstanceList();
            try
            {
                list.AddEffect_RicochetMud(new Vector3(1, 2, 3));
                CubeEmitterInstance first = list.emitters[0];
                Matrix at = Matrix.CreateTranslation(5, 5, 5);
                for (int frame = 0; frame < 100 && list.HaveActiveParticles(); frame++)
                {
                    list.Update(ref at);
                }
                Assert.False(list.HaveActiveParticles());

                // the next effect gets the same emitter, playing the new effect from its start
                list.AddEffect_BloodSplatter(new Vector3(7, 8, 9));
                Assert.Same(first, list.emitters[0]);
                Assert.Equal(CubeEmitterInstanceName.BloodGunshot, first.emitterType);
                Assert.Equal(new Vector3(7, 8, 9), first.offsetFromZombiePosition);
                Assert.Equal(0, first.currentFrame);
                Assert.False(first.IsReadyToDelete());

                // one still playing when the level is cleared comes back stopped
                list.Update(ref at);
                list.ReturnAllEmitters();
                CubeEmitterInstance again = ParticleManager.GetItemFromDispenser();
                Assert.Same(first, again);
                Assert.True(again.IsReadyToDelete());
                Assert.Equal(CubeEmitterInstanceName.NotSet, again.emitterType);
                Assert.Equal(0, again.currentFrame);
                ParticleManager.ReturnItemToDispenser(again);

                // run dry, the dispenser still hands out emitters
                var taken = new List<CubeEmitterInstance>();
                for (int i = global::LanmeLin.ItemDispenser2<CubeEmitterInstance>.ReservesLeft + 1; i > 0; i--)
                {
                    taken.Add(ParticleManager.GetItemFromDispenser());
                }
                Assert.DoesNotContain(null, taken);
                Assert.Equal(taken.Count, new HashSet<CubeEmitterInstance>(taken).Count);
                taken.ForEach(ParticleManager.ReturnItemToDispenser);
            }
            finally
            {
                list.ReturnAllEmitters();
            }
        }

        [Fact]
        public void AGrenadeHitsWhatIsWithinItsBlastRadiusOnlyInTheFrameItExplodes()
        {
            var grenades = new ActiveAmmoGrenades();
            var at = new Vector3(100, 40, 100);
            Vector3 blast = Vector3.Zero;
            try
            {
                Assert.True(grenades.ThrowGrenade(at, Vector3.Zero));
                Assert.False(grenades.IsExplosionAffecting(at, ref blast));            // in flight: no blast yet

                grenades.CheckForCollisionWithBoxAndExplodeGrenades(new BoundingBox(at - Vector3.One, at + Vector3.One));
                grenades.ResetExplosionStateForThisFrame();
                grenades.UpdateGrenades();
                Assert.True(grenades.IsExplosionActive());

                // 5 units off (radius 6): pushed away from the blast along the ground, and up
                Assert.True(grenades.IsExplosionAffecting(at + new Vector3(3, 0, 4), ref blast));
                Assert.Equal(0.6f, blast.X, 4);
                Assert.Equal(0.45f, blast.Y, 4);
                Assert.Equal(0.8f, blast.Z, 4);

                blast = Vector3.Zero;
                Assert.False(grenades.IsExplosionAffecting(at + new Vector3(0, 0, 6.1f), ref blast));
                Assert.False(grenades.IsExplosionAffecting(at + new Vector3(4.3f, 4.3f, 0), ref blast));  // 6.08 off
                Assert.Equal(Vector3.Zero, blast);

                // the next frame the explosion is over and the grenade is gone
                grenades.ResetExplosionStateForThisFrame();
                grenades.UpdateGrenades();
                Assert.False(grenades.IsExplosionAffecting(at, ref blast));
                Assert.False(grenades.AreAnyGrenadesActive());
            }
            finally
            {
                World.delaPlayer1.ReturnAllParticles();   // the explosion's particles and sound
                AudioManager.ClearSoundPlaylists();
            }
        }

        static float[] SentToPad(string motor)
        {
            return (float[])typeof(RumbleManager).GetField(motor, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        [Fact]
        public void ThePadsStayStillWhileTheRumbleOptionIsOff()
        {
            PlayerSaves_FileVersionUserSettings settings = Levels.savedSettings.savesUserSettings;
            float[] left = SentToPad("padLeftMotorSent"), right = SentToPad("padRightMotorSent");
            GameType game_type = World.gameType;
            try
            {
                World.gameType = GameType.SinglePlayer;
                World.HACK_IsOnGameScreen = true;
                RumbleManager.SetState_IsInGameLevel(true);
                RumbleManager.SetRumbleJoypad(PlayerIndex.One);

                // on: a shotgun shot shakes player one's pad
                settings.rumbleOn = true;
                RumbleManager.AddRumbleForce_Weapon(RumblerType.ShotgunShot);
                RumbleManager.UpdateRumble();
                Assert.Equal(0.7f, left[0]);
                Assert.Equal(0.8f, right[0]);

                // off: the pad stops at once, and new forces do nothing
                settings.rumbleOn = false;
                RumbleManager.AddRumbleForce(RumblerType.HitByZombie);
                RumbleManager.UpdateRumble();
                Assert.Equal(0f, left[0]);
                Assert.Equal(0f, right[0]);

                // back on: nothing felt while off is left over
                settings.rumbleOn = true;
                RumbleManager.UpdateRumble();
                Assert.Equal(0f, left[0]);
                Assert.Equal(0f, right[0]);
            }
            finally
            {
                settings.ClearDefaultSettings();
                World.gameType = game_type;
                World.HACK_IsOnGameScreen = false;
                RumbleManager.SetState_IsInGameLevel(false);
                RumbleManager.SetRumbleJoypad(null);
                RumbleManager.StopAllRumble();
            }
        }
    }
}
