// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net enums NetworkSessionType, NetworkSessionState,
// NetworkSessionEndReason and SendDataOptions (only the values the code and the stand-in use).
namespace Microsoft.Xna.Framework.Net
{
	public enum NetworkSessionType
	{
		PlayerMatch,
	}

	public enum NetworkSessionState
	{
		Lobby,
		Playing,
		Ended,
	}

	public enum NetworkSessionEndReason
	{
		HostEndedSession,
		RemovedByHost,
	}

	/// <summary>Ignored here: every packet arrives, in order.</summary>
	public enum SendDataOptions
	{
		Reliable,
		InOrder,
	}
}
