using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media.StandIn;

namespace ZombieDeathQuota
{
	public static partial class UIRenderer
	{
		public static SpriteFont uiFontSmall;

		// How dark the black backing under the menus is (DrawDarkenedBar and its variants)
		public const float BlackBackingAlpha = 0.7f;

		static readonly string[] pauseSensitivityNames = { "Low", "Medium", "High", "Very High" };

		#region Load and Initialise

		public static void LoadAndInitialiseContent(GraphicsDevice graphicsDev, ContentManager content)
		{
			graphicsDevice = graphicsDev;
			contentManager = content;

			// Keep a sprite batch handed over earlier with SetSpriteBatch; the renderer shares ours
			if (spriteBatch == null)
			{
				spriteBatch = new SpriteBatch(graphicsDevice);
			}

			if (Renderer.spriteBatch == null)
			{
				Renderer.SetSpriteBatch(spriteBatch);
			}

			// The UI is laid out for a 720p screen
			ScreenWidth = 1280;
			ScreenHeight = 720;

			gameFont = LoadFont("GameFont");
			uiFontSmall = LoadFont("UIFontSmall");
			uiFont1 = LoadFont("UIFont1");

			logoTex = contentManager.Load<Texture2D>("Logo");
			uiWidgetsTex = contentManager.Load<Texture2D>("UIWidgets");
			uiGameplayElementsTex = contentManager.Load<Texture2D>("UIGameplayElements");
			uiControllerConfigTex = contentManager.Load<Texture2D>("UIControllerConfig");
			playerSelectTexture = contentManager.Load<Texture2D>("PlayerSelect");

			// The advert video is a blank frame (video playback is a stand-in)
			advertVideo = new Video(contentManager.Load<Texture2D>("AdvertVideo"));

			// Menu background: the robot columns at full brightness
			bgImageAnim = new BackgroundImageAnim(ScreenWidth, ScreenHeight);
			bgRobotBrightness = 1.0f;
			bgRobotBrightnessEyes = 1.0f;

			// HUD text glows
			InitialiseHighlighters();

			// Multiplayer info boards, victim boards and the gamertags over the players' heads
			InitialiseMultiplayerUIRenderer();
			overTheHeadBoards.LoadAndInitialiseContent(graphicsDevice, gameFont);
		}

		/// <summary>
		/// Gamertags are arbitrary text: characters the font lacks are drawn as '?' instead of throwing
		/// </summary>
		static SpriteFont LoadFont(string asset_name)
		{
			SpriteFont font = contentManager.Load<SpriteFont>(asset_name);

			if (font.DefaultCharacter == null && font.Characters.Contains('?'))
			{
				font.DefaultCharacter = '?';
			}

			return font;
		}

		#endregion

		#region Windows

		/// <summary>
		/// A window body on its own: begins and ends its own sprite batch
		/// </summary>
		public static void DrawWindow_MainBody(int x, int y, int width, int height, float alpha)
		{
			Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			DrawWindow_MainBodyNoSpriteBatchBegin(x, y, width, height, alpha);

			Stereo3D.End();
		}

