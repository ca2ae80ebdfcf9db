/*
 * Groups one player's persistent data: a user settings block, a block of badge flags and six
 * per-level records. SaveDataToFile and LoadDataFromFile pass these parts through a BinaryWriter
 * or BinaryReader in one fixed order, so each part's Save and Load must stay mirror images or
 * every later field is misread. The badge methods map each BadgeName to its flag in the badge
 * block, either setting it once or reading it. The level methods scan the level records' finished
 * flags to pick which level to offer.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

using LanmeLin;

using System.IO;

namespace ZombieDeathQuota
{
	public class PlayerSavedSettings
	{
		/// <summary>
		/// savesBadgesEtc holds the per-badge flags that the two switch methods below read and
		/// write.
		/// </summary>
		public PlayerSaves_FileVersionUserSettings savesUserSettings;
		public PlayerSaves_BadgeData savesBadgesEtc;
		/// <summary>
		/// Six entries, indexed by zero-based level; the literals 5 and 6 in the level methods
		/// below assume this length.
		/// </summary>
		public PlayerSaves_LevelData[] savesLevels;

		public PlayerSavedSettings()
		{
			savesUserSettings = new PlayerSaves_FileVersionUserSettings();
			savesBadgesEtc = new PlayerSaves_BadgeData();
			savesLevels = new PlayerSaves_LevelData[6];
			for (int i = 0; i < savesLevels.Length; i++)
			{
				savesLevels[i] = new PlayerSaves_LevelData();
			}
			// Runs after every part exists, so each part starts from its default values before any
			// load.
			ClearToDefaults();
		}

		public void ClearToDefaults()
		{
			savesUserSettings.ClearDefaultSettings();
			savesBadgesEtc.ClearDefaultSettings();
			for (int i = 0; i < savesLevels.Length; i++)
			{
				savesLevels[i].ClearDefaultSettings();
			}
		}

		/// <summary>
		/// Only to be used if valid file already (obviously!) Called from UniversalSavedSettings.cs
		/// Saves in the same order as LoadDataFromFile!!!    
		/// </summary>
		/// <param name="fileStream"></param>
		/// <returns></returns>
		public bool SaveDataToFile(BinaryWriter fileStream)
		{
			// The order is settings, badges, then levels 0 to 5, and LoadDataFromFile reads in
			// exactly this order; the method returns true unconditionally without checking the
			// parts' Save calls.
			savesUserSettings.Save(fileStream);
			savesBadgesEtc.Save(fileStream);
			for (int i = 0; i < savesLevels.Length; i++)
			{
				savesLevels[i].Save(fileStream);
			}
			return true;
		}


		/// <summary>    
		/// called from LocalPlayerManager.cs    
		/// You have to load in the same order as you saved!!!         
		/// </summary>    
		/// <param name="fileStream"></param>    
		/// <returns></returns>    
		public bool LoadDataFromFile(BinaryReader fileStream)
		{
			// Reads back in the order SaveDataToFile wrote; reordering either side shifts every
			// following field.
			savesUserSettings.Load(fileStream);
			savesBadgesEtc.Load(fileStream);
			for (int i = 0; i < savesLevels.Length; i++)
			{
				savesLevels[i].Load(fileStream);
			}
			return true;
		}

		/// <summary>
		/// Check-and-set: returns true only on the first call for a badge and marks it awarded, so
		/// callers can show each award once; later calls, and BadgeName values without a case,
		/// return false and change nothing.
		/// </summary>
		public bool BadgeAwarded_CheckHasNotAlreadyBeenAwarded(BadgeName badge)
		{
			switch (badge)
			{
				case BadgeName.FlameZombie_10Secs:
					if (!savesBadgesEtc.badge_FlameZombie_10Secs)
					{
						savesBadgesEtc.badge_FlameZombie_10Secs = true; return true;
					}
					break;
				case BadgeName.FlameZombie_20Secs:
					if (!savesBadgesEtc.badge_FlameZombie_20Secs)
					{
						savesBadgesEtc.badge_FlameZombie_20Secs = true; return true;
					}
					break;
				case BadgeName.FlameGrilled:
					if (!savesBadgesEtc.badge_FlameGrilled)
					{
						savesBadgesEtc.badge_FlameGrilled = true; return true;
					}
					break;
				case BadgeName.Incinerator_Lifetime:
					if (!savesBadgesEtc.badge_Incinerator_Lifetime)
					{
						savesBadgesEtc.badge_Incinerator_Lifetime = true; return true;
					}
					break;
				case BadgeName.UseOnlyShotgun:
					if (!savesBadgesEtc.badge_UseOnlyShotgun)
					{
						savesBadgesEtc.badge_UseOnlyShotgun = true; return true;
					}
					break;
				case BadgeName.Pull:
					if (!savesBadgesEtc.badge_Pull)
					{
						savesBadgesEtc.badge_Pull = true; return true;
					}
					break;
				case BadgeName.SharpShooter_N_PerRound:
					if (!savesBadgesEtc.badge_SharpShooter_N_PerRound)
					{
						savesBadgesEtc.badge_SharpShooter_N_PerRound = true; return true;
					}
					break;
				case BadgeName.SharpShooter_WhoaDoubleHeadshot:
					if (!savesBadgesEtc.badge_SharpShooter_WhoaDoubleHeadshot)
					{
						savesBadgesEtc.badge_SharpShooter_WhoaDoubleHeadshot = true; return true;
					}
					break;
				case BadgeName.SharpShooter_Lifetime:
					// Here the field name differs from the enum name, as it also does for
					// MachineRampage, so when editing keep both switches pointing at the same
					// field.
					if (!savesBadgesEtc.badge_SharpShooter_LifetimeKills)
					{
						savesBadgesEtc.badge_SharpShooter_LifetimeKills = true; return true;
					}
					break;
				case BadgeName.UseOnlyMachineGun:
					if (!savesBadgesEtc.badge_UseOnlyMachineGun)
					{
						savesBadgesEtc.badge_UseOnlyMachineGun = true; return true;
					}
					break;
				case BadgeName.MachineRampage:
					if (!savesBadgesEtc.badge_MachineGunRampage)
					{
						savesBadgesEtc.badge_MachineGunRampage = true; return true;
					}
					break;
				case BadgeName.AllComplete:
					if (!savesBadgesEtc.badge_AllComplete)
					{
						savesBadgesEtc.badge_AllComplete = true; return true;
					}
					break;
				case BadgeName.AllCompleteGold:
					if (!savesBadgesEtc.badge_AllCompleteGold)
					{
						savesBadgesEtc.badge_AllCompleteGold = true; return true;
					}
					break;
				case BadgeName.UnnecessaryViolence:
					if (!savesBadgesEtc.badge_UnnecessaryViolence)
					{
						savesBadgesEtc.badge_UnnecessaryViolence = true; return true;
					}
					break;
				case BadgeName.LoseNoHealth:
					if (!savesBadgesEtc.badge_LoseNoHealth)
					{
						savesBadgesEtc.badge_LoseNoHealth = true; return true;
					}
					break;
				case BadgeName.Grenade_MultiHit_5_Zombies:
					if (!savesBadgesEtc.badge_Grenade_MultiHit_5_Zombies)
					{
						savesBadgesEtc.badge_Grenade_MultiHit_5_Zombies = true; return true;
					}
					break;
				case BadgeName.GrenadeMoreThan_N_Zombies_Lifetime:
					if (!savesBadgesEtc.badge_GrenadeMoreThan_N_Zombies_Lifetime)
					{
						savesBadgesEtc.badge_GrenadeMoreThan_N_Zombies_Lifetime = true; return true;
					}
					break;
				case BadgeName.MildExterminator:
					if (!savesBadgesEtc.badge_MildExterminator)
					{
						savesBadgesEtc.badge_MildExterminator = true; return true;
					}
					break;
				case BadgeName.DeathMaster:
					if (!savesBadgesEtc.badge_DeathMaster)
					{
						savesBadgesEtc.badge_DeathMaster = true; return true;
					}
					break;
				case BadgeName.Rampage:
					if (!savesBadgesEtc.badge_Rampage)
					{
						savesBadgesEtc.badge_Rampage = true; return true;
					}
					break;
				case BadgeName.Accuracy:
					if (!savesBadgesEtc.badge_Accuracy)
					{
						savesBadgesEtc.badge_Accuracy = true; return true;
					}
					break;
				case BadgeName.Explorer:
					if (!savesBadgesEtc.badge_Explorer)
					{
						savesBadgesEtc.badge_Explorer = true; return true;
					}
					break;
				case BadgeName.Get_10_Badges:
					if (!savesBadgesEtc.badge_Get_10_Badges)
					{
						savesBadgesEtc.badge_Get_10_Badges = true; return true;
					}
					break;
				case BadgeName.UltimateMaster:
					if (!savesBadgesEtc.badge_UltimateMaster)
					{
						savesBadgesEtc.badge_UltimateMaster = true; return true;
					}
					break;
				default:
					break;
			} // end switch

			return false;
		}

		public bool HasBadgeBeenAwarded(BadgeName badge)
		{
			// Read-only counterpart of the award method; each case must read the same flag that
			// method sets, and values without a case report false.
			switch (badge)
			{
				case BadgeName.FlameZombie_10Secs:
					return savesBadgesEtc.badge_FlameZombie_10Secs;
				case BadgeName.FlameZombie_20Secs:
					return savesBadgesEtc.badge_FlameZombie_20Secs;
				case BadgeName.FlameGrilled:
					return savesBadgesEtc.badge_FlameGrilled;
				case BadgeName.Incinerator_Lifetime:
					return savesBadgesEtc.badge_Incinerator_Lifetime;
				case BadgeName.UseOnlyShotgun:
					return savesBadgesEtc.badge_UseOnlyShotgun;
				case BadgeName.Pull:
					return savesBadgesEtc.badge_Pull;
				case BadgeName.SharpShooter_N_PerRound:
					return savesBadgesEtc.badge_SharpShooter_N_PerRound;
				case BadgeName.SharpShooter_WhoaDoubleHeadshot:
					return savesBadgesEtc.badge_SharpShooter_WhoaDoubleHeadshot;
				case BadgeName.SharpShooter_Lifetime:
					return savesBadgesEtc.badge_SharpShooter_LifetimeKills;
				case BadgeName.UseOnlyMachineGun:
					return savesBadgesEtc.badge_UseOnlyMachineGun;
				case BadgeName.MachineRampage:
					return savesBadgesEtc.badge_MachineGunRampage;
				case BadgeName.AllComplete:
					return savesBadgesEtc.badge_AllComplete;
				case BadgeName.AllCompleteGold:
					return savesBadgesEtc.badge_AllCompleteGold;
				case BadgeName.UnnecessaryViolence:
					return savesBadgesEtc.badge_UnnecessaryViolence;
				case BadgeName.LoseNoHealth:
					return savesBadgesEtc.badge_LoseNoHealth;
				case BadgeName.Grenade_MultiHit_5_Zombies:
					return savesBadgesEtc.badge_Grenade_MultiHit_5_Zombies;
				case BadgeName.GrenadeMoreThan_N_Zombies_Lifetime:
					return savesBadgesEtc.badge_GrenadeMoreThan_N_Zombies_Lifetime;
				case BadgeName.MildExterminator:
					return savesBadgesEtc.badge_MildExterminator;
				case BadgeName.DeathMaster:
					return savesBadgesEtc.badge_DeathMaster;
				case BadgeName.Rampage:
					return savesBadgesEtc.badge_Rampage;
				case BadgeName.Accuracy:
					return savesBadgesEtc.badge_Accuracy;
				case BadgeName.Explorer:
					return savesBadgesEtc.badge_Explorer;
				case BadgeName.Get_10_Badges:
					return savesBadgesEtc.badge_Get_10_Badges;
				case BadgeName.UltimateMaster:
					return savesBadgesEtc.badge_UltimateMaster;
				default:
					return false;
			} // end switch
		}


		internal void CheckForMultiBadgeAwards()
		{
			// Delegates to the badge block.
			savesBadgesEtc.CheckForMultiBadgeAward();
		}

		/// <summary>
		/// Returns the first level index whose finished flag is false, using the co-op flag or the
		/// single-player silver flag; levels 0 and 1 finished and 2 not gives 2. When all six are
		/// finished it falls back to 5, which is also what an unfinished level 5 alone returns.
		/// </summary>
		internal int GetLastLevelZeroBasedNotCompleted_OnlySilver(bool is_two_player_coop)
		{
			// passing out special case where all levels are finished.
			int iFirstIncompleteLevel = 5;

			for (int i = 0; i < savesLevels.Length; i++)
			{
				if (is_two_player_coop)
				{
					if (savesLevels[i].levelFinished_TwoPlayerCoop == false)
					{
						iFirstIncompleteLevel = i; break;
					}
				}
				else
				{
					if (savesLevels[i].levelFinished_Silver == false)
					{
						iFirstIncompleteLevel = i; break;
					}
				}
			} // end for all levels

			return iFirstIncompleteLevel;
		}

		/// <summary>
		/// Works in two passes: the first returns the earliest level not finished (co-op or
		/// silver). Only when all of those are finished does single player go on to the earliest
		/// level without gold; co-op has no gold pass and returns 5. All six at silver with level 3
		/// lacking gold gives 3, and all at gold gives 5.
		/// </summary>
		internal int GetLastLevelZeroBasedNotCompleted_ToSilver_Or_Gold(bool is_two_player_coop)
		{
			// passing out special case where all levels are finished.
			int iFirstIncompleteLevel = 5;

			for (int i = 0; i < savesLevels.Length; i++)
			{
				if (is_two_player_coop)
				{
					if (savesLevels[i].levelFinished_TwoPlayerCoop == false)
					{
						return i;
					}
				}
				else
				{
					if (savesLevels[i].levelFinished_Silver == false)
					{
						return i;
					}
				}
			} // end for

			// Reached only when every level passed the first check.
			if (is_two_player_coop == false)
			{
				// singleplayer
				for (int i = 0; i < savesLevels.Length; i++)
				{
					if (savesLevels[i].levelFinished_Gold == false)
					{
						iFirstIncompleteLevel = i; break;
					}
				}
			} // end

			return iFirstIncompleteLevel;
		}

		/// <summary>
		/// Offers the next level only if it has not yet been finished: current 2 with level 3
		/// unfinished gives 3, but with level 3 finished it stays 2. Index 5 stays 5, and anything
		/// outside 0..5 returns 0.
		/// </summary>
		internal int GetNextLevelZeroBasedNotCompleted(int i_current_level, bool is_two_player_coop)
		{
			if (i_current_level < 0 || i_current_level >= 6)
			{
				return 0; // what else to return 
			}
			else
			{
				if (i_current_level < 5)
				{
					// Co-op progress and single-player silver are tracked separately, so the same
					// index can advance in one mode and not in the other.
					bool next_level_finished = is_two_player_coop ? savesLevels[i_current_level + 1].levelFinished_TwoPlayerCoop : savesLevels[i_current_level + 1].levelFinished_Silver;
					if (next_level_finished == false)
					{
						// next level not started so go with increment
						return i_current_level + 1;
					}
					else
					{
						// cannot increment it
						return i_current_level;
					}
				}
				else
				{
					// cannot increment it
					// probably called in game over state from GameStateManager.cs
					return i_current_level;
				}
			} // end else
		}

	} // end of class PlayerSavedSettings
}
