namespace ZombieDeathQuota.Tests.Game
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Xunit;
    using ZombieDeathQuota;
    using Levels = ZombieDeathQuota.PlayerBadgesLevelsScoringAndSettings;

    /// <summary>Issue 7: particles and grenades.</summary>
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
    }
}
