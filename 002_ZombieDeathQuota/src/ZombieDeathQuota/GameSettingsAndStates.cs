/*
 * Builds a fixed table of 24 badge definitions once, in the static constructor, and returns them
 * by enum value or by index. Each InitBadge call converts its BadgeName to an int and initialises
 * the pre-created Badges object in that slot. It passes the badge's artwork, popup title, card
 * text and scale, award description and unlock bonus text. Lookups clamp their index into range
 * instead of throwing, so callers always get some definition back.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using LanmeLin;


namespace ZombieDeathQuota
{
	/// <summary>
	/// This is a pretty loosely based on singleton class for use in observing and controlling some key game states
	/// It is a static class holding the badge award definitions.
	/// </summary>
	public static class GameSettingsAndStates
	{
		/// <summary>
		/// Length is fixed at 24 by the static constructor; NumBadgeAwards reads it.
		/// </summary>
		private static Badges[] badgeAwards;
		public static int NumBadgeAwards { get { return badgeAwards.Length; } }

		static GameSettingsAndStates()
		{
			// Every slot gets an object before InitBadges runs, because InitBadge calls Initialise
			// on the existing entry rather than storing a new one; a slot that no InitBadge call
			// targets keeps a default Badges.
			badgeAwards = new Badges[24];
			for (int i = 0; i < badgeAwards.Length; i++)
			{
				badgeAwards[i] = new Badges();
			}
			// Must come after the array set-up above, since InitBadge indexes into it.
			Intialise();
		}

		#region Initialisation and Resetting

		static void Intialise()
		{
			InitBadges();
		}

		static void InitBadges()
		{
			// just doing this in sequential order.  Could use for loops, but finding hardcoding clearer.
			// PASSING IN   BadgeName badge, where to draw on card, sprite name, "Description of Award", "Unlock Bonus String"

			// START GENERAL BADGES

			InitBadge(BadgeName.MildExterminator, BadgeGraphicsNames.BloodyStar, "Mild Exterminator",
				"       Mild\nExterminator", 0.65f,
				"Kill 200 zombies overall.", "Unlock Start Extra: Hyper Speed 1", true);
			// The arguments run: enum value, artwork, popup title, card text with its own line
			// breaks and padding spaces, scale for that card text, award description, unlock bonus
			// text, and the unlocked flag, which every call here passes as true.
			InitBadge(BadgeName.DeathMaster, BadgeGraphicsNames.SuperBloodyStar, "Death Master",
				" Death\nMaster", 0.91f,
				"Kill 500 zombies overall.", "Unlock Start Extra: Hyper Speed 2", true);
			

			//////////////////    Single Player Badges \\\\\\\\\\\\\\\\\\\\\\\\\\\\\\
			InitBadge(BadgeName.UseOnlyMachineGun, BadgeGraphicsNames.BloodyStar, "Machine Gunner",
				"Machine\nGunner", 1.06f,
				"Use only the machine gun during a level.", "Unlock Start Extra: Machine Gun", true);
            // A single space stands for no unlock bonus.
            InitBadge(BadgeName.MachineRampage, BadgeGraphicsNames.MultiPartStar, "Rapid Fire",
				"Rapid\n Fire", 1.0f,
				"Kill 10 zombies in 20 seconds with the machine gun.", " ", true);
            InitBadge(BadgeName.UseOnlyShotgun, BadgeGraphicsNames.BloodyStar, "Shotgun Massacre",
				" Shotgun\nMassacre", 0.9f,
				"Use only the shotgun during a level.", "Unlock Start Extra: Shotgun", true);
            InitBadge(BadgeName.Pull, BadgeGraphicsNames.MultiPartStar, "Pull",
				"Pull", 1.0f,
				"Blast the head off a zombie mid flight using the shotgun.", " ", true);
            InitBadge(BadgeName.SharpShooter_N_PerRound, BadgeGraphicsNames.BloodyStar, "Sniping Specialist",
				"  Sniping\nSpecialist", 0.83f,
				"Kill 50 zombies with headshots from any weapon in a single game.", "Unlock Start Extra: Rifle", true);
            InitBadge(BadgeName.SharpShooter_WhoaDoubleHeadshot, BadgeGraphicsNames.MultiPartStar, "Double Headshot",
				"  Double\nHeadshot", 0.94f,
				"Kill two zombies simultaneously with headshots using the rifle.", " ", true);
			InitBadge(BadgeName.FlameZombie_10Secs, BadgeGraphicsNames.MultiPartStar, "Death Metal Zombie",
				"    Death\nMetal Zombie", 0.71f,
				"Keep flaming zombies for 20 seconds.", "Unlock Start Extra: Flamethrower", true);
			InitBadge(BadgeName.FlameZombie_20Secs, BadgeGraphicsNames.MultiPartStar, "Music to my ears",
				"Music to\nmy ears", 0.99f,
				"Keep flaming zombies for 40 seconds.",  " ", true);
            InitBadge(BadgeName.FlameGrilled, BadgeGraphicsNames.MultiPartStar, "Flame Grilled",
				" Flame\nGrilled", 0.99f,
				"Get 5 zombies burning simultaneously.", " ", true);
            InitBadge(BadgeName.UnnecessaryViolence, BadgeGraphicsNames.BloodyStar, "Unnecessary Violence",
				"Unnecessary\n   Violence", 0.72f,
				"Shoot, flame and blow up a single zombie.", " ", true);
            InitBadge(BadgeName.LoseNoHealth, BadgeGraphicsNames.MultiPartStar, "Healthy",
				"Healthy", 1.0f,
				"Do not take any damage.", "Unlock Start Extra: 2 First Aid Packs", true);
			InitBadge(BadgeName.Grenade_MultiHit_5_Zombies, BadgeGraphicsNames.MultiPartStar, "Explosives Expert",
				"Explosives\n   Expert", 0.82f,
				"Blow up 5 zombies simultaneously.", "Unlock Start Extra: 12 Grenades", true);
            InitBadge(BadgeName.Rampage, BadgeGraphicsNames.BloodyStar, "Rampage",
				"Rampage", 1.0f,
				"Kill 20 zombies in 20 seconds.", " ", true);
            InitBadge(BadgeName.Accuracy, BadgeGraphicsNames.MultiPartStar, "Ammo Miser",
				"Ammo\nMiser", 1.0f,
				"Keep accuracy above 95% on any level.", " ", true);
            InitBadge(BadgeName.Explorer, BadgeGraphicsNames.BloodyStar, "Explorer",
				"Explorer", 0.93f,
				"Find a hard to reach item perched high.", " ", true);
            InitBadge(BadgeName.SharpShooter_Lifetime, BadgeGraphicsNames.SuperBloodyStar, "The Sniper",
				"  The\nSniper", 1.0f,
				"Kill 500 zombies overall with headshots using any weapon.", " ", true);
            InitBadge(BadgeName.GrenadeMoreThan_N_Zombies_Lifetime, BadgeGraphicsNames.SuperBloodyStar, "Grenadier",
				"Grenadier", 0.82f,
				"Blow up 500 zombies overall.", " ", true);
            InitBadge(BadgeName.Incinerator_Lifetime, BadgeGraphicsNames.SuperBloodyStar, "Incinerator",
				"Incinerator", 0.72f,
				"Set alight 500 zombies overall.", "Unlock Start Extra: Hyper Silly", true);
			// There are 24 InitBadge calls for 24 slots, so every slot is filled only if each
			// BadgeName used maps to a distinct value from 0 to 23.
			InitBadge(BadgeName.AllComplete, BadgeGraphicsNames.ShinyStar, "Complete",
				"Complete", 1.0f,
				"Finish all 13 levels.", "Unlock Start Extra: Jetpack that is usually available in level 7", true);
			InitBadge(BadgeName.AllCompleteGold, BadgeGraphicsNames.ShinyStar, "Complete Gold",
				"Complete\n   Gold", 0.97f,
				"Finish every level to Gold standard.", "Unlock Start Extra: Full firearm load out", true);
			// The escaped quotes put the word Complete in quotation marks in the description.
			InitBadge(BadgeName.Get_10_Badges, BadgeGraphicsNames.ShinyStar, "Ten Badges",
				"  Ten\nBadges", 1.0f,
				"Get 10 badges one of which must be \"Complete\".", "Unlock Start Extra: Full firearm load out", true);
			InitBadge(BadgeName.UltimateMaster, BadgeGraphicsNames.ShinyStar, "Ultimate Master",
				"Ultimate\n Master", 0.97f,
				"Get all other badges.", "Unlock Start Extra: Full load out", true);
		}

		static void InitBadge(BadgeName badge, BadgeGraphicsNames badge_picture, string text_popup_award, string text_badge, float text_badge_scale, string text_descriptionOfAward, string text_descriptionOfUnlockBonus, bool has_been_unlocked)
		{
			int i_badge_int = (int)badge;
			// Out-of-range enum values are clamped onto the first or last slot and overwrite
			// whatever definition that slot held; for example, 30 lands in slot 23.
			if (i_badge_int < 0) i_badge_int = 0;
			if (i_badge_int >= NumBadgeAwards) i_badge_int = NumBadgeAwards - 1;
			badgeAwards[i_badge_int].Initialise(badge, badge_picture, text_popup_award, text_badge, text_badge_scale, text_descriptionOfAward, text_descriptionOfUnlockBonus, has_been_unlocked);
		}
		#endregion

		#region Get Stuff Methods
		public static Badges GetBadgeAwards(BadgeName badge) { return GetBadgeAwards((int)badge); }
		public static Badges GetBadgeAwards(int i)
		{
			// Uses the same clamping as InitBadge: -1 returns slot 0 and 24 returns slot 23, so a
			// bad index yields the wrong badge rather than an exception.
			if (i < 0) i = 0;
			if (i >= NumBadgeAwards) i = NumBadgeAwards - 1;
			return badgeAwards[i];
		}
		#endregion

	}//end of gamesettingsandstates
}
