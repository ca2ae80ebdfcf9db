/*
 * Wraps the XNA Guide for trial-mode purchasing and warning message boxes. TryToBuy hands off to
 * BuyNow, which acts only in trial mode. BuyNow opens the marketplace for a gamer who is signed in
 * to Live and allowed to purchase; any other case gets the not-authorised message box. Each path
 * checks Guide.IsVisible before asking for a Guide screen, so no second one is requested while one
 * is already up.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ZombieDeathQuota
{
    public static class GuideHelpers
    {
        public static bool IsOnPurchaseScreen = false;

        public static void ShowMessageBox_NotAuthorisedToBuy(PlayerIndex playerIndex)
        {
            ShowMessageBox(playerIndex, "Cannot Buy Game", "You need to be signed into an account that is allowed to purchase content.");
        }


        public static void ShowMessageBox(PlayerIndex playerIndex, String title, String text)
        {
            // The message is silently dropped if the Guide is already open. The box has a single
            // OK button, with index 0 as the default, and no callback, so the player's answer is
            // never read.
            if (!CanRequestGuideScreenNow()) return;
            Guide.BeginShowMessageBox(title, text,
                new string[] { "OK" }, 0,
                MessageBoxIcon.Warning, null, null);
        }

        private static bool CanRequestGuideScreenNow()
        {
            return (!GuideIsVisible());
        }

        public static bool GuideIsVisible()
        {
            return Guide.IsVisible;
        }


        public static bool IsInTrialMode()
        {
            return Guide.IsTrialMode;
        }

        public static void TryToBuy(PlayerIndex joypad_i)
        {
            BuyNow(joypad_i);
        }

        private static void BuyNow(PlayerIndex player_index)
        {
            bool can_not_buy_game = false;

            // In the full version the method returns without any effect.
            if (Guide.IsTrialMode)
            {
                if (Guide.IsVisible)
                    return;

                // Indexing by controller gives null when nobody is signed in on that pad, which
                // leads to the not-authorised message.
                SignedInGamer signedInGamer = Gamer.SignedInGamers[player_index];

                if (signedInGamer != null)
                {
                    bool allow_buying = signedInGamer.Privileges.AllowPurchaseContent;
                    bool is_signed_into_live = signedInGamer.IsSignedInToLive;                    

                    // Both the purchase privilege and a Live sign-in are required; a local-only
                    // profile or a restricted account gets the message instead.
                    if (allow_buying && is_signed_into_live == true)
                    {
                        if (!Guide.IsVisible)
                        {
                            Guide.ShowMarketplace(player_index);
                        }                                                
                    }
                    else
                    {
                        can_not_buy_game = true;
                    }
                }
                else
                {
                    can_not_buy_game = true;
                }

                if (can_not_buy_game)
                {
                    if (!Guide.IsVisible)
                    {
                        ShowMessageBox_NotAuthorisedToBuy(player_index);
                    }
                }
            }
        }
    }
}
