using LanmeLin;


namespace ZombieDeathQuota
{
    /// <summary>
    /// The dispenser of CubeEmitterInstances: every CubeEmitterInstanceList takes its emitters from here and gives
    /// them back when they have played out, so no emitter is made or thrown away during gameplay.
    /// Built on LanmeLin's ItemDispenser2, which makes more when it runs dry, so a caller never gets null.
    /// </summary>
    public static class ParticleManager
    {
        /// <summary>
        /// The number of emitters made before the game starts; should more be playing at once, the dispenser makes
        /// another 100 whenever it runs dry
        /// </summary>
        const int NumEmittersToPreCache = 400;


        static ParticleManager()
        {
            ItemDispenser2<CubeEmitterInstance>.InitiliseItemDispenser(CreateCubeEmitterInstance);
        }


        private static CubeEmitterInstance CreateCubeEmitterInstance()
        {
            return new CubeEmitterInstance();
        }


        #region Dispenser

        /// <summary>
        /// Makes the emitters up front, at start up, so the first explosions don't allocate
        /// </summary>
        public static void PreCacheDispenser()
        {
            ItemDispenser2<CubeEmitterInstance>.ExpandDispenserReservesIfNecessary(NumEmittersToPreCache);
        }


        /// <summary>
        /// Hands out a cleared emitter, ready for InitialiseAndPlay
        /// </summary>
        public static CubeEmitterInstance GetItemFromDispenser()
        {
            return ItemDispenser2<CubeEmitterInstance>.DispenseItem();
        }


        /// <summary>
        /// Takes an emitter back; it is cleared so that it is not playing when it is next handed out
        /// </summary>
        public static void ReturnItemToDispenser(CubeEmitterInstance c)
        {
            if (c == null)
                return;

            c.Clear();

            ItemDispenser2<CubeEmitterInstance>.ReturnItem(c);
        }

        #endregion
    }
}
