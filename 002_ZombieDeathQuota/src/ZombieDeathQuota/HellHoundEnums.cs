namespace ZombieDeathQuota
{
	/// <summary>
	/// Why the hellhound is in the world: Bririnia sad, scaring the player, or attacking.
	/// </summary>
	public enum HellHoundMood
	{
		NotSet,
		BririniaSad,
		HellHoundScare,
		HellhoundAttack,
	}

	/// <summary>
	/// The hellhound's animation.
	/// </summary>
	public enum HellHoundAnimState
	{
		NotSet,
		Howl,
		JumpAttack,
		HitBack,
	}
}
