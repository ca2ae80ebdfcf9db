namespace LanmeLin
{
	/// <summary>
	/// A command registered with the debug console; called when its name is chosen and Enter pressed.
	/// </summary>
	public delegate void DebugConsoleCommandDelegate();

	/// <summary>
	/// The console's windows, in the order the toggle key cycles through them.
	/// </summary>
	public enum DebugConsoleMode
	{
		Inactive,
		Commands,
		Timing,
		Output,
	}

	/// <summary>
	/// The predefined sounds loaded by the debug console.
	/// </summary>
	public enum DebugConsoleSound
	{
		Alert,
		AlienSomething,
		Frequency900,
	}

	/// <summary>
	/// The kinds of value a debug console variable can hold.
	/// </summary>
	public enum DebugConsoleVariableType
	{
		Int,
		Float,
		Bool,
		Graph,
		Colour_HSV,
	}

	/// <summary>
	/// Which side of a curve key (tangent in or out) is being edited.
	/// </summary>
	public enum GPEnumSide
	{
		Left,
		Right,
	}
}
