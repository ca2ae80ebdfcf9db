namespace ZombieDeathQuota
{
	/// <summary>
	/// The badges, in the order of GameSettingsAndStates.InitBadges: (int)badge indexes its 24 badge awards.
	/// </summary>
	public enum BadgeName
	{
		MildExterminator = 0,
		DeathMaster = 1,
		UseOnlyMachineGun = 2,
		MachineRampage = 3,
		UseOnlyShotgun = 4,
		Pull = 5,
		SharpShooter_N_PerRound = 6,
		SharpShooter_WhoaDoubleHeadshot = 7,
		FlameZombie_10Secs = 8,
		FlameZombie_20Secs = 9,
		FlameGrilled = 10,
		UnnecessaryViolence = 11,
		LoseNoHealth = 12,
		Grenade_MultiHit_5_Zombies = 13,
		Rampage = 14,
		Accuracy = 15,
		Explorer = 16,
		SharpShooter_Lifetime = 17,
		GrenadeMoreThan_N_Zombies_Lifetime = 18,
		Incinerator_Lifetime = 19,
		AllComplete = 20,
		AllCompleteGold = 21,
		Get_10_Badges = 22,
		UltimateMaster = 23,
	}

	/// <summary>
	/// The star pictures a badge is drawn with (BadgesHelper.GetRectangle).
	/// </summary>
	public enum BadgeGraphicsNames
	{
		BloodyStar,
		ShinyStar,
		SuperBloodyStar,
		MultiPartStar,
	}
}
