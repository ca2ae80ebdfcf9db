/*
 * Draws the on-screen text and HUD for the lobby, menu and gameplay screens into the shared
 * spriteBatch. Each public screen-level method opens a Stereo3D batch, emits its sprites and
 * closes it again. The smaller helpers (bottom-bar text, graticules, text glows, helicopter
 * pointer) do not open a batch, so they must run between such a Begin and End. DrawGameplayElement
 * and DrawGameplayElement_CoopVersion choose the player for the given split-screen view and read
 * weapon, ammo, health, shield and world tallies from it. They then pass those values to panel
 * routines with hard-coded pixel positions. Five TextHighlighter objects are set up by
 * InitialiseHighlighters, started by PlayHighlighter and read back when the glows are drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace ZombieDeathQuota
{
	/// <summary>
	/// Renders HUD elements of the UI (widgets, the biohazard tally, the ammo panels,
	/// torch, health etc.) using the SpriteBatch.
	/// </summary>
	public static partial class UIRenderer
	{
		/// <summary>
		/// Draws the two-player setup prompts along the bottom bar, plus a flashing join prompt
		/// near the top while player two has not yet joined.
		/// </summary>
		public static void Draw_TwoPlayerSelectText(float alpha, bool player_two_has_joined, float join_flash)
		{
			// Layout values shared with the other bottom-bar screens: the first prompt starts at
			// (128, 616), and later prompts leave a 20-pixel gap after the previous one.
			int sx = 128;
			int sy = 616;
			int step_x = 20;

			// Every Draw call below is queued into this batch and drawn only at Stereo3D.End, so
			// the Begin/End pair must wrap all of them.
			Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			String start_text = player_two_has_joined ? "Start Level Player One" : "Waiting for Player Two";
			// The returned width (icon, padding and text) is what lets "Back" be placed right
			// after this prompt whichever string was chosen.
			int width = DrawBuildBottomBarText(sx, sy, start_text, UIWidgetsNames.Button_A, alpha);

			// Example: if the A-prompt measures 200 pixels, "Back" starts at 128 + 200 + 20 = 348.
			DrawBuildBottomBarText(sx + width + step_x, sy, "Back", UIWidgetsNames.Button_B, alpha);

			if (!player_two_has_joined)
			{
				// join_flash scales the alpha, so the caller can pulse this prompt while the rest
				// of the bar stays steady.
				DrawBuildBottomBarText(812, 117, "Player Two Join", UIWidgetsNames.Button_A, alpha * join_flash);
			}

			Stereo3D.End();
		}

		/// <summary>
		/// Draws a bordered black box at (130, 445) with help_text inside it. When help_text is
		/// null, only the empty batch is begun and ended.
		/// </summary>
		public static void Draw_OnlineLobbyHelpText(float alpha, String help_text)
		{
			Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			if (help_text != null)
			{
				int reverse_text_y = 6;

				// The border colour is the scheme's red scaled to 60% and then by alpha. The RGB
				// channels are multiplied by alpha as well as the A channel, matching
				// premultiplied-alpha blending.
				Color c_a = new Color(new Vector4(ColourScheme.GetColour_Vec3(ColorSchemeNames.ZDQ_TextRed) * 0.6f * alpha, alpha));
				Color c_b = new Color(0.0f, 0.0f, 0.0f, alpha);
				int reverse_text_sx = 130 + 8;
				Rectangle rect1 = new Rectangle(130, 439 + reverse_text_y, 442, 140);
				// rect2 is rect1 grown by 2 pixels on every side. It is drawn first and rect1 is
				// drawn over it, leaving a 2-pixel red frame around the black fill.
				Rectangle rect2 = new Rectangle(rect1.X - 2, rect1.Y - 2, rect1.Width + 4, rect1.Height + 4);

				spriteBatch.Draw(uiWidgetsTex, rect2, UIWidgets.Get(UIWidgetsNames.WhiteSquare), c_a);
				spriteBatch.Draw(uiWidgetsTex, rect1, UIWidgets.Get(UIWidgetsNames.WhiteSquare), c_b);

				// The text overload without an icon is used, inset 8 pixels from the box's left
				// edge and 2 pixels below its top, so it lands at (138, 447).
				DrawBuildBottomBarText(reverse_text_sx + 0, rect1.Y + 2, help_text, alpha);
			}

			Stereo3D.End();
		}

		/// <summary>
		/// Draws the online lobby bottom bar (an optional A action plus Leave), an optional "Info"
		/// help panel and an optional player-two join prompt, all in one batch.
		/// </summary>
		public static void Draw_OnlineLobbySelectText(float alpha, bool button_A_is_used, String text_for_button_A, bool player_two_can_join, String help_text)
		{
			int sx = 128;
			int sy = 616;
			int step_x = 20;

			Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			String leave_text = "Leave";
			// When button A has no action, Leave takes the first slot at x 128 instead of
			// following the A prompt.
			if (button_A_is_used)
			{
				int width = DrawBuildBottomBarText(sx, sy, text_for_button_A, UIWidgetsNames.Button_A, alpha);
				DrawBuildBottomBarText(sx + width + step_x, sy, leave_text, UIWidgetsNames.Button_B, alpha);
			}
			else
			{
				DrawBuildBottomBarText(sx, sy, leave_text, UIWidgetsNames.Button_B, alpha);
			}

			// The help panel is moved up 138 pixels compared with Draw_OnlineLobbyHelpText. The
			// same amount is then added back to its height, so the box bottom stays where it was.
			int gameplay_translate_external_y = -138;
			int gameplay_translate_external_y2 = -gameplay_translate_external_y;

			if (help_text != null)
			{
				int reverse_text_y = 6;

				Color c_a = new Color(new Vector4(ColourScheme.GetColour_Vec3(ColorSchemeNames.ZDQ_TextRed) * 0.6f * alpha, alpha));
				Color c_b = new Color(0.0f, 0.0f, 0.0f, alpha);
				Color c_c = new Color(new Vector4(ColourScheme.GetColour_Vec3(ColorSchemeNames.ZDQ_TextRed) * 0.4f * alpha, alpha));
				int reverse_text_sx = 130 + 8;
				// rect1 becomes (130, 307, 442, 140), compared with y 445 in the lobby help box.
				Rectangle rect1 = new Rectangle(130, 439 + reverse_text_y + gameplay_translate_external_y, 442, 140);
				Rectangle rect2 = new Rectangle(rect1.X - 2, rect1.Y - 2, rect1.Width + 4, rect1.Height + 4);

				// The header strip sits 29 pixels above the box: y = 439 + 6 - 29 - 138 = 278 and
				// height 27. It is filled with a dimmer red (40%) and labelled "Info" in black.
				Rectangle rect3 = new Rectangle(130, 439 + reverse_text_y - 29 + gameplay_translate_external_y, 442, 27);
				Rectangle rect4 = new Rectangle(rect3.X - 2, rect3.Y - 2, rect3.Width + 4, rect3.Height + 4);

				spriteBatch.Draw(uiWidgetsTex, rect4, UIWidgets.Get(UIWidgetsNames.WhiteSquare), c_a);
				spriteBatch.Draw(uiWidgetsTex, rect3, UIWidgets.Get(UIWidgetsNames.WhiteSquare), c_c);
				spriteBatch.DrawString(uiFontSmall, "Info", new Vector2(rect3.X + 8, rect3.Y - 2), c_b);

				Rectangle rect2s = rect2;
				// The height grows by 138, so the frame still ends at 305 + 282 = 587, as the
				// unmoved frame would (443 + 144).
				rect2s.Height += gameplay_translate_external_y2;
				spriteBatch.Draw(uiWidgetsTex, rect2s, UIWidgets.Get(UIWidgetsNames.WhiteSquare), c_a);

				Rectangle rect1s = rect1;
				// The fill becomes (130, 307, 442, 278) and ends at 585, exactly where the lobby
				// help box ends.
				rect1s.Height += gameplay_translate_external_y2;
				spriteBatch.Draw(uiWidgetsTex, rect1s, UIWidgets.Get(UIWidgetsNames.WhiteSquare), c_b);

				// The help text is queued after the fills. Deferred sorting draws in call order,
				// so the text lands on top of the black fill.
				DrawBuildBottomBarText(reverse_text_sx + 0, rect1.Y + 2, help_text, alpha);
			}

			// The join prompt is built from three parts: "Player two press" at x 700, the A button
			// icon at 922 and "to join" at 962, all on the bottom-bar row y 616.
			if (player_two_can_join)
			{
				Color col = new Color(alpha, alpha, alpha, alpha);
				int right_align_sx = 700;
				int sx_second_split = 262;
				int sx_offset_from_button = 222;

				spriteBatch.Draw(uiWidgetsTex, new Vector2(right_align_sx + sx_offset_from_button, 616), UIWidgets.Get(UIWidgetsNames.Button_A), col);
				spriteBatch.DrawString(uiFontSmall, "Player two press", new Vector2(right_align_sx, 616), col);
				spriteBatch.DrawString(uiFontSmall, "to join", new Vector2(right_align_sx + sx_second_split, 616), col);
			}

			Stereo3D.End();
		}

		/// <summary>
		/// Draws a single "Return" prompt with the A icon at the standard bottom-bar start (128,
		/// 616).
		/// </summary>
		public static void DrawBottomBarText_ToTitles(float alpha)
		{
			int sx = 128;
			int sy = 616;

			Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			DrawBuildBottomBarText(sx, sy, "Return", UIWidgetsNames.Button_A, alpha);

			Stereo3D.End();
		}

		/// <summary>
		/// Earlier layout of the bottom-bar prompt: text first, then the button icon 3 pixels after
		/// the measured text width. It returns the same kind of total width as the current version.
		/// </summary>
		public static int DrawBuildBottomBarText_Old(int text_sx, int text_sy, String text, UIWidgetsNames button_name, float alpha)
		{
			Color c = new Color(alpha, alpha, alpha, alpha);

			int pad_x = 3;
			int pad_y = 0;

			Rectangle rect_background = UIWidgets.Get(button_name);
			Vector2 measure_title = uiFontSmall.MeasureString(text);

			Vector2 pos1 = new Vector2(text_sx, text_sy);
			Vector2 pos2 = pos1 + new Vector2(measure_title.X + pad_x, pad_y);

			spriteBatch.DrawString(uiFontSmall, text, pos1, c);
			spriteBatch.Draw(uiWidgetsTex, pos2, rect_background, c);

			// Total width is text width + 3 + icon width. The fractional part of the measured text
			// width is dropped by the int cast.
			int w = (((int)measure_title.X) + pad_x + rect_background.Width);

			return w;
		}

		/// <summary>
		/// Draws a button icon at (text_sx, text_sy) and the text to its right. It returns the
		/// combined width so callers can chain prompts horizontally.
		/// </summary>
		public static int DrawBuildBottomBarText(int text_sx, int text_sy, String text, UIWidgetsNames button_name, float alpha)
		{
			// All four channels equal alpha, so alpha fades white toward transparent under
			// premultiplied blending.
			Color c = new Color(alpha, alpha, alpha, alpha);

			int pad_x = 5;

			Rectangle rect_background = UIWidgets.Get(button_name);
			Vector2 measure_title = uiFontSmall.MeasureString(text);

			Vector2 pos1 = new Vector2(text_sx, text_sy);
			// The text starts past the icon: 5 pixels of padding plus the icon's source width.
			// Example: a 30-pixel icon at x 128 puts the text at 163.
			Vector2 pos2 = pos1 + new Vector2(pad_x + rect_background.Width, 0);

			spriteBatch.DrawString(uiFontSmall, text, pos2, c);
			spriteBatch.Draw(uiWidgetsTex, pos1, rect_background, c);

			// Continuing the example, 100-pixel text gives a width of 100 + 5 + 30 = 135.
			int w = (((int)measure_title.X) + pad_x + rect_background.Width);

			return w;
		}

		/// <summary>
		/// Icon-less overload used for help text. It draws the string at the given point and
		/// returns nothing.
		/// </summary>
		public static void DrawBuildBottomBarText(int text_sx, int text_sy, String text, float alpha)
		{
			Color c = new Color(alpha, alpha, alpha, alpha);

			Vector2 pos1 = new Vector2(text_sx, text_sy);

			spriteBatch.DrawString(uiFontSmall, text, pos1, c);
		}

		/// <summary>
		/// No badge graphic is drawn. The call only passes the "NoNeedForSeparateAwards" message to
		/// ZDQII.Info, and alpha is ignored.
		/// </summary>
		public static void Draw_BadgeAward(float alpha)
		{
			ZDQII.Info("NoNeedForSeparateAwards");
		}

		/// <summary>
		/// Draws the full single-screen gameplay HUD for the player of player_view. The order is:
		/// graticule, the ammo panel for the current weapon, swap panel, health packs, torch,
		/// shields, then the biohazard and heart panels, the evac panel, glows and the helicopter
		/// pointer.
		/// </summary>
		public static void DrawGameplayElement(float alpha, SplitscreenPlayer player_view)
		{
			int gameplay_translate_x = -50;
			int gameplay_translate_y = -44;

			// Unlike the menu prompts, the HUD uses Stereo3D.Begin rather than Begin_No3D.
			Stereo3D.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			// Any view other than One_LHS_Della reads player two's state.
			Dela current_delaplayer = player_view == SplitscreenPlayer.One_LHS_Della ? World.delaPlayer1 : World.ericPlayer2;

			WeaponNames wep = current_delaplayer.GetCurrentWeapon_Type();

			// The graticule alpha is the HUD alpha scaled by the player's jog-to-run transparency.
			// The graticule routines then scale it again by the sniper transition.
			float alpha_graticule = alpha * current_delaplayer.Sim_GetJogToRunGraticuleTransparency();

			// The shotgun uses its own graticule, the rifle draws none, and every other weapon
			// gets the standard one.
			if (wep == WeaponNames.Shotgun)
			{
				DrawGameplayElement_GraticuleShotgun(alpha_graticule, current_delaplayer, false);
			}
			else if (wep != WeaponNames.Rifle)
			{
				DrawGameplayElement_Graticule(alpha_graticule, current_delaplayer, false);
			}

			int player_ammo = 0;
			int player_ammo_max = 0;
			bool player_ammo_is_flashing = false;

			int hud_hei = 37;//37, ammo box

			int HUI_pad_y = 8;
			// HUI_pad2_y = (8 * 3) / 2 + 37 = 49. It pushes the lower panels down by the ammo-box
			// height plus padding.
			int HUI_pad2_y = ((HUI_pad_y * 3) / 2) + hud_hei;

			// Traced: ammo_pos_y = 237 + 49 + 8 - 50 + 55 = 299, ammo_swap_pos_y = 207 + 49 + 55 =
			// 311, torch_pos_y = 295 + 49 + 16 = 360 and health_pos_y = 342 + 49 + 24 = 415.
			int ammo_pos_y = ((237 + (HUI_pad2_y) + HUI_pad_y + gameplay_translate_x) + 55);
			int ammo_swap_pos_y = (207 + (HUI_pad2_y) + 55);
			int torch_pos_y = ((295 + HUI_pad2_y) + (HUI_pad_y * 2));
			int health_pos_y = ((342 + HUI_pad2_y) + (HUI_pad_y * 3));

			// Only these five weapon types get an ammo panel. Any other value of wep skips this
			// chain, and no ammo panel is drawn.
			if (wep == WeaponNames.Pistol)
			{
				player_ammo = current_delaplayer.healthWeaponsAndItems.weaponPistol.numBulletsLeftInCartridge;
				player_ammo_is_flashing = current_delaplayer.healthWeaponsAndItems.weaponPistol.IsGoodTimeToReloadUIHint();

				DrawGameplayElement_GunPanelPistolOrFlameThrower(128, ammo_pos_y, alpha, player_ammo, UIGameplayElementNames.Pistol, player_ammo_is_flashing);
			}
			else if (wep == WeaponNames.Shotgun)
			{
				// The shotgun slot shows grenade counts (carried and maximum) rather than
				// cartridge rounds, and it never flashes. Its final argument is true, unlike the
				// rifle and machine gun.
				player_ammo = current_delaplayer.healthWeaponsAndItems.UI_GetPlayer_NumGrenadesCarried();
				player_ammo_max = current_delaplayer.healthWeaponsAndItems.UI_GetPlayer_NumGrenadesCarried_Maximum();
				player_ammo_is_flashing = false;

				DrawGameplayElement_GunPanel(128, ammo_pos_y, alpha, player_ammo, player_ammo_max, UIGameplayElementNames.Shotgun, player_ammo_is_flashing, true);
			}
			else if (wep == WeaponNames.Rifle)
			{
				player_ammo = current_delaplayer.healthWeaponsAndItems.weaponRifle.numBulletsLeftInCartridge;
				player_ammo_max = current_delaplayer.healthWeaponsAndItems.weaponRifle.numRucksackBulletsLeft;
				player_ammo_is_flashing = current_delaplayer.healthWeaponsAndItems.weaponRifle.IsGoodTimeToReloadUIHint();

				DrawGameplayElement_GunPanel(128, ammo_pos_y, alpha, player_ammo, player_ammo_max, UIGameplayElementNames.Rifle, player_ammo_is_flashing, false);
			}
			else if (wep == WeaponNames.MachineGun)
			{
				player_ammo = current_delaplayer.healthWeaponsAndItems.weaponMachineGun.numBulletsLeftInCartridge;
				player_ammo_max = current_delaplayer.healthWeaponsAndItems.weaponMachineGun.numRucksackBulletsLeft;
				player_ammo_is_flashing = current_delaplayer.healthWeaponsAndItems.weaponMachineGun.IsGoodTimeToReloadUIHint();

				DrawGameplayElement_GunPanel(128, ammo_pos_y, alpha, player_ammo, player_ammo_max, UIGameplayElementNames.MachineGun, player_ammo_is_flashing, false);
			}
			else if (wep == WeaponNames.FlameThrower)
			{
				player_ammo = current_delaplayer.healthWeaponsAndItems.weaponFlameThrower.numBulletsLeftInCartridge;
				player_ammo_is_flashing = false;

				DrawGameplayElement_GunPanelPistolOrFlameThrower(128, ammo_pos_y, alpha, player_ammo, UIGameplayElementNames.FlameThrower, player_ammo_is_flashing);
			}

			// The swap panel shows whichever weapon GetNextWeaponWithAmmoToSwapToo reports. It is
			// drawn at 311 - 50 = 261.
			WeaponNames wep_swap = current_delaplayer.healthWeaponsAndItems.GetNextWeaponWithAmmoToSwapToo();

			DrawGameplayElement_SwapWeaponPanel(128, ammo_swap_pos_y + gameplay_translate_x, alpha, wep_swap);

			int pl_health = current_delaplayer.healthWeaponsAndItems.UI_GetPlayer_HealthLevel();
			int pl_zds = World.UI_GetPlayer_NumZombiesKilled_BothPlayer();
			int req_zds = PlayerBadgesLevelsScoringAndSettings.initLevel_NumZombieDeathsRequired;
			int pl_pck = current_delaplayer.healthWeaponsAndItems.UI_GetPlayer_NumFirstAidPacksCarried();
			int pl_bio = World.UI_GetPlayer_NumBiohazardContainersCollected_BothPlayer();
			int req_bio = PlayerBadgesLevelsScoringAndSettings.initLevel_NumBiohazardContainersRequired;
			bool has_light = current_delaplayer.IsLightOn();

			// With the -50 shift the health-pack panel lands at y 365, the torch at 360 + 110 - 50
			// = 420 and the shield panel 41 below the torch at 461.
			DrawGameplayElement_HealthPack(128, health_pos_y + gameplay_translate_x, alpha, pl_pck);

			DrawGameplayElement_Torch(128, ((torch_pos_y) + 110) + gameplay_translate_x, alpha, has_light);

			DrawGameplayElement_ShieldEnergy(128, ((torch_pos_y) + 110 + 41) + gameplay_translate_x, alpha, current_delaplayer.onlineExtraInfo.numShieldsLeft, current_delaplayer.onlineExtraInfo.MaxNumShields);

			// move_y = -2 - 44 = -46, so the right-hand panels at x 1076 land at y 347 + 14 - 46 =
			// 315 (biohazard) and 403 + 28 - 46 = 385 (heart).
			int move_y = -2 + gameplay_translate_y;
			int move_y2 = 14;

			DrawGameplayElement_BHaz(1076, (347 + move_y2) + move_y, alpha, pl_bio, req_bio);
			DrawGameplayElement_HeartHealth(1076, (403 + (move_y2 * 2)) + move_y, alpha, pl_health);

			// The evac and medal panel appears only while the evacuation helicopter is visible. It
			// is placed at 450 - 46 + 42 = 446.
			if (World.evacHeli.IsVisible())
			{
				PlayerBadgesLevelsScoringAndSettings.HasReachedGoldStandard();
				PlayerBadgesLevelsScoringAndSettings.HaveFinishedCurrentLevelToSilverStandardAlready();

				DrawGameplayElement_EvacAndMedal(1076, (450 + move_y + (move_y2 * 3)), alpha);
			}

			// The glows are drawn after the panels so they sit on top of them in the deferred
			// batch.
			DrawGameplayElement_TextGlows(alpha);

			DrawGameplayElement_HelicopterPointer(alpha, player_view);

			Stereo3D.End();
		}

		/// <summary>
		/// Split-screen co-op HUD for one view. It reads the same player data as
		/// DrawGameplayElement but uses the _Coop panel routines, graticules stretched to double
		/// width and positions that depend on which view is drawn.
		/// </summary>
		public static void DrawGameplayElement_CoopVersion(float alpha, SplitscreenPlayer player_view)
		{
			int gameplay_translate_x = -60;
			int right_align_sx = 978;

			int player_two_ui_translate_y = -80;

			int player_two_pos_left_sx = 0;
			int player_two_pos_left_2_sx = 0;

			// For player two's view the panels shift 60 pixels left (x 68 for all of them). For
			// player one's view they move to x 1106, and the weapon panels a further 87 left to
			// 1019.
			if (player_view == SplitscreenPlayer.Two_RHS_Eric)
			{
				player_two_pos_left_sx = (gameplay_translate_x);
			}
			else
			{
				player_two_pos_left_sx = right_align_sx;
				player_two_pos_left_2_sx = -87;
			}

			Stereo3D.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			Dela current_delaplayer = player_view == SplitscreenPlayer.One_LHS_Della ? World.delaPlayer1 : World.ericPlayer2;

			WeaponNames wep = current_delaplayer.GetCurrentWeapon_Type();

			float alpha_graticule = alpha * current_delaplayer.Sim_GetJogToRunGraticuleTransparency();

			if (wep == WeaponNames.Shotgun)
			{
				DrawGameplayElement_GraticuleShotgun(alpha_graticule, current_delaplayer, true);
			}
			else if (wep != WeaponNames.Rifle)
			{
				DrawGameplayElement_Graticule(alpha_graticule, current_delaplayer, true);
			}

			int player_ammo = 0;
			int player_ammo_max = 0;
			bool player_ammo_is_flashing = false;

			int hud_hei = 37;//37, ammo box

			int ammo_translate_y = player_two_ui_translate_y;

			int HUI_pad_y = 8;
			// HUI_pad2_y = 12 + 37 - 80 = -31, which raises the whole left column by 80 compared
			// with the single-screen layout.
			int HUI_pad2_y = ((HUI_pad_y * 3) / 2) + hud_hei + ammo_translate_y;

			// Traced: ammo_pos_y = 260 - 31 + 8 = 237, ammo_swap_pos_y = 199, torch_pos_y = 280
			// (drawn at 390) and health_pos_y = 335.
			int ammo_pos_y = (260 + HUI_pad2_y + HUI_pad_y);
			int ammo_swap_pos_y = (230 + HUI_pad2_y);
			int torch_pos_y = ((295 + HUI_pad2_y) + (HUI_pad_y * 2));
			int health_pos_y = ((342 + HUI_pad2_y) + (HUI_pad_y * 3));

			if (wep == WeaponNames.Pistol)
			{
				player_ammo = current_delaplayer.healthWeaponsAndItems.weaponPistol.numBulletsLeftInCartridge;
				player_ammo_is_flashing = current_delaplayer.healthWeaponsAndItems.weaponPistol.IsGoodTimeToReloadUIHint();

				// The weapon and swap panels add player_two_pos_left_2_sx, but the health, torch,
				// shield, biohazard, heart and evac panels below do not.
				DrawGameplayElement_GunPanelPistolOrFlameThrower_Coop(128 + player_two_pos_left_sx + player_two_pos_left_2_sx, ammo_pos_y, alpha, player_ammo, UIGameplayElementNames.Pistol, player_ammo_is_flashing);
			}
			else if (wep == WeaponNames.Shotgun)
			{
				player_ammo = current_delaplayer.healthWeaponsAndItems.UI_GetPlayer_NumGrenadesCarried();
				player_ammo_max = current_delaplayer.healthWeaponsAndItems.UI_GetPlayer_NumGrenadesCarried_Maximum();
				player_ammo_is_flashing = false;

				DrawGameplayElement_GunPanel_Coop(128 + player_two_pos_left_sx + player_two_pos_left_2_sx, ammo_pos_y, alpha, player_ammo, player_ammo_max, UIGameplayElementNames.Shotgun, player_ammo_is_flashing, true);
			}
			else if (wep == WeaponNames.Rifle)
			{
				player_ammo = current_delaplayer.healthWeaponsAndItems.weaponRifle.numBulletsLeftInCartridge;
				player_ammo_max = current_delaplayer.healthWeaponsAndItems.weaponRifle.numRucksackBulletsLeft;
				player_ammo_is_flashing = current_delaplayer.healthWeaponsAndItems.weaponRifle.IsGoodTimeToReloadUIHint();

				DrawGameplayElement_GunPanel_Coop(128 + player_two_pos_left_sx + player_two_pos_left_2_sx, ammo_pos_y, alpha, player_ammo, player_ammo_max, UIGameplayElementNames.Rifle, player_ammo_is_flashing, false);
			}
			else if (wep == WeaponNames.MachineGun)
			{
				player_ammo = current_delaplayer.healthWeaponsAndItems.weaponMachineGun.numBulletsLeftInCartridge;
				player_ammo_max = current_delaplayer.healthWeaponsAndItems.weaponMachineGun.numRucksackBulletsLeft;
				player_ammo_is_flashing = current_delaplayer.healthWeaponsAndItems.weaponMachineGun.IsGoodTimeToReloadUIHint();

				DrawGameplayElement_GunPanel_Coop(128 + player_two_pos_left_sx + player_two_pos_left_2_sx, ammo_pos_y, alpha, player_ammo, player_ammo_max, UIGameplayElementNames.MachineGun, player_ammo_is_flashing, false);
			}
			else if (wep == WeaponNames.FlameThrower)
			{
				player_ammo = current_delaplayer.healthWeaponsAndItems.weaponFlameThrower.numBulletsLeftInCartridge;
				player_ammo_is_flashing = false;

				DrawGameplayElement_GunPanelPistolOrFlameThrower_Coop(128 + player_two_pos_left_sx + player_two_pos_left_2_sx, ammo_pos_y, alpha, player_ammo, UIGameplayElementNames.FlameThrower, player_ammo_is_flashing);
			}

			WeaponNames wep_swap = current_delaplayer.healthWeaponsAndItems.GetNextWeaponWithAmmoToSwapToo();

			DrawGameplayElement_SwapWeaponPanel_Coop(128 + player_two_pos_left_sx + player_two_pos_left_2_sx, ammo_swap_pos_y, alpha, wep_swap);

			int pl_health = current_delaplayer.healthWeaponsAndItems.UI_GetPlayer_HealthLevel();
			int pl_zds = World.UI_GetPlayer_NumZombiesKilled_BothPlayer();
			int req_zds = PlayerBadgesLevelsScoringAndSettings.initLevel_NumZombieDeathsRequired;
			int pl_pck = current_delaplayer.healthWeaponsAndItems.UI_GetPlayer_NumFirstAidPacksCarried();
			int pl_bio = World.UI_GetPlayer_NumBiohazardContainersCollected_BothPlayer();
			int req_bio = PlayerBadgesLevelsScoringAndSettings.initLevel_NumBiohazardContainersRequired;
			bool has_light = current_delaplayer.IsLightOn();

			DrawGameplayElement_HealthPack_Coop(128 + player_two_pos_left_sx, health_pos_y, alpha, pl_pck);
	
			DrawGameplayElement_Torch_Coop(128 + player_two_pos_left_sx, (torch_pos_y) + 110, alpha, has_light);

			// The shield panel uses a fixed y of 289 instead of being derived from the torch
			// position as in the single-screen HUD.
			DrawGameplayElement_ShieldEnergy_Coop(128 + player_two_pos_left_sx, 289, alpha, current_delaplayer.onlineExtraInfo.numShieldsLeft, current_delaplayer.onlineExtraInfo.MaxNumShields);

			int move_y = -2;
			int move_y2 = 14;

			// The biohazard tally sits near the top at y 103 + 14 - 2 = 115, and the heart panel
			// at 404 + 28 - 2 = 430.
			DrawGameplayElement_BHaz_Coop(128 + player_two_pos_left_sx, (103 + move_y2) + move_y, alpha, pl_bio, req_bio);
			DrawGameplayElement_HeartHealth_Coop(128 + player_two_pos_left_sx, (404 + (move_y2 * 2)) + move_y, alpha, pl_health);

			int move_more = -5;

			if (World.evacHeli.IsVisible())
			{
				DrawGameplayElement_EvacAndMedal_Coop(128 + player_two_pos_left_sx, 450 + move_y + (move_y2 * 3) + move_more, alpha);
			}

			// Only the biohazard glow is drawn in co-op, placed by the player's side.
			DrawGameplayElement_TextGlows_TwoPlayerCoop(alpha, player_view);

			DrawGameplayElement_HelicopterPointer(alpha, player_view);

			Stereo3D.End();
		}

		/// <summary>
		/// Draws a pulsing arrow beside the point (640, 360) toward the evac helicopter, but only
		/// when the helicopter reports that the pointer should show. Its side follows the sign of
		/// the returned angle.
		/// </summary>
		private static void DrawGameplayElement_HelicopterPointer(float alpha, SplitscreenPlayer player_view)
		{
			float angle = 0;

			// angle is filled in through ref by the helicopter. If the method returns false,
			// nothing is drawn.
			bool active = World.evacHeli.HUDShouldWeDrawHeliPointer(ref angle, MathHelper.ToRadians(6), player_view);
			if (!active)
			{
				return;
			}

			int frames = World.evacHeli.GetNumberOfFramesActive();
			
			// The frame count is taken modulo 30 and mapped onto one sine cycle, giving a value
			// from 0 to 1. Example: frames % 30 = 0 gives 0.5, and 7.5 frames in gives 1.0.
			float anim_interp = 0.5f + (float)Math.Sin((frames % 30) / 30.0f * MathHelper.TwoPi) * 0.5f;

			Color c = new Color(alpha, 0.412f * alpha, 0.16f * alpha, alpha);

			Vector2 ct = new Vector2(640, 360);
			// The arrow sits 86 to 91 pixels from the centre point and is scaled 1.0 to 1.2, both
			// pulsing with anim_interp.
			Vector2 norm = new Vector2(64 + 22 + anim_interp * 5, 0);
			float scale = 1.0f + 0.2f * anim_interp;

			Rectangle source = UIWidgets.Get(UIWidgetsNames.MenuArrow2);
			// A negative angle puts the arrow right of centre, unflipped. Otherwise it goes to the
			// left and is mirrored. Both are drawn with the source's centre as origin.
			if (angle < 0)
			{
				spriteBatch.Draw(uiWidgetsTex, (ct + norm), source, c, 0, new Vector2(source.Width / 2, source.Height / 2), scale, SpriteEffects.None, 0.0f);
			}
			else
			{
				spriteBatch.Draw(uiWidgetsTex, (ct - norm), source, c, 0, new Vector2(source.Width / 2, source.Height / 2), scale, SpriteEffects.FlipHorizontally, 0.0f);
			}
		}

		/// <summary>
		/// Starts all five highlighters. The heart highlighter receives 10 while the rest receive
		/// 0.
		/// </summary>
		public static void PlayHighlighter()//load it up!
		{
			highlightZDQ.Play(0);
			highlightBioHaz.Play(0);
			highlightHeart.Play(10);
			highlightGrenades.Play(0);
			highlightHealthpacks.Play(0);
		}
        
		/// <summary>
		/// Creates the five highlighters and gives each three indexed entries: an x and y position
		/// plus two scale values.
		/// </summary>
		private static void InitialiseHighlighters()
		{
			int gameplay_translate_x = -50;
			int gameplay_translate_y = -44;

			highlightZDQ = new TextHighlighter();
			highlightBioHaz = new TextHighlighter();
			highlightHeart = new TextHighlighter();
			highlightGrenades = new TextHighlighter();
			highlightHealthpacks = new TextHighlighter();

			// The ZDQ entries use absolute coordinates with no translate applied.
			highlightZDQ.InitialisePosition(0, 1108, 282, 0.7f, 0.7f);
			highlightZDQ.InitialisePosition(1, 1114, 282, 1.0f, 0.7f);
			highlightZDQ.InitialisePosition(2, 1118, 282, 1.2f, 0.7f);
			// The biohazard and heart entries apply the same -44 that DrawGameplayElement uses as
			// gameplay_translate_y, so the glows move with those panels if the offset changes.
			highlightBioHaz.InitialisePosition(0, 1113, 363 + gameplay_translate_y, 0.7f, 0.7f);
			highlightBioHaz.InitialisePosition(1, 1119, 363 + gameplay_translate_y, 1.0f, 0.7f);
			highlightBioHaz.InitialisePosition(2, 1119, 363 + gameplay_translate_y, 1.0f, 0.7f);
			highlightHeart.InitialisePosition(0, 1128, 441 + gameplay_translate_y, 1.0f, 0.7f);
			highlightHeart.InitialisePosition(1, 1128, 441 + gameplay_translate_y, 1.0f, 0.7f);
			highlightHeart.InitialisePosition(2, 1128, 441 + gameplay_translate_y, 1.0f, 0.7f);

			highlightGrenades.InitialisePosition(0, 168, 374, 0.6f, 0.6f);
			highlightGrenades.InitialisePosition(1, 171, 374, 0.8f, 0.6f);
			highlightGrenades.InitialisePosition(2, 171, 374, 0.8f, 0.6f);
			// The health-pack entries apply the same -50 that the HUD adds to the health-pack
			// panel, keeping the glow on it at y 378.
			highlightHealthpacks.InitialisePosition(0, 178, 428 + gameplay_translate_x, 0.6f, 0.6f);
			highlightHealthpacks.InitialisePosition(1, 178, 428 + gameplay_translate_x, 0.6f, 0.6f);
			highlightHealthpacks.InitialisePosition(2, 178, 428 + gameplay_translate_x, 0.6f, 0.6f);
		}

		/// <summary>
		/// Draws the biohazard, heart and health-pack glows, each at the highlighter's current
		/// brightness, position and scale.
		/// </summary>
		public static void DrawGameplayElement_TextGlows(float alpha)
		{
			DrawGameplayElement_TextGlow(alpha, highlightBioHaz.GetBrightness(), highlightBioHaz.GetPosition(), highlightBioHaz.GetScale());
			DrawGameplayElement_TextGlow(alpha, highlightHeart.GetBrightness(), highlightHeart.GetPosition(), highlightHeart.GetScale());
			DrawGameplayElement_TextGlow(alpha, highlightHealthpacks.GetBrightness(), highlightHealthpacks.GetPosition(), highlightHealthpacks.GetScale());
		}

		/// <summary>
		/// Co-op biohazard glow at y 117. It is placed at x 1208 + offset for player one's view and
		/// 170 + offset otherwise, and uses the highlighter's multiplayer scale.
		/// </summary>
		public static void DrawGameplayElement_TextGlows_TwoPlayerCoop(float alpha, SplitscreenPlayer player_view)
		{
			// The highlighter's multiplayer offset is reduced by 8 before being added to either x
			// position.
			int offset_by = highlightBioHaz.HACK_GetOffsetMultiplayer() - 8;

			if (player_view == SplitscreenPlayer.One_LHS_Della)
			{
				DrawGameplayElement_TextGlow(alpha, highlightBioHaz.GetBrightness(), new Vector2(1208 + offset_by, 117), highlightBioHaz.HACK_GetScaleMultiplayer());
			}
			else
			{
				DrawGameplayElement_TextGlow(alpha, highlightBioHaz.GetBrightness(), new Vector2(170 + offset_by, 117), highlightBioHaz.HACK_GetScaleMultiplayer());
			}
		}

		/// <summary>
		/// Draws the TextGlow widget stretched into a fixed 36 x 24 rectangle at (1098, 269) at
		/// full HUD alpha.
		/// </summary>
		public static void DrawGameplayElement_TextGlow2(float alpha)
		{
			Color c = new Color(alpha, alpha, alpha, alpha);
			
			int gp_hurt_sx = 1098;
			int gp_hurt_sy = 269;

			Rectangle source1 = UIWidgets.Get(UIWidgetsNames.TextGlow);
			Rectangle dest1 = new Rectangle(gp_hurt_sx, gp_hurt_sy, 36, 24);

			spriteBatch.Draw(uiWidgetsTex, dest1, source1, c);
		}

		/// <summary>
		/// Draws one TextGlow sprite centred on glow_ct. Its intensity is alpha × brightness ×
		/// 0.55.
		/// </summary>
		public static void DrawGameplayElement_TextGlow(float alpha, float brightness, Vector2 glow_ct, Vector2 glow_scale)
		{
			// A glow whose brightness is below 0.001 would be invisible, so it returns before
			// queueing a sprite.
			if (brightness < 0.001f)
			{
				return;
			}

			// Example: with alpha 1 and brightness 0.5, every channel becomes 0.275.
			float mult_lite = alpha * brightness * 0.55f;
			Color c = new Color(mult_lite, mult_lite, mult_lite, mult_lite);

			// Origin (48, 48) of the source rectangle is placed on glow_ct, and glow_scale scales
			// the sprite about that point.
			spriteBatch.Draw(uiWidgetsTex, glow_ct, UIWidgets.Get(UIWidgetsNames.TextGlow), c, 0, new Vector2(48, 48), glow_scale, 0, 0);
		}

		/// <summary>
		/// Draws the standard 48 x 48 graticule from the gameplay-elements texture at the point
		/// (640, 360), faded out as the sniper transition advances.
		/// </summary>
		public static void DrawGameplayElement_Graticule(float alpha, Dela current_delaplayer, bool stretch_for_coop)
		{
			// When GetSniperTransitionPosition returns 1 the factor is 0, which makes the
			// graticule fully transparent. At 0 it is left at the given alpha.
			float sniper_pos = 1.0f - current_delaplayer.healthWeaponsAndItems.GetSniperTransitionPosition();

			alpha *= sniper_pos;

			Color c = new Color(alpha, alpha, alpha, alpha);
			Rectangle a = new Rectangle(0, 0, 48, 48);//48, 48

			// Co-op stretches the graticule to double width at the same height, still centred on x
			// 640: the 48-pixel sprite spans x 592 to 688.
			if (stretch_for_coop)
			{
				Rectangle total_dest_rect = new Rectangle(640 - a.Width, 360 - (a.Height / 2), a.Width * 2, a.Height);
				spriteBatch.Draw(uiGameplayElementsTex, total_dest_rect, a, c);
				return;
			}

			// In single-screen mode the graticule is drawn at native size with its top-left at
			// (616, 336), which centres it on (640, 360).
			spriteBatch.Draw(uiGameplayElementsTex, new Vector2(640 - (a.Width / 2), 360 - (a.Height / 2)), a, c);
		}

		/// <summary>
		/// Same fade and placement as DrawGameplayElement_Graticule, but with a 66 x 66 source
		/// taken from (293, 127).
		/// </summary>
		public static void DrawGameplayElement_Graticule_OnliveVersion(float alpha, Dela current_delaplayer, bool stretch_for_coop)
		{
			float sniper_pos = 1.0f - current_delaplayer.healthWeaponsAndItems.GetSniperTransitionPosition();

			alpha *= sniper_pos;

			Color c = new Color(alpha, alpha, alpha, alpha);
			Rectangle a = new Rectangle(293, 127, 66, 66);//66, 66

			if (stretch_for_coop)
			{
				Rectangle total_dest_rect = new Rectangle(640 - a.Width, 360 - (a.Height / 2), a.Width * 2, a.Height);
				spriteBatch.Draw(uiGameplayElementsTex, total_dest_rect, a, c);
				return;
			}

			spriteBatch.Draw(uiGameplayElementsTex, new Vector2(640 - (a.Width / 2), 360 - (a.Height / 2)), a, c);
		}

		/// <summary>
		/// Shotgun graticule: a 64 x 64 source from (192, 128), with the same sniper fade, co-op
		/// stretching and centring as the standard graticule.
		/// </summary>
		public static void DrawGameplayElement_GraticuleShotgun(float alpha, Dela current_delaplayer, bool stretch_for_coop)
		{
			float sniper_pos = 1.0f - current_delaplayer.healthWeaponsAndItems.GetSniperTransitionPosition();

			alpha *= sniper_pos;

			Color c = new Color(alpha, alpha, alpha, alpha);
			Rectangle a = new Rectangle(192, 128, 64, 64);

			if (stretch_for_coop)
			{
				Rectangle total_dest_rect = new Rectangle(640 - a.Width, 360 - (a.Height / 2), a.Width * 2, a.Height);
				spriteBatch.Draw(uiGameplayElementsTex, total_dest_rect, a, c);
				return;
			}

			spriteBatch.Draw(uiGameplayElementsTex, new Vector2(640 - (a.Width / 2), 360 - (a.Height / 2)), a, c);
		}
	}
}
