namespace ZombieDeathQuota
{
    /// <summary>
    /// Abstracts away from the hardcoded arrangement of the frames in the table of data.
    /// </summary>
    public static class MonsterAnimFramesMap
    {
 public const int Num_Walk_Frames = 12;
  public const int Num_Run_Frames = 12;
 public const int Num_KnockBack_Frames = 3;
 public const int Num_KnockDown_Frames = 18;
 public const int Num_Attack_Frames = 11;

 public const int Num_Crawling_Frames = 12;
 public const int Num_CrawlingAttack_Frames = 5;
		public const int Num_Sitting_Frames = 6;
 public const int Num_SittingAttack_Frames = 7;


public const int HeadlessIndexOffset = 39;
/// <summary>
 /// 6 Frames played forwards then back, i = 0..10
 /// </summary>
 /// <param name="i"></param>
 /// <returns></returns>
    public static int Idle(int i)
    {
        if (i == 0) return 0; //0
				if (i == 1) return 1; //1 
				if (i == 2) return 2; //2
				if (i == 3) return 3; //3
				if (i == 4) return 4; //4
				if (i == 5) return 5; //5
				if (i == 6) return 4;
				if (i == 7) return 3;
				if (i == 8) return 2;
				if (i == 9) return 1;
				if (10 == i) return 0;
				
				return 0;
    }


      /// <summary>
 /// 12 Frames, i = 0..12
 /// </summary>
 /// <param name="i"></param>
 /// <returns></returns>
    public static int Walk(int i)
    {
				if (i < 0)
				{
						i = 0;
				}
				else
				if (i >= MonsterAnimFramesMap.Num_Walk_Frames)
				{
						i = MonsterAnimFramesMap.Num_Walk_Frames-1;
				}

        // 10, 11, 12, 13 14 15 16 17 18 19 20 >> walk
				// but reverse
				return 20 - (i) - 1;
    }

		/// <summary>
 /// 12 Frames, i = 0..12
 /// </summary>
 /// <param name="i"></param>
 /// <returns></returns>
		public static int Run(int i)
		{
				if (i < 0)
				{
						i = 0;
				}
				else
				if (i >= MonsterAnimFramesMap.Num_Run_Frames)
				{
						i = MonsterAnimFramesMap.Num_Run_Frames-1;
				}

				return 20 + (i);
		}

				/// <summary>
 /// 12 Frames, i = 0..12
 /// </summary>
 /// <param name="i"></param>
 /// <returns></returns>
		public static int Crawl(int i)
		{
				if (i < 0)
				{
						i = 0;
				}
				else
				if (i >= MonsterAnimFramesMap.Num_Crawling_Frames)
				{
						i = MonsterAnimFramesMap.Num_Crawling_Frames-1;
				}

				// from 92 up towards 104
				return 92 + (i);

 
		}
		
		
		/// <summary>
		/// 5 frames, from 104
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
				public static int CrawlingAttack(int i)
				{
						if (i < 0)
						{
								i = 0;
						}
						else
						if (i >= MonsterAnimFramesMap.Num_CrawlingAttack_Frames)
						{
								i = MonsterAnimFramesMap.Num_CrawlingAttack_Frames-1;
						}


						return 104 + i;
				}

		
				
		
		
		/// <summary>
		///  i = 0 - 3 frames, from 91, 104, 105,106, then it meets the others
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
				public static int CrawlingReachOut(int i)
				{
						if (i <= 0)
						{
								return 91;
						}

						if (i == 1)
						{
								return 104;
						}

						if (i == 2)
						{
								return 105;
						}

						return 106;
				}

		// 6 frames, sitting wiggling
				public static int Sitting(int i)
				{
						if (i < 0)
						{
								i = 0;
						}
						else
						if (i >= MonsterAnimFramesMap.Num_Sitting_Frames)
						{
								i = MonsterAnimFramesMap.Num_Sitting_Frames-1;
						}

						return 78 + i;
				}

	  /// <summary>
  /// 7 Frames from 84, falls back to 78 when done
  /// </summary>
  public  static int SittingAttack(int i)
  {
				if (i < 0)
				{
						i = 0;
				}
				else
				if (i >= MonsterAnimFramesMap.Num_SittingAttack_Frames)
				{
						return  78;
				}

				return 84 + i;
  }

/// <summary>
 /// 7 Frames  //From 1
 /// 
 /// Since we now flip frames in Robot Ver - Might look different!
 /// </summary>
 /// <param name="i"></param>
 /// <returns></returns>
    public static int KnockBackRobotVer(int i)
    {
				if (i == 0) i = 4; //0
				else
				if (i == 1) i = 3; //1 
				else
				if (i == 2) i = 2; //2
				else
				if (i == 3) i = 1; //3
				else
				if (i == 4) i = 1; //3
				else
				if (i == 5) i = 2; //4
				else
				if (i == 6) i = 0; //5
				else 
				if (i == 7) i = 4; //6
				else
				i = 4;

				return 32 + i;
    }

    /// <summary>
 /// 18 Frames  from i = 0
 /// 
 /// Robot is Rotatd
 /// </summary>
 /// <param name="i"></param>
 /// <returns></returns>
    public static int KnockDown(int i)
    {
				if (i < 0)
				{
						i = 0;
				}
				else
     if (i >= MonsterAnimFramesMap.Num_KnockDown_Frames)
				{
						i = MonsterAnimFramesMap.Num_KnockDown_Frames-1;
				}
      return 38 + i;
    }


    /// <summary>
 /// 7 Frames  from i = 0 [0,1,2,3,4,5,6]
 /// </summary>
 /// <param name="i"></param>
 /// <returns></returns>
    public static int Attack(int i)
    {
				if (i == 0) i = 0; //0
				else
				if (i == 1) i = 5; //1 
				else
				if (i == 2) i = 6; //2
				else
				if (i == 3) i = 7; //3
				else
				if (i == 4) i = 8; //4
				else
				if (i == 5) i = 9; //5
				else
				if (i == 6) i = 10; //6
				else
				i = 10;

        return 56 + (i);
    }

    /// <summary>
 /// 3 frames in orginal = frames 64, 65, 66
 /// 
 /// Now, up to 8... plus added another 2 to go with original sequence so returns back to index 0
 /// </summary>
 /// <param name="i"></param>
 /// <returns></returns>
    public static int Jump4(int i)

				{
        if (i == 0) i = 71; //0
				else
				if (i == 1) i = 67; //1 
				else
				if (i == 2) i = 68; //2
				else
				if (i == 3) i = 69; //3
				else
				if (i == 4) i = 70; //4
				else
				if (i == 5) i = 71; //5
				else
				if (i == 6) i = 72; //6
				else
				i = 75;
				
				
				return i;
    }

    public static int Interested_TurningToLook(int i)
    {
    
				
						        if (i == 0) return 6; //0
										if (i == 1) return 1; //1 
										if (i == 2) return 7; //2
										if (i == 3) return 1; //3
										return 0;
				
		
    }
	}//ends class map
}
