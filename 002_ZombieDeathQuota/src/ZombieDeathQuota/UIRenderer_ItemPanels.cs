/*
 * Draws the in-game HUD panels for ammo, weapon swap, health packs, grenades, torch, shield
 * charges and hearts, using the shared spriteBatch, the two UI textures and gameFont. Each method
 * first draws a translucent window body through DrawWindow_MainBodyNoSpriteBatchBegin at alpha *
 * 0.4, then draws icons, button prompts and numbers on top, all placed by fixed pixel offsets from
 * the anchor (panel_xx, panel_yy). No method here calls Begin or End on spriteBatch, so the caller
 * must have the batch begun before calling any of them. Each _Coop variant draws the same content
 * with a wider window and with sprites and text scaled twice as wide but at the same height.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZombieDeathQuota
{
	public static partial class UIRenderer
	{
		/// <summary>
		/// Draws an ammo panel showing only the rounds left in the clip, with no reserve count. The
		/// window spans from panel_xx - 43 to panel_xx + 104 (width 147) and from panel_yy - 31 to
		/// panel_yy + 49 (height 80).
		/// </summary>
		public static void DrawGameplayElement_GunPanelPistolOrFlameThrower(
				int panel_xx,
				int panel_yy,
				float alpha,
				int bullets_left_in_cartridge,
				UIGameplayElementNames gname,
				bool reload_hint)
		{
			// Turns the clip count into the string drawn at the end of the method.
			var bullets_clip_str = UINumericStrings.GetStr(bullets_left_in_cartridge);

			var panel_margin_px = -43;
			var panel_margin_py = -31;

			var panel_width = 147;
			var panel_height = 80;

			// The window body is drawn at 40% of the panel's fade, so with alpha 1 it is 0.4
			// opaque.
			var main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width,
				panel_height,
				alpha * main_body_alpha);

			// White scaled by alpha in every channel, the premultiplied form of a faded white
			// tint, so one alpha fades icon and text together.
			var color1 = new Color(alpha, alpha, alpha, alpha);

			var widget_xpos = -35;
			var widget_ypos = -26;

			// The icon is drawn 24 px left of the anchor in this panel.
			widget_xpos = -24;

			// Text tinted with clip_color keeps full alpha but has its RGB cut to 80%, so it reads
			// as light grey rather than white.
			var veryalpha = 0.8f * alpha;
			var clip_color = new Color(veryalpha, veryalpha, veryalpha, alpha);

			var clip_right_px = 0;
			var clip_right_py = 0;

			// Per-weapon layout: the pistol icon is lowered to y - 20 and its count moved 17 px
			// left; the flamethrower count moves 17 px left and 8 px down. Any other gname keeps
			// the defaults.
			if (gname == UIGameplayElementNames.Pistol)
			{
				widget_ypos = -20;
				clip_right_px = -17;
			}
			else if (gname == UIGameplayElementNames.FlameThrower)
			{
				clip_right_px = -17;
				clip_right_py = 8;
			}

			spriteBatch.Draw(
					uiGameplayElementsTex, 
					new Vector2(
						panel_xx + widget_xpos,
						panel_yy + widget_ypos), 
					UIGameplayElementWidgets.Get(gname),
					color1);

			// The reload prompt sits 26 px below the anchor: the X button at 59% scale, with
			// "RELOAD" 20 px to its right at the same scale.
			if (reload_hint)
			{
				spriteBatch.Draw(
						uiWidgetsTex,
						new Vector2(panel_xx, panel_yy + 26),
						UIWidgets.Get(UIWidgetsNames.Button_X),
						color1,
						0.0f,
						new Vector2(0, 0),
						0.59f,
						SpriteEffects.None,
						0.0f);

				spriteBatch.DrawString(
						gameFont,
						"RELOAD",
						new Vector2(panel_xx + 20, panel_yy + 26),
						clip_color,
						0.0f,
						new Vector2(0, 0),
						0.59f,
						SpriteEffects.None,
						0.0f);
			}


			// The clip count is drawn large (1.13) at x + 50 + clip_right_px; for a pistol that is
			// 33 px right of the anchor and 7 px above it.
			spriteBatch.DrawString(
					gameFont,
					bullets_clip_str,
					new Vector2(
						panel_xx + 50.0f + clip_right_px,
						panel_yy - 7.0f + clip_right_py),
					color1,
					0.0f,
					new Vector2(0, 0),
					1.13f,
					SpriteEffects.None,
					0.0f);
		}

		/// <summary>
		/// Co-op form of the pistol/flamethrower ammo panel, with the icon and count stretched
		/// horizontally and no reload prompt drawn.
		/// </summary>
		public static void DrawGameplayElement_GunPanelPistolOrFlameThrower_Coop(
				int panel_xx,
				int panel_yy,
				float alpha,
				int bullets_left_in_cartridge,
				UIGameplayElementNames gname,
				bool reload_hint)
		{
			var bullets_clip_str = UINumericStrings.GetStr(bullets_left_in_cartridge);

			var panel_margin_px = -43;
			var panel_margin_py = -31;

			var panel_width = 147*1;
			// The window is 14 px shorter than the single-player one (66 instead of 80).
			var panel_height = 80-14;
			// Width doubled less 15 px: 147 * 2 - 15 = 279, so the window runs from panel_xx - 43
			// to panel_xx + 236.
			panel_width = panel_width*2-15;

			var main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width,
				panel_height,
				alpha * main_body_alpha);

			var color1 = new Color(alpha, alpha, alpha, alpha);

			var widget_xpos = -24;
			var widget_ypos = -26;

			var veryalpha = 0.8f * alpha;
			var clip_color = new Color(veryalpha, veryalpha, veryalpha, alpha);

			var clip_right_px = 0;
			var clip_right_py = 0;

			if (gname == UIGameplayElementNames.Pistol)
			{
				widget_ypos = -20;
				clip_right_px = -17;
			}
			else if (gname == UIGameplayElementNames.FlameThrower)
			{
				clip_right_px = -17;
				clip_right_py = 8;
			}

			// Scale (2, 1) doubles the icon's width from its top-left corner while keeping its
			// height.
			spriteBatch.Draw(
					uiGameplayElementsTex, 
					new Vector2(
						panel_xx + widget_xpos,
						panel_yy + widget_ypos), 
					UIGameplayElementWidgets.Get(gname),
					color1,
					0.0f,
					new Vector2(0, 0),
					new Vector2(2, 1),
					SpriteEffects.None,
					0.0f);

			// The count uses the single-player scale 1.13 doubled on x only, at the same position
			// as in the single-player panel.
			spriteBatch.DrawString(
					gameFont,
					bullets_clip_str,
					new Vector2(
						panel_xx + 50.0f + clip_right_px,
						panel_yy - 7.0f + clip_right_py),
					color1,
					0.0f,
					new Vector2(0, 0),
					new Vector2(2.26f, 1.13f),
					SpriteEffects.None,
					0.0f);
		}

		/// <summary>
		/// Draws the ammo panel for weapons that have a reserve count: the reserve right-aligned
		/// near the middle and the clip count large to its right, optionally with a grenade icon
		/// and the reload prompt.
		/// </summary>
		public static void DrawGameplayElement_GunPanel(
				int panel_xx,
				int panel_yy,
				float alpha,
				int bullets_left_in_cartridge,
				int bullets_total,
				UIGameplayElementNames gname,
				bool reload_hint,
				bool grenade_launcher)
		{
			var bullets_clip_str = UINumericStrings.GetStr(bullets_left_in_cartridge);
			// Second string for the total rounds carried, drawn smaller and dimmer than the clip
			// count.
			var bullets_reserve_str = UINumericStrings.GetStr(bullets_total);

			var panel_margin_px = -43;
			var panel_margin_py = -31;

			var panel_width = 147;
			var panel_height = 80;

			var main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width,
				panel_height,
				alpha * main_body_alpha);

			var color1 = new Color(alpha, alpha, alpha, alpha);

			var widget_xpos = -35;
			var widget_ypos = -26;

			// MeasureString gives the reserve text's size at scale 1; it is drawn at 0.86, so the
			// drawn width is extent.X * 0.86.
			var reserve_extent = gameFont.MeasureString(bullets_reserve_str);
			// Right-aligns the reserve count so it ends about 44 px right of the anchor. For a
			// string 30 px wide, 30 * 0.86 = 25.8, truncated to 25, gives an offset of 19, and the
			// text spans from x + 19 to roughly x + 44.
			var reserve_nudge_xos = 44 - (int)(reserve_extent.X*0.86f);

			var veryalpha = 0.8f * alpha;
			var clip_color = new Color(veryalpha, veryalpha, veryalpha, alpha);

			// The shotgun icon sits 6 px lower than the other weapon icons (y - 20 instead of y -
			// 26).
			if (gname == UIGameplayElementNames.Shotgun)
			{
				widget_ypos = -20;
			}

			spriteBatch.Draw(
					uiGameplayElementsTex, 
					new Vector2(
						panel_xx + widget_xpos,
						panel_yy + widget_ypos), 
					UIGameplayElementWidgets.Get(gname),
					color1);

			// When grenade_launcher is set, a grenade icon is drawn at (-7, -8), over the weapon
			// icon.
			if (grenade_launcher)
			{
				int torch_px = -7;
				int torch_py = -8;
				spriteBatch.Draw(
						uiGameplayElementsTex, 
						new Vector2(
							panel_xx + torch_px,
							panel_yy + torch_py),
						UIGameplayElementWidgets.Get(UIGameplayElementNames.Grenade),
						color1);
			}

			if (reload_hint)
			{
				spriteBatch.Draw(
						uiWidgetsTex,
						new Vector2(panel_xx, panel_yy + 26),
						UIWidgets.Get(UIWidgetsNames.Button_X),
						color1,
						0.0f,
						new Vector2(0, 0),
						0.59f,
						SpriteEffects.None,
						0.0f);

				spriteBatch.DrawString(
						gameFont,
						"RELOAD",
						new Vector2(panel_xx + 20, panel_yy + 26),
						clip_color,
						0.0f,
						new Vector2(0, 0),
						0.59f,
						SpriteEffects.None,
						0.0f);
			}

			// The reserve count is drawn before the clip count, in the dimmed grey at scale 0.86.
			spriteBatch.DrawString(
					gameFont,
					bullets_reserve_str,
					new Vector2(panel_xx+reserve_nudge_xos, panel_yy),
					clip_color,
					0.0f,
					new Vector2(0, 0),
					0.86f,
					SpriteEffects.None,
					0.0f);

			// The clip count starts at x + 50, just past the right-aligned reserve count's end at
			// about x + 44.
			spriteBatch.DrawString(
					gameFont,
					bullets_clip_str,
					new Vector2(panel_xx + 50, panel_yy - 7),
					color1,
					0.0f,
					new Vector2(0, 0),
					1.13f,
					SpriteEffects.None,
					0.0f);
		}

		/// <summary>
		/// Co-op form of the reserve ammo panel; every horizontal offset and scale is doubled so
		/// the layout keeps its proportions when stretched.
		/// </summary>
		public static void DrawGameplayElement_GunPanel_Coop(
				int panel_xx,
				int panel_yy,
				float alpha,
				int bullets_left_in_cartridge,
				int bullets_total,
				UIGameplayElementNames gname,
				bool reload_hint,
				bool grenade_launcher)
		{
			var bullets_clip_str = UINumericStrings.GetStr(bullets_left_in_cartridge);
			var bullets_reserve_str = UINumericStrings.GetStr(bullets_total);

			var panel_margin_px = -43;
			var panel_margin_py = -31;

			var panel_width = 147;
			var panel_height = 80-14;

			// 147 * 2 - 15 = 279 px wide and 80 - 14 = 66 px high.
			panel_width = panel_width*2-15;

			var main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width,
				panel_height,
				alpha * main_body_alpha);

			var color1 = new Color(alpha, alpha, alpha, alpha);

			var widget_xpos = -35;
			var widget_ypos = -26;

			var reserve_extent = gameFont.MeasureString(bullets_reserve_str);
			// Same alignment as the single-player panel; doubling this offset below, with text
			// scaled 1.72 on x, puts the reserve text's right edge near x + 88.
			var reserve_nudge_xos = 44 - (int)(reserve_extent.X*0.86f);

			var veryalpha = 0.8f * alpha;
			var clip_color = new Color(veryalpha, veryalpha, veryalpha, alpha);

			if (gname == UIGameplayElementNames.Shotgun)
			{
				widget_ypos = -20;
			}

			spriteBatch.Draw(
					uiGameplayElementsTex, 
					new Vector2(panel_xx + widget_xpos, panel_yy + widget_ypos), 
					UIGameplayElementWidgets.Get(gname),
					color1,
					0.0f,
					new Vector2(0, 0),
					new Vector2(2, 1),
					SpriteEffects.None,
					0.0f);

			if (grenade_launcher)
			{
				// The grenade offset is doubled on x (-14) to match the stretched weapon icon it
				// overlays.
				int torch_px = -7*2;
				int torch_py = -8;
				spriteBatch.Draw(
						uiGameplayElementsTex, 
						new Vector2(
							panel_xx + torch_px,
							panel_yy + torch_py),
						UIGameplayElementWidgets.Get(UIGameplayElementNames.Grenade),
						color1,
						0.0f,
						new Vector2(0, 0),
						new Vector2(2, 1),
						SpriteEffects.None,
						0.0f);
			}

			spriteBatch.DrawString(
					gameFont,
					bullets_reserve_str,
					new Vector2(panel_xx+reserve_nudge_xos*2, panel_yy),
					clip_color,
					0.0f,
					new Vector2(0, 0),
					new Vector2(1.72f, 0.86f),
					SpriteEffects.None,
					0.0f);

			// The clip count starts at x + 100, twice the single-player offset, following the
			// reserve text's doubled right edge.
			spriteBatch.DrawString(
					gameFont,
					bullets_clip_str,
					new Vector2(panel_xx + 50*2, panel_yy - 7),
					color1,
					0.0f,
					new Vector2(0, 0),
					new Vector2(2.26f, 1.13f),
					SpriteEffects.None,
					0.0f);
		}

		/// <summary>
		/// Draws a small prompt panel showing the Y button next to a faded icon of the weapon that
		/// can be swapped to.
		/// </summary>
		public static void DrawGameplayElement_SwapWeaponPanel(
				int panel_xx,
				int panel_yy,
				float alpha,
				WeaponNames weapon_name)
		{
			// Only the five listed weapons have an icon; for any other WeaponNames value the
			// method returns before drawing anything, window included.
			var gname = UIGameplayElementNames.NotUsed;
			if (weapon_name == WeaponNames.Pistol) {
				gname = UIGameplayElementNames.Pistol;
			} else if (weapon_name == WeaponNames.Shotgun) {
				gname = UIGameplayElementNames.Shotgun;
			} else if (weapon_name == WeaponNames.Rifle) {
				gname = UIGameplayElementNames.Rifle;
			} else if (weapon_name == WeaponNames.MachineGun) {
				gname = UIGameplayElementNames.MachineGun;
			} else if (weapon_name == WeaponNames.FlameThrower) {
				gname = UIGameplayElementNames.FlameThrower;
			} else {
				return;
			}

			var panel_margin_px = -43;
			var panel_margin_py = -31;

			var panel_width = 147;
			// The window is 33 px high, from panel_yy - 31 to panel_yy + 2, so only one row of
			// content fits.
			var panel_height = 33;

			var main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width,
				panel_height,
				alpha * main_body_alpha);

			var color1 = new Color(alpha, alpha, alpha, alpha);

			var widget_xpos = -35;
			var widget_ypos = -26;

			var veryalpha = 0.8f * alpha;
			// The gun icon uses the dimmed tint, so it reads as a hint beside the full-white
			// button.
			var hint_color = new Color(veryalpha, veryalpha, veryalpha, alpha);

			spriteBatch.Draw(
					uiWidgetsTex, 
					new Vector2(
						panel_xx + widget_xpos,
						panel_yy + widget_ypos), 
					UIWidgets.Get(UIWidgetsNames.Button_Y),
					color1,
					0.0f,
					new Vector2(0, 0),
					0.75f,
					SpriteEffects.None,
					0.0f);

			// Each weapon reachable here has its own branch below, so these starting values are
			// always replaced before the icon is drawn.
			var gun_px = 38;
			var gun_py = 2;
			var gun_s = 0.6f;

			if (gname == UIGameplayElementNames.Pistol) {
				gun_px = 36;
				gun_py = 0;
				gun_s = 0.77f;
			} else if (gname == UIGameplayElementNames.Shotgun) {
				gun_px = 9;
				gun_py = 4;
				gun_s = 0.6f;
			} else if (gname == UIGameplayElementNames.MachineGun) {
				gun_py = -3;
				gun_s = 0.47f;
				gun_px = 29;
				gun_s = 0.77f;
			} else if (gname == UIGameplayElementNames.Rifle) {
				gun_px = 10;
				gun_py = 0;
				gun_s = 0.6f;
			} else if (gname == UIGameplayElementNames.FlameThrower) {
				gun_px = 28;
				gun_py = 2;
				gun_s = 0.6f;
			}

			// The gun's y is measured from the button's top row (panel_yy - 26) plus the
			// per-weapon gun_py, and it is scaled uniformly by gun_s.
			spriteBatch.Draw(
					uiGameplayElementsTex, 
					new Vector2(
						panel_xx + gun_px,
						panel_yy + widget_ypos + gun_py), 
					UIGameplayElementWidgets.Get(gname), 
					hint_color,
					0.0f,
					new Vector2(0, 0),
					gun_s,
					SpriteEffects.None,
					0.0f);
		}

		/// <summary>
		/// Co-op form of the swap prompt: a 279 px wide window, the Y button stretched to (1.5,
		/// 0.75), and the gun icon doubled on x.
		/// </summary>
		public static void DrawGameplayElement_SwapWeaponPanel_Coop(
				int panel_xx,
				int panel_yy,
				float alpha,
				WeaponNames weapon_name)
		{
			UIGameplayElementNames gname = UIGameplayElementNames.NotUsed;
			if (weapon_name == WeaponNames.Pistol) {
				gname = UIGameplayElementNames.Pistol;
			} else if (weapon_name == WeaponNames.Shotgun) {
				gname = UIGameplayElementNames.Shotgun;
			} else if (weapon_name == WeaponNames.Rifle) {
				gname = UIGameplayElementNames.Rifle;
			} else if (weapon_name == WeaponNames.MachineGun) {
				gname = UIGameplayElementNames.MachineGun;
			} else if (weapon_name == WeaponNames.FlameThrower) {
				gname = UIGameplayElementNames.FlameThrower;
			} else {
				return;
			}

			int panel_margin_px = -43;
			int panel_margin_py = -31;

			int panel_width = 147;
			int panel_height = 33;

			panel_width = panel_width*2-15;

			float main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width,
				panel_height,
				alpha * main_body_alpha);

			var color1 = new Color(alpha, alpha, alpha, alpha);

			// The button sits 2 px further right than in the single-player panel, at x - 33.
			int widget_xpos = -35+2;
			int widget_ypos = -26;

			float veryalpha = 0.8f * alpha;
			var hint_color = new Color(veryalpha, veryalpha, veryalpha, alpha);

			spriteBatch.Draw(
					uiWidgetsTex, 
					new Vector2(
						panel_xx + widget_xpos,
						panel_yy + widget_ypos), 
					UIWidgets.Get(UIWidgetsNames.Button_Y),
					color1,
					0.0f,
					new Vector2(0, 0),
					new Vector2(1.5f, 0.75f),
					SpriteEffects.None,
					0.0f);

			int gun_px = 38;
			int gun_py = 2;
			float gun_s = 0.6f;

			if (gname == UIGameplayElementNames.Pistol) {
				gun_px = 36;
				gun_py = 0;
				gun_s = 0.77f;
			} else if (gname == UIGameplayElementNames.Shotgun) {
				gun_px = 9;
				gun_py = 4;
				gun_s = 0.6f;
			} else if (gname == UIGameplayElementNames.MachineGun) {
				gun_py = -3;
				gun_px = 29;
				gun_s = 0.77f;
			} else if (gname == UIGameplayElementNames.Rifle) {
				gun_px = 10;
				gun_py = 0;
				gun_s = 0.6f;
			} else if (gname == UIGameplayElementNames.FlameThrower) {
				gun_px = 28;
				gun_py = 2;
				gun_s = 0.6f;
			}

			// An extra 29 px moves the gun right, past the wider button; with a pistol it lands at
			// x + 36 + 29 = x + 65, scaled (1.54, 0.77).
			spriteBatch.Draw(
					uiGameplayElementsTex, 
					new Vector2(
						panel_xx + gun_px+29,
						panel_yy + widget_ypos + gun_py),
					UIGameplayElementWidgets.Get(gname), 
					hint_color,
					0.0f,
					new Vector2(0, 0),
					new Vector2(gun_s*2, gun_s),
					SpriteEffects.None,
					0.0f);
		}

		/// <summary>
		/// Draws the health-pack counter: the B button, a first-aid icon and the number of packs.
		/// </summary>
		public static void DrawGameplayElement_HealthPack(
				int panel_xx,
				int panel_yy,
				float alpha,
				int num_healthpacks)
		{
			int panel_nudge = 1;
			int panel_nudge_health = 31;

			// Added to the 89 px base width, giving a 115 px window from panel_xx - 43 to panel_xx
			// + 72.
			int widget_extra_width = 26;

			string healthpacks_str = UINumericStrings.GetStr(num_healthpacks);

			int panel_margin_px = -43;
			int panel_margin_py = -12;

			int panel_width = 89;
			int panel_height = 50;

			int widget_xpos = -31;
			int widget_ypos = -2;

			int number_xpos = 15;

			float main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width + widget_extra_width,
				panel_height,
				alpha * main_body_alpha);

			var color1 = new Color(alpha, alpha, alpha, alpha);

			// The button is placed from the original anchor, before panel_xx is shifted below.
			spriteBatch.Draw(
					uiWidgetsTex,
					new Vector2(panel_xx-35, panel_yy + panel_nudge),
					UIWidgets.Get(UIWidgetsNames.Button_B),
					color1,
					0.0f,
					new Vector2(0, 0),
					0.75f,
					SpriteEffects.None,
					0.0f);

			// Moves the anchor 31 px right, so the icon and number offsets that follow are
			// relative to the shifted point: the icon lands at the original x + 0 and the number
			// at x + 31 + 15 - 3 = x + 43.
			panel_xx += panel_nudge_health;

			spriteBatch.Draw(
					uiGameplayElementsTex, 
					new Vector2(
						panel_xx + widget_xpos, 
						panel_yy + widget_ypos), 
					UIGameplayElementWidgets.Get(UIGameplayElementNames.FirstAid1), 
					color1);

			spriteBatch.DrawString(
					gameFont,
					healthpacks_str,
					new Vector2(
						panel_xx + number_xpos - 3,
						panel_yy),
					color1,
					0.0f,
					new Vector2(0, 0),
					0.86f,
					SpriteEffects.None,
					0.0f);
		}

		/// <summary>
		/// Co-op form of the health-pack counter, 193 px wide with the button, icon and number all
		/// stretched on x.
		/// </summary>
		public static void DrawGameplayElement_HealthPack_Coop(
				int panel_xx,
				int panel_yy,
				float alpha,
				int num_healthpacks)
		{
			int panel_nudge = 1;
			int panel_nudge_health = 31;

			string healthpacks_str = UINumericStrings.GetStr(num_healthpacks);

			int panel_margin_px = -43;
			int panel_margin_py = -12;

			// 89 + 104 = 193 px, so the window runs from panel_xx - 43 to panel_xx + 150.
			int panel_width = 89+104;
			int panel_height = 50;

			int widget_xpos = -9;
			int widget_ypos = -2;

			// The number offset 15 + 50 + 1 + 10 = 76; after the 31 px anchor shift below, the
			// number starts at the original x + 104.
			int number_xpos = 15+50+1+10;

			float main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width,
				panel_height,
				alpha * main_body_alpha);

			var color1 = new Color(alpha, alpha, alpha, alpha);

			spriteBatch.Draw(
					uiWidgetsTex,
					new Vector2(panel_xx-36, panel_yy + panel_nudge),
					UIWidgets.Get(UIWidgetsNames.Button_B),
					color1,
					0.0f,
					new Vector2(0, 0),
					new Vector2(1.5f, 0.75f),
					SpriteEffects.None,
					0.0f);

			// After this shift, the icon (offset -9) starts at the original x + 22 and is drawn at
			// scale (2, 1).
			panel_xx += panel_nudge_health;

			spriteBatch.Draw(
					uiGameplayElementsTex, 
					new Vector2(
						panel_xx + widget_xpos,
						panel_yy + widget_ypos), 
					UIGameplayElementWidgets.Get(UIGameplayElementNames.FirstAid1), 
					color1,
					0.0f,
					new Vector2(0, 0),
					new Vector2(2, 1),
					SpriteEffects.None,
					0.0f);

			spriteBatch.DrawString(
					gameFont,
					healthpacks_str,
					new Vector2(
						panel_xx + number_xpos - 3,
						panel_yy),
					color1,
					0.0f,
					new Vector2(0, 0),
					new Vector2(1.72f, 0.86f),
					SpriteEffects.None,
					0.0f);
		}

		/// <summary>
		/// Draws the grenade counter: the LB button, a grenade icon and the number of grenades, in
		/// a 115 px wide window.
		/// </summary>
		public static void DrawGameplayElement_Grenades(
				int panel_xx,
				int panel_yy,
				float alpha,
				int num_grenades)
		{
			string grenade_str = UINumericStrings.GetStr(num_grenades);

			int widget_extra_width = 26;

			int panel_nudge = 1;
			int panel_nudge_grenade = 26;

			int panel_margin_px = -43;
			int panel_margin_py = -12;

			int panel_width = 89;
			int panel_height = 50;

			int widget_xpos = -31+2;
			int widget_ypos = -6;

			int number_xpos = 7;

			float main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width + widget_extra_width,
				panel_height,
				alpha * main_body_alpha);

			var color1 = new Color(alpha, alpha, alpha, alpha);


			// The LB button is drawn at 0.76 scale, slightly larger than the 0.75 used for the
			// other small buttons.
			spriteBatch.Draw(
					uiWidgetsTex,
					new Vector2(panel_xx-35, panel_yy + panel_nudge),
					UIWidgets.Get(UIWidgetsNames.Button_LB),
					color1,
					0.0f,
					new Vector2(0, 0),
					0.76f,
					SpriteEffects.None,
					0.0f);

			// Shifts the anchor 26 px right; the grenade icon (offset -29) then sits at the
			// original x - 3 and the number at x + 33.
			panel_xx += panel_nudge_grenade;

			spriteBatch.Draw(
					uiGameplayElementsTex, 
					new Vector2(panel_xx + widget_xpos, panel_yy + widget_ypos), 
					UIGameplayElementWidgets.Get(UIGameplayElementNames.Grenade), 
					color1);

			spriteBatch.DrawString(
					gameFont,
					grenade_str,
					new Vector2(
						panel_xx + number_xpos,
						panel_yy),
					color1,
					0.0f,
					new Vector2(0, 0),
					0.86f,
					SpriteEffects.None,
					0.0f);
		}

		/// <summary>
		/// Draws the torch panel: the small RB button and a torch icon, chosen by shine between the
		/// lit and unlit image.
		/// </summary>
		public static void DrawGameplayElement_Torch(
				int panel_xx,
				int panel_yy,
				float alpha,
				bool shine)
		{
			UIWidgetsNames wname = shine ? UIWidgetsNames.Torch_Shine : UIWidgetsNames.Torch_NoShine;

			int panel_nudge = -6;
			int panel_nudge_grenade_launcher = 26;

			int widget_extra_width = 26;

			int panel_margin_px = -43;
			int panel_margin_py = -12;

			int panel_width = 89;
			// The window is only 36 px high because this panel has no number row.
			int panel_height = 36;

			int widget_xpos = -25;
			int widget_ypos = -1;

			float widget_size = 0.9f;

			float main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width + widget_extra_width,
				panel_height,
				alpha * main_body_alpha);

			var color1 = new Color(alpha, alpha, alpha, alpha);

			spriteBatch.Draw(
					uiWidgetsTex,
					new Vector2(panel_xx-35, panel_yy + panel_nudge),
					UIWidgets.Get(UIWidgetsNames.Button_RB_Small),
					color1,
					0.0f,
					new Vector2(0, 0),
					1.0f,
					SpriteEffects.None,
					0.0f);

			// After this 26 px shift, the torch icon starts at the original x + 1, drawn at 0.9
			// scale.
			panel_xx += panel_nudge_grenade_launcher;

			spriteBatch.Draw(
					uiWidgetsTex, 
					new Vector2(panel_xx + widget_xpos, panel_yy + widget_ypos), 
					UIWidgets.Get(wname), 
					color1,
					0.0f,
					new Vector2(0, 0),
					widget_size,
					SpriteEffects.None,
					0.0f);
		}

		/// <summary>
		/// Co-op torch panel: a 193 px wide window, the RB button doubled on x, and the torch icon
		/// scaled (1.8, 0.9).
		/// </summary>
		public static void DrawGameplayElement_Torch_Coop(
				int panel_xx,
				int panel_yy,
				float alpha,
				bool shine)
		{
			UIWidgetsNames wname = shine ? UIWidgetsNames.Torch_Shine : UIWidgetsNames.Torch_NoShine;

			int panel_nudge = -6;
			int panel_nudge_grenade_launcher = 26;


			int panel_margin_px = -43;
			int panel_margin_py = -12;

			int panel_width = 89;
			int panel_height = 36;

			int widget_xpos = 2;
			int widget_ypos = -1;

			float widget_size = 0.9f;

			float main_body_alpha = 0.4f;
			int widget_extra_width = 104;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width + widget_extra_width,
				panel_height,
				alpha * main_body_alpha);

			var color1 = new Color(alpha, alpha, alpha, alpha);

			spriteBatch.Draw(
					uiWidgetsTex,
					new Vector2(panel_xx-35+1, panel_yy + panel_nudge),
					UIWidgets.Get(UIWidgetsNames.Button_RB_Small),
					color1,
					0.0f,
					new Vector2(0, 0),
					new Vector2(2, 1),
					SpriteEffects.None,
					0.0f);

			// The icon offset here is +2, so after the shift the torch starts at the original x +
			// 28.
			panel_xx += panel_nudge_grenade_launcher;

			spriteBatch.Draw(
					uiWidgetsTex, 
					new Vector2(panel_xx + widget_xpos, panel_yy + widget_ypos), 
					UIWidgets.Get(wname),
					color1,
					0.0f,
					new Vector2(0, 0),
					new Vector2(widget_size*2, widget_size),
					SpriteEffects.None,
					0.0f);
		}

		/// <summary>
		/// Draws the shield panel: the small LT button and one filled bar per remaining shield
		/// charge, sharing a 61 px track split evenly by the maximum charge count.
		/// </summary>
		public static void DrawGameplayElement_ShieldEnergy(
				int panel_xx,
				int panel_yy,
				float alpha,
				int num_shield_charges,
				int max_shield_charges)
		{
			// Negative charge counts are treated as zero, which draws no bars.
			if (num_shield_charges < 0) {
				num_shield_charges = 0;
			}
			// A maximum below 1 is raised to 1 so the bar-width division below never divides by
			// zero; the track is then one full-width bar.
			if (max_shield_charges < 1) {
				max_shield_charges = 1;
			}

			int panel_nudge = -4;

			int widget_extra_width = 26;

			int panel_margin_px = -43;
			int panel_margin_py = -12;

			int panel_width = 89;
			int panel_height = 41;

			int energy_ypos = 4;

			float main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width + widget_extra_width,
				panel_height,
				alpha * main_body_alpha);

			var color1 = new Color(alpha, alpha, alpha, alpha);
			var ccol = ColourScheme.UIColour_Shield;
			// The shield colour has all four channels multiplied by alpha, keeping it
			// premultiplied so the bars fade with the panel.
			Color color2 = new Color(ccol.ToVector4()*alpha);

			int energy_x = 61;

			int extra_pad_x = -1;

			Rectangle r = new Rectangle(
					panel_xx + extra_pad_x, 
					panel_yy + energy_ypos, 
					energy_x, 
					9);

			spriteBatch.Draw(
					uiWidgetsTex,
					new Vector2(panel_xx-35, panel_yy + panel_nudge),
					UIWidgets.Get(UIWidgetsNames.Button_LT_Small),
					color1,
					0.0f,
					new Vector2(0, 0),
					1.0f,
					SpriteEffects.None,
					0.0f);


			int gap = 5;
			// Each bar gets an equal share of the track after the gaps; integer division drops any
			// remainder. With max 3: (61 - 5 * 2) / 3 = 17, so bars start at offsets 0, 22 and 44
			// and the last ends at 61.
			int bar = (energy_x - gap*(max_shield_charges-1))/max_shield_charges;
			
			// The count is not capped at max_shield_charges, so each charge beyond it adds another
			// bar further to the right.
			for (int i = 0; i < num_shield_charges; ++i) {
				r = new Rectangle(
						panel_xx + extra_pad_x + (gap+bar)*i, 
						panel_yy + energy_ypos, 
						bar, 
						9);
				// Each bar is the WhiteSquare widget stretched into the destination rectangle and
				// tinted with the shield colour.
				spriteBatch.Draw(
						uiWidgetsTex, 
						r, 
						UIWidgets.Get(UIWidgetsNames.WhiteSquare), 
						color2);
			}
		}

		/// <summary>
		/// Co-op shield panel: a 193 px window and a longer 115 px track, starting 23 px right of
		/// the anchor, with 8 px gaps between bars.
		/// </summary>
		public static void DrawGameplayElement_ShieldEnergy_Coop(
				int panel_xx,
				int panel_yy,
				float alpha,
				int num_shield_charges,
				int max_shield_charges)
		{
			if (num_shield_charges < 0) {
				num_shield_charges = 0;
			}
			if (max_shield_charges < 1) {
				max_shield_charges = 1;
			}

			int panel_nudge = -4;
			int widget_extra_width = 104;

			int panel_margin_px = -43;
			int panel_margin_py = -12;

			int panel_width = 89;
			int panel_height = 41;

			int energy_ypos = 4;

			float main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width+widget_extra_width,
				panel_height,
				alpha * main_body_alpha);

			var color1 = new Color(alpha, alpha, alpha, alpha);
			// A fixed light-blue tint, with each colour channel multiplied by alpha and alpha
			// itself as the fourth channel.
			var color2 = new Color(
					0.678f*alpha,
					0.847f*alpha,
					0.902f*alpha,
					alpha);

			int energy_x = 115;

			int extra_pad_x = 23;

			Rectangle r = new Rectangle(
					panel_xx + extra_pad_x, 
					panel_yy + energy_ypos, 
					energy_x, 
					9);

			spriteBatch.Draw(
					uiWidgetsTex,
					new Vector2(panel_xx-35, panel_yy + panel_nudge),
					UIWidgets.Get(UIWidgetsNames.Button_LT_Small),
					color1,
					0.0f,
					new Vector2(0, 0),
					new Vector2(2, 1),
					SpriteEffects.None,
					0.0f);


			int gap = 8;
			// With max 3: (115 - 8 * 2) / 3 = 33, so bars start at offsets 0, 41 and 82 from the
			// track's left edge and the last ends at 115.
			int bar = (energy_x - gap*(max_shield_charges-1))/max_shield_charges;
			
			for (int i = 0; i < num_shield_charges; ++i) {
				r = new Rectangle(
						panel_xx + extra_pad_x + (gap+bar)*i, 
						panel_yy + energy_ypos, 
						bar, 
						9);
				spriteBatch.Draw(
						uiWidgetsTex, 
						r, 
						UIWidgets.Get(UIWidgetsNames.WhiteSquare), 
						color2);
			}
		}

		/// <summary>
		/// Draws the heart panel: an outlined heart and the heart count beside it, with no button
		/// prompt.
		/// </summary>
		public static void DrawGameplayElement_HeartHealth(
				int panel_xx,
				int panel_yy,
				float alpha,
				int num_hearts)
		{
			string st_hearts = UINumericStrings.GetStr(num_hearts);

			var color1 = new Color(alpha, alpha, alpha, alpha);

			int panel_margin_px = -43;
			int panel_margin_py = -11;

			// The window spans from panel_xx - 43 to panel_xx + 87 and from panel_yy - 11 to
			// panel_yy + 39.
			int panel_width = 130;
			int panel_height = 50;

			int widget_xpos = -27;
			int widget_ypos = -6;

			int number_xpos = 31;
			int number_ypos = -4;

			float main_body_alpha = 0.4f;

			DrawWindow_MainBodyNoSpriteBatchBegin(
				panel_xx + panel_margin_px,
				panel_yy + panel_margin_py,
				panel_width,
				panel_height,
				alpha * main_body_alpha);

			float heart_scale = 1.0f;

			spriteBatch.Draw(
					uiWidgetsTex, 
					new Vector2(
						panel_xx + widget_xpos,
						panel_yy + widget_ypos), 
					UIWidgets.Get(UIWidgetsNames.HeartOutline),
					color1,
					0.0f,
					new Vector2(0, 0),
					heart_scale,
					SpriteEffects.None,
					0.0f);

			// The count is drawn at the same 1.13 scale as the clip counts, 31 px right of and 4
			// px above the anchor.
			spriteBatch.DrawString(
					gameFont,
					st_hearts,
					new Vector2(
						panel_xx + number_xpos,
						panel_yy + number_ypos),
					color1,
					0.0f,
					new Vector2(0, 0),
					1.13f,
					SpriteEffects.None,
					0.0f);
		}
	}
}
