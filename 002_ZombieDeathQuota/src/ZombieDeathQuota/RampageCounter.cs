namespace ZombieDeathQuota
{
    /// <summary>
    /// tick the death count every time someone dies. this will work best when times dont matter, so we can tick the
    /// whole kills in 1 (of 10) frame works much better than with time constraints which would need to cull on approprate emchanisms and it would get complicated
    /// for local splitscreen play (not to mention the playback issues)
    /// 
    /// this is better as a seperate class rather than just keeping the int as is done for your own class - this just allows a more interesting
    /// algorithm as the work is split over 2 objects
    /// </summary>
    public class RampageCounter
    {
        const int NumFramesRecordRampage = 10 * 60;

        int[] deaths;
        int runningTotal;
        int iNextRecord;

        public RampageCounter()
        {
            deaths = new int[NumFramesRecordRampage];
            Reset();
        }

        public void Reset()
        {
            for (int i = 0; i < NumFramesRecordRampage; ++i)
            {
                deaths[i] = 0;
            }
            runningTotal = 0;
            iNextRecord = 0;
        }

        public void AddDeath()
        {
            ++runningTotal;
            ++deaths[iNextRecord];
        }

        public void Update()
        {
            Increment();
            AdjustTotal();
        }

        private void Increment()
        {
            ++iNextRecord;

            if (iNextRecord >= NumFramesRecordRampage)
            {
                iNextRecord = 0;
            }
        }

        private void AdjustTotal()
        {
            runningTotal -= deaths[iNextRecord];
            if (runningTotal < 0) runningTotal = 0;
            
            deaths[iNextRecord] = 0;
        }

        public int GetRunningTotal()
        {
            return runningTotal;
        }
    }
}