		/// <summary>
		/// The filled body of a window (rounded corners, no edge lines) inside a sprite batch already begun;
		/// the backing panel of the HUD and of the pop-ups
		/// </summary>
		public static void DrawWindow_MainBodyNoSpriteBatchBegin(int x, int y, int width, int height, float alpha)
		{
			Color fillCol = ColourScheme.GetColour_Color_PM(ColorSchemeNames.EditorGridMajor, alpha);

			int size = 14;

			//Left Top
			spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, y),
				UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol);
			//Right Top
			spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, y, true, false),
				UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.5f);
			//Left Bottom
			spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, height + y, false, true),
				UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipVertically, 0.5f);
			//Right Bottom
			spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, height + y, true, true),
				UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, 0.5f);

			//top
			spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, y, width - (size * 2), size),
				UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fillCol);

			//bottom
			spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, y + height - size, width - (size * 2), size),
				UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipVertically, 0.5f);

			//left
			spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, y + size, size, height - (size * 2)),
				UIWidgets.Get(UIWidgetsNames.HorizontalEdgeFilled), fillCol, 0, Vector2.Zero, SpriteEffects.None, 0.5f);

			//right
			spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + width - size, y + size, size, height - (size * 2)),
				UIWidgets.Get(UIWidgetsNames.HorizontalEdgeFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.5f);

			//fill center
			spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, y + size, width - (size * 2), height - (size * 2)),
				UIWidgets.Get(UIWidgetsNames.WhiteSquare), fillCol);
		}

		#endregion

		#region Title Screen

		public static void Draw_StartLogo(float alpha)
		{
			int logo_top_y = 150;
			int prompt_xx = 128;
			int prompt_yy = 616;

			Vector2 logo_position = new Vector2((ScreenWidth - logoTex.Width) / 2, logo_top_y);

			Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			spriteBatch.Draw(logoTex, logo_position, ColourScheme.WhiteBlendPM(alpha));

			DrawBuildBottomBarText(prompt_xx, prompt_yy, "Start", UIWidgetsNames.Button_A, alpha);

			Stereo3D.End();
		}

		/// <summary>
		/// Draws nothing: the Selsatix logo was taken off the title screen (TitleScreen's "RemoveSelsatixLogo"),
		/// as DrawEdelicaInfo was emptied before it
		/// </summary>
		public static void DrawSelsatixInfo(float alpha)
		{
		}

		#endregion

		#region Online Gameplay HUD

		/// <summary>
		/// The intro panel of an online match, shown while OnlineWorld fades its intro text in and out:
		/// the game mode and how long the match lasts
		/// </summary>
		public static void DrawLevelStartText_OnlineVersion()
		{
			if (World.onlineWorld.LevelIntroTextHasFinishedShowing() == true)
			{
				return;
			}

			float alpha = World.onlineWorld.LevelIntroTextFadeValue();

			if (alpha < 0.001f)
			{
				return;
			}

			int panelYOffset = 300;
			int wind_xx = 458;
			int wind_width = 364;
			int wind_height = 122;
			float windowAlpha = 0.8f;

			int frames_per_second = 30;
			int match_seconds = OnlineWorld.NUM_GAMEPLAY_FRAMES_PER_SESSION / frames_per_second;

			string mode_txt = World.onlineWorld.GetOnlineGameModeNameString();
			string rules_txt = "Most kills in " + UINumericStrings.GetTimerCoundownStr(match_seconds);

			float centre_xx = wind_xx + (wind_width / 2);
			float mode_xx = centre_xx - (uiFontSmall.MeasureString(mode_txt).X / 2);
			float rules_xx = centre_xx - (uiFontSmall.MeasureString(rules_txt).X / 2);

			Stereo3D.Begin_No3D();

			DrawWindow_MainBodyNoSpriteBatchBegin(wind_xx, panelYOffset - 10, wind_width, wind_height, alpha * windowAlpha);

			DrawLevelStartText_Line(0.3f, panelYOffset, mode_xx, mode_txt, ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQ_TextRed, alpha));
			DrawLevelStartText_Line(1.86f, panelYOffset, rules_xx, rules_txt, alpha);

			Stereo3D.End();
		}

		/// <summary>
		/// The online pause menu of one player, drawn over their view from the top left corner (xx, yy).
		/// The items follow DellaOnlineExtra.PauseMenu_ReceiveJoypadMenuInput: 0 Resume, 1 Sensitivity,
		/// 2 Look Up, 3 Quit (only with show_quit_item; the first A asks for confirmation, the second quits)
		/// </summary>
		public static void DrawMultiplayerHUD_Pause(int panel_xx, int panel_yy, float alpha, int menu_item, int sensitivity, bool up_is_up, bool show_quit_item, bool show_quit_confirmation)
		{
			int panel_width = 310;
			int line_height = 34;
			int top_padding = 14;
			int text_xx = panel_xx + 24;
			int value_xx = panel_xx + 175;
			int button_height = 32;
			int num_items = show_quit_item ? 4 : 3;
			int bottom_bar_yy = panel_yy + top_padding + (line_height * (num_items + 1)) + 8;
			int panel_height = (bottom_bar_yy - panel_yy) + button_height + top_padding;
			float box_alpha = 0.8f;

			if (sensitivity < 0)
			{
				sensitivity = 0;
			}
			else if (sensitivity >= pauseSensitivityNames.Length)
			{
				sensitivity = pauseSensitivityNames.Length - 1;
			}

			DrawWindow_MainBodyNoSpriteBatchBegin(panel_xx, panel_yy, panel_width, panel_height, alpha * box_alpha);

			Color title_colour = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQX_SpookyLightGreen, alpha);
			spriteBatch.DrawString(uiFontSmall, "Paused", new Vector2(text_xx, panel_yy + top_padding), title_colour);

			int item_yy = panel_yy + top_padding + line_height;

			DrawMultiplayerHUD_PauseItem(text_xx, item_yy, value_xx, "Resume", null, menu_item == 0, alpha);
			DrawMultiplayerHUD_PauseItem(text_xx, item_yy + line_height, value_xx, "Sensitivity", pauseSensitivityNames[sensitivity], menu_item == 1, alpha);
			DrawMultiplayerHUD_PauseItem(text_xx, item_yy + (line_height * 2), value_xx, "Look Up", up_is_up ? "Push Up" : "Pull Back", menu_item == 2, alpha);

			if (show_quit_item)
			{
				string quit_text = show_quit_confirmation ? "Quit - Are You Sure?" : "Quit";
				DrawMultiplayerHUD_PauseItem(text_xx, item_yy + (line_height * 3), value_xx, quit_text, null, menu_item == 3, alpha);
			}

			// A selects (or quits once asked), B resumes
			string accept_text = show_quit_confirmation ? "Quit" : "Select";
			int first_width = DrawBuildBottomBarText(text_xx, bottom_bar_yy, accept_text, UIWidgetsNames.Button_A, alpha);
			DrawBuildBottomBarText(text_xx + first_width + 20, bottom_bar_yy, "Resume", UIWidgetsNames.Button_B, alpha);
		}

		static void DrawMultiplayerHUD_PauseItem(int text_xx, int text_yy, int value_xx, string item_text, string value_text, bool is_selected, float alpha)
		{
			Color colour = is_selected ? ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQ_TextRed, alpha) : new Color(alpha, alpha, alpha, alpha);

			spriteBatch.DrawString(uiFontSmall, item_text, new Vector2(text_xx, text_yy), colour);

			if (value_text == null)
			{
				return;
			}

			Vector2 value_size = uiFontSmall.MeasureString(value_text);

			spriteBatch.DrawString(uiFontSmall, value_text, new Vector2(value_xx, text_yy), colour);

			// Left and right arrows round the value of the selected slider
			if (is_selected)
			{
				DrawMenuSliderWidgets(value_size.X, value_xx, text_yy + (value_size.Y * 0.5f), colour);
			}
		}

		#endregion
	}
}
