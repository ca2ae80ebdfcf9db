namespace ZombieDeathQuota
{
	/// <summary>
	/// The player's hand-to-hand moves; NotSet when no move's hit box is active.
	/// </summary>
	public enum CombatMoveNames
	{
		NotSet,
		Punch,
		Push,
		GrenadePunch,
	}
}
