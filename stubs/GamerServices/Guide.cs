// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.Guide and MessageBoxIcon (the Xbox system guide:
// trial/marketplace, sign-in, invites, message boxes). There is no guide here: it is never visible, the game
// stays a trial unless a test pays for it, an invitation is accepted only by a test's own call, and a message box
// closes at once with no button chosen.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

[assembly: InternalsVisibleTo("ZombieDeathQuota.Tests")]

namespace Microsoft.Xna.Framework.GamerServices
{
	public enum MessageBoxIcon
	{
		Warning,
	}

	public static class Guide
	{
		static bool paid;

		/// <summary>True (unpaid) unless a test has called SetPaidForTests(true); SimulateTrialMode forces it true.</summary>
		public static bool IsTrialMode
		{
			get { return !paid || SimulateTrialMode; }
		}

		public static bool SimulateTrialMode { get; set; }

		public static bool IsVisible
		{
			get { return false; }
		}

		/// <summary>Only a test's own call makes the game paid; nothing in the game reaches this.</summary>
		internal static void SetPaidForTests(bool is_paid)
		{
			paid = is_paid;
		}

		/// <summary>Only a test's own call accepts an invitation, for a gamer signed in on this machine, to the session of
		/// another machine's view; NetworkSession.InviteAccepted is raised on the next GamerServicesComponent.Update.</summary>
		internal static void AcceptInviteForTests(SignedInGamer gamer, NetworkSession inviting_view)
		{
			NetworkSession.AcceptInvite(gamer, inviting_view);
		}

		/// <summary>There is no marketplace: nothing is bought.</summary>
		public static void ShowMarketplace(PlayerIndex player)
		{
		}

		/// <summary>Sign-in follows the connected pads (Gamer.SignedInGamers): there is no pane to show.</summary>
		public static void ShowSignIn(int pane_count, bool online_only)
		{
		}

		public static void ShowGameInvite(PlayerIndex player, IEnumerable<Gamer> recipients)
		{
		}

		/// <summary>Completes at once as a box dismissed with no button chosen; the callback runs before this returns.</summary>
		public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focus_button,
			MessageBoxIcon icon, AsyncCallback callback, object state)
		{
			TaskCompletionSource<int?> box = new TaskCompletionSource<int?>(state);
			box.SetResult(null);
			if (callback != null)
			{
				callback(box.Task);
			}
			return box.Task;
		}
	}
}
