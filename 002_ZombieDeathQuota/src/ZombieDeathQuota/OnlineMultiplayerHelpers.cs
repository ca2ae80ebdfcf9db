/*
 * Builds network session property sets for the two lobby privacy types and reads the privacy back
 * from a live session. It also decides whether a signed-in gamer may play online and matches
 * gamertags against a session's gamers or a guest's sponsor. The two property getters feed
 * GetLobby. The PlayerIndex overload of the eligibility check resolves the gamer and defers to the
 * SignedInGamer overload.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;


namespace ZombieDeathQuota
{
    public static class OnlineMultiplayerHelpers
    {
        public static NetworkSessionProperties SessionProperties_OpenLobby
        {
            get
            {
                NetworkSessionProperties properties = new NetworkSessionProperties();
                // Each getter builds a new property set on every access, so a caller that edits
                // the result does not affect later calls. Both sets mark the game type as online
                // multiplayer and differ only in the privacy key.
                properties[(int)SPKeys.GameTypeKEY] = (int)SPGameTypes.OnlineMultiplayer;
                properties[(int)SPKeys.LobbyPrivacyKEY] = (int)SPLobbyPrivacy.OpenLobby;
                return properties;
            }
        }
        public static NetworkSessionProperties SessionProperties_FriendsAndInvitesLobby
        {
            get
            {
                NetworkSessionProperties properties = new NetworkSessionProperties();
                properties[(int)SPKeys.GameTypeKEY] = (int)SPGameTypes.OnlineMultiplayer;
                properties[(int)SPKeys.LobbyPrivacyKEY] = (int)SPLobbyPrivacy.FriendsAndInvitesLobby;

                return properties;
            }
        }

        public static NetworkSessionProperties GetLobby(bool friends_and_invites_lobby)
        {
            if (friends_and_invites_lobby)
                return SessionProperties_FriendsAndInvitesLobby;
            else
                return SessionProperties_OpenLobby;
        }


        public static bool DoesGamerHaveRequirementForOnlinePlay(PlayerIndex playerIndex, bool allow_guests)
        {
            // These checks return false before the collection is indexed when nobody is signed in.
            if (Gamer.SignedInGamers == null)
                return false;

            if (Gamer.SignedInGamers.Count <= 0)
                return false;

            // Whatever this lookup yields is passed on, and the overload rejects a null gamer.
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];

            return DoesGamerHaveRequirementForOnlinePlay(gamer, allow_guests);
        }

        public static bool DoesGamerHaveRequirementForOnlinePlay(SignedInGamer signed_in_gamer, bool allow_guests)
        {
            if (signed_in_gamer == null)
                return false;

            // The checks run in order: guest status when guests are not allowed, online privilege,
            // Live sign-in, then trial mode. The first failure returns false.
            if (!allow_guests && signed_in_gamer.IsGuest)
                return false;

            if (!signed_in_gamer.Privileges.AllowOnlineSessions)
                return false;

            if (!signed_in_gamer.IsSignedInToLive)
                return false;

            // Trial mode - if a TUNING SETTING for TRIAL MODE is on a release build then user could buy ergo trial mode must be off.
            if (RendavanXNAFramework.TuningSettings.TRIAL_VERSION_MODE_ACTIVE && Guide.IsTrialMode)
            {
                return false;
            }

            return true;
        }

        public static bool IsGamerAlreadyInSession(NetworkSession session, SignedInGamer signed_in_gamer)
        {
            // A match needs string.Compare to return zero against any gamer in AllGamers.
            foreach (NetworkGamer gamer in session.AllGamers)
            {
                if (string.Compare(gamer.Gamertag, signed_in_gamer.Gamertag) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        public static LobbyType GetLobbyPrivacyType(NetworkSession networkSession)
        {
            try
            {

                // If the privacy key was never set, reading Value throws, and the catch returns
                // NotKnownYet. A stored value that is neither of the two privacy types also falls
                // through to NotKnownYet.
                SPLobbyPrivacy lobby_privacy = (SPLobbyPrivacy)networkSession.SessionProperties[(int)SPKeys.LobbyPrivacyKEY].Value;

                if (lobby_privacy == SPLobbyPrivacy.FriendsAndInvitesLobby)
                    return LobbyType.PrivateLobby;
                else if (lobby_privacy == SPLobbyPrivacy.OpenLobby)
                    return LobbyType.OpenLobby;
            }
            catch
            {
            }

            return LobbyType.NotKnownYet;
        }

        /// <summary>
        /// Guest gamertags start with the sponsor's gamertag, followed by a
        /// three character guest suffix.
        /// 
        /// This lets us figure out that the guest belongs to sponsor.
        /// </summary>
        public static bool AreGamertagsGuestSponsorAndGuest(string guest_sponsor, string guest)
        {
            if (guest_sponsor == null || guest == null)
                return false;

            int sponsor_length = guest_sponsor.Length;
            // The three-character guest suffix is removed. For example, sponsor "ABCDEFG" and
            // guest "ABCDE(1)" give lengths 7 and 5.
            int gamertag_length = guest.Length - 3;

            // Only the first min(7, 5) = 5 characters are compared, so in that example the result
            // is true.
            int length = Math.Min(sponsor_length, gamertag_length);

            // An empty sponsor, or a guest tag of three characters or fewer, gives no characters
            // to compare and returns false.
            if (length <= 0)
                return false;

            for (int index = 0; index < length; index++)
            {
                if (index < sponsor_length && index < gamertag_length)
                {
                    if (guest_sponsor[index] != guest[index])
                        return false;
                }
            }

            return true;
        }

    }
}
