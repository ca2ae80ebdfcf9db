/*
 * Holds the multiplayer HUD state and draws it: four reusable info boards that stack kill, join
 * and leave messages, one victim board per split-screen side, the over-the-head billboards, and
 * the ammo, health, score and pause panels. InitialiseMultiplayerUIRenderer creates the boards and
 * must run first. ClearForNewLevel_Multiplayer resets them for each level, and Update_Multiplayer
 * advances them every frame. Gameplay fills them through the AddInfoBoard_* and
 * Activate_VictimBoard calls, and the DrawGameplayElement_* and DrawMultiplayerHUD_* methods read
 * them back. The top-level draws wrap their work in Stereo3D.Begin/End, while the helpers they
 * call draw straight through spriteBatch with colours scaled by alpha in every channel.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using LanmeLin;
using LanmeLin.GarbageFree;
using Microsoft.Xna.Framework.Media.StandIn;

namespace ZombieDeathQuota
{
	public static partial class UIRenderer
	{
		// ---- Multiplayer HUD Info Board (Other players joining, death board etc.)

		private const int MaxNumMultiplayerInfoBoards = 4;
		/// <summary>
		/// Four fixed slots reused in place; each board keeps its own issue number so the oldest
		/// active one can be found and overwritten when no slot is free.
		/// </summary>
		static UIHudInfoBoard[] multiplayerInfoBoards;

		// playerOneVictimBoard shows the health and other status data of the player hit by player one
		static UIHudVictimBoard playerOneVictimBoard;
		/// <summary>
		/// Player two's counterpart for the right-hand view; each side's board is activated,
		/// updated and drawn independently.
		/// </summary>
		static UIHudVictimBoard playerTwoVictimBoard;


		// Our in game HUD elements displayed over player heads
		static UIOverTheHeadBoard overTheHeadBoards;

		/// <summary>
		/// Running count stamped on each new info board, incremented once per added board and reset
		/// to zero per level, so within a level a lower number means an older board.
		/// </summary>
		static int boardIssueNumber;


		// Screen display and rendering related variables
		public static float player1_ScoreboardAlpha;
		/// <summary>
		/// Base scoreboard alpha per split-screen side; the info-board draw adds the ship's own
		/// scoreboard alpha and caps the sum at 1. Player one's value is also used in a
		/// single-player game.
		/// </summary>
		public static float player2_ScoreboardAlpha;

		public static GraphicsDevice graphicsDevice;
		/// <summary>
		/// The helpers below draw through this batch without beginning it, so they rely on being
		/// called between Stereo3D.Begin and Stereo3D.End, as the callers shown here do.
		/// </summary>
		public static SpriteBatch spriteBatch;
		public static ContentManager contentManager;

		public static SpriteFont uiFont1;
		public static SpriteFont gameFont;

		static Texture2D logoTex;
		/// <summary>
		/// Atlas sampled through UIWidgets.Get; its white square is stretched and tinted to build
		/// every bar and ammo slot, and the skull on death boards comes from it too.
		/// </summary>
		public static Texture2D uiWidgetsTex;
		static Texture2D uiGameplayElementsTex;
		static Texture2D uiControllerConfigTex;

		static Texture2D bacteriaTexture;

		static Effect colourPaletteEffect;
		static Texture2D playerSelectTexture;

		public static Video advertVideo;

		static int ScreenWidth;
		static int ScreenHeight;

		static GFTextAndNumber gfScoreStr;
		static GFTextAndNumber gfHealthStr;
		static GFTextAndNumber gfTimerStr;
		static GFTextAndNumber gfSpeedStr;
		static GFTextAndNumber gfBlockRemainingStr;

		public static BackgroundImageAnim bgImageAnim;
		public static float awardUIBadgeRotation;
		public static float awardUIBadgeRotationSpeed;
		public static BadgeName awardUIBadgeName;
		public static BadgeName awardDeferredUIBadgeName;
		public static CounterStopAtEnd awardUIBadgeCounter;
		public static CounterStopAtEnd awardDeferredUIBadgeCounter;

		public static TextHighlighter highlightZDQ;
		public static TextHighlighter highlightBioHaz;
		public static TextHighlighter highlightHeart;
		public static TextHighlighter highlightGrenades;
		public static TextHighlighter highlightHealthpacks;

		public static float bgRobotBrightness;
		public static float bgRobotBrightnessEyes;

		public static void InitialiseMultiplayerUIRenderer()
		{
			// Must run before ClearForNewLevel_Multiplayer, Update_Multiplayer or any AddInfoBoard
			// call, since those index these slots with no null check.
			multiplayerInfoBoards = new UIHudInfoBoard[MaxNumMultiplayerInfoBoards];

			for (int i = 0; i < MaxNumMultiplayerInfoBoards; i++)
			{
				multiplayerInfoBoards[i] = new UIHudInfoBoard();

			}

			// One victim board per split-screen side, bound to that side when it is created.
			playerOneVictimBoard = new UIHudVictimBoard(SplitscreenPlayer.One_LHS_Della);
			playerTwoVictimBoard = new UIHudVictimBoard(SplitscreenPlayer.Two_RHS_Eric);

			overTheHeadBoards = new UIOverTheHeadBoard();

			player1_ScoreboardAlpha = 0.0f;
			player2_ScoreboardAlpha = 0.0f;
		}

		public static void ClearForNewLevel_Multiplayer()
		{
			// Restarting at zero means the first board added in the new level gets issue number 1.
			boardIssueNumber = 0;
			for (int i = 0; i < MaxNumMultiplayerInfoBoards; i++)
			{
				multiplayerInfoBoards[i].Clear();
			}

			playerOneVictimBoard.Clear();
			playerTwoVictimBoard.Clear();

			player1_ScoreboardAlpha = 0.0f;
			player2_ScoreboardAlpha = 0.0f;

		}

		public static void Update_Multiplayer()
		{
			for (int i = 0; i < MaxNumMultiplayerInfoBoards; i++)
			{
				// Every slot is updated whether or not it is active.
				multiplayerInfoBoards[i].Update();
			}


			playerOneVictimBoard.Update();
			playerTwoVictimBoard.Update();
		}

		public static void AddInfoBoard_DeathBoard(string lhs_gamertag, int lhs_id, string rhs_gamertag, int rhs_id)
		{
			// rhs_gamertag may not always be set - someone punches an AI say. When this happens we get a null string

			if (lhs_gamertag == null || rhs_gamertag == null)
			{
			    // If either name is missing, no board is shown at all, rather than a board with
			    // one side blank.
			    return;
			}
			UIRenderer.AddInfoBoard_General(lhs_gamertag, lhs_id, rhs_gamertag, rhs_id, false, false);
		}
		public static void AddInfoBoard_PlayerJoined(string lhs_gamertag)
		{
			if (lhs_gamertag == null)
			{
				return;
			}

			// A join message has no second name or ids, so a single space fills the right-hand
			// text and both ids are 0; the first flag marks it as a join/leave board and the
			// second, false here, picks the "joined" wording.
			UIRenderer.AddInfoBoard_General(lhs_gamertag, 0, " ", 0, true, false);
		}

		public static void AddInfoBoard_PlayerLeft(string lhs_gamertag)
		{
			if (lhs_gamertag == null)
			{
				return;
			}

			// Same as a join, but the second flag is true so the board is drawn with the "has
			// left" wording.
			UIRenderer.AddInfoBoard_General(lhs_gamertag, 0, " ", 0, true, true);
		}

		public static void AddInfoBoard_General(string lhs_gamertag, int lhs_id, string rhs_gamertag, int rhs_id, bool is_player_joined_message, bool is_player_left_message)
		{

			// Find the oldest active board in our list - to replace with our new death board
			int board_index_to_replace = 0;
			// Start value for the oldest-board search; an active board only counts if its number
			// is below this, otherwise the fallback to slot 0 below is used.
			int oldest_issue_number = 100000;
			bool has_found_existing_board_to_replace = false;

			bool has_found_empty_board = false;
			int empty_board_index = 0;

			// Incremented before use, so the new board always gets a number one higher than any
			// earlier board this level.
			boardIssueNumber++;

			for (int i = 0; i < MaxNumMultiplayerInfoBoards; i++)
			{

				if (multiplayerInfoBoards[i].isActive == true)
				{
					// Strict less-than keeps the lowest-index slot when two boards share the
					// oldest number.
					if (multiplayerInfoBoards[i].boardIssueNumber < oldest_issue_number)
					{
						// Store index of active board with oldest issue number
						board_index_to_replace = i;
						oldest_issue_number = multiplayerInfoBoards[i].boardIssueNumber;
						has_found_existing_board_to_replace = true;
					}

					// Every active board is pushed up, including one that may be overwritten
					// below, so the stack scrolls before the new message takes its slot.
					multiplayerInfoBoards[i].MoveUpTargetLocation();
				}
				else
				{
					if (has_found_empty_board == false)
					{
						// Only the first inactive slot is recorded.
						empty_board_index = i;
						has_found_empty_board = true;

					}
				}
			}

			// Now replace board
			if (has_found_empty_board == true)
			{
				// A free slot is always preferred to evicting a message.
				multiplayerInfoBoards[empty_board_index].InitializeDeathMessage(lhs_gamertag, lhs_id, rhs_gamertag, rhs_id, boardIssueNumber, is_player_joined_message, is_player_left_message);
			}
			else if (has_found_existing_board_to_replace == true)
			{
				// Example: all four slots are active with issues 5, 6, 7 and 8 and the new number
				// is 9; no slot is free, so the slot holding 5 is reinitialised as issue 9.
				multiplayerInfoBoards[board_index_to_replace].InitializeDeathMessage(lhs_gamertag, lhs_id, rhs_gamertag, rhs_id, boardIssueNumber, is_player_joined_message, is_player_left_message);
			}
			else
			{
				// Fallback - create our info board in first slot
				multiplayerInfoBoards[0].InitializeDeathMessage(lhs_gamertag, lhs_id, rhs_gamertag, rhs_id, boardIssueNumber, is_player_joined_message, is_player_left_message);
			}

		}

		public static void Activate_VictimBoard(SplitscreenPlayer side_to_render_on, int id_of_hit_player, string name_of_hit_player, float energy_of_hit_player, int score_of_hit_player)
		{
			// Energy is clamped to 0..1 before it is stored, so the victim bar never draws wider
			// than its frame.
			energy_of_hit_player = GeneralMathsHelpers.Clamp0To1(energy_of_hit_player);

			// Any side other than the two split-screen players is ignored.
			if (side_to_render_on == SplitscreenPlayer.One_LHS_Della)
			{
				playerOneVictimBoard.ActivateBoard(id_of_hit_player, name_of_hit_player, energy_of_hit_player, score_of_hit_player);
			}
			else if (side_to_render_on == SplitscreenPlayer.Two_RHS_Eric)
			{
				playerTwoVictimBoard.ActivateBoard(id_of_hit_player, name_of_hit_player, energy_of_hit_player, score_of_hit_player);
			}
		}


		public static void Debug_OnlineVersion()
		{
			// Debug overlay drawn without the stereo offset, listing one row of stats per session
			// member.
			Stereo3D.Begin_No3D();

			for (int i = 0; i < OnlineMultiplayerManager.sessionMembersList.Count; i++)
			{
				// Two passes per member at the same position, black first and then white over it,
				// giving a drop shadow. Rows start at y 200 and are spaced 30 px apart.
				UIRenderer.Debug_SessionMemberStats(new Vector2(50.0f, 200 + 30 * i), OnlineMultiplayerManager.sessionMembersList[i], true);
				UIRenderer.Debug_SessionMemberStats(new Vector2(50.0f, 200 + 30 * i), OnlineMultiplayerManager.sessionMembersList[i], false);
			}

			Stereo3D.End();

		}

		public static void Debug_SessionMemberStats(Vector2 startpos, SessionMember sm, bool black)
		{
			Color col = black ? Color.Black : Color.White;
			// For the black pass, yy_offset is applied to X and xx_offset to Y, so the shadow sits
			// 2 px right of and 1 px below the white text.
			float xx_offset = black ? 1.0f : 0.0f;
			float yy_offset = black ? 2.0f : 0.0f;

			spriteBatch.DrawString(gameFont, sm.gamertagName, startpos + new Vector2(yy_offset, xx_offset), col);
			// Stat columns are placed every 200 px to the right of the name.
			spriteBatch.DrawString(gameFont, "Captures = " + sm.playerCaptures.ToString(), startpos + new Vector2(200.0f + yy_offset, xx_offset), col);
			spriteBatch.DrawString(gameFont, "Kills = " + sm.playerKills.ToString(), startpos + new Vector2(400.0f + yy_offset, xx_offset), col);
			spriteBatch.DrawString(gameFont, "Deaths = " + sm.numDeaths.ToString(), startpos + new Vector2(600.0f + yy_offset, xx_offset), col);
			spriteBatch.DrawString(gameFont, "killedByID = " + sm.killedByID.ToString(), startpos + new Vector2(800.0f + yy_offset, xx_offset), col);

		}

		public static void DrawGameplayElement_OnlineVersion_InfoBoard(float alpha, SplitscreenPlayer player_view)
		{
			UIHudInfoBoard infoboard = null;
			// Player one's view reads the first player's ship; any other view reads player two's.
			Dela playerview_ship = player_view == SplitscreenPlayer.One_LHS_Della ? World.delaPlayer1 : World.ericPlayer2;
			bool twoplayergame = World.IsTwoPlayerGame();
			// Used only to tint the local player's names on death boards, so an unreliable id
			// changes only the tint.
			int localplayer_id = OnlineMultiplayerManager.GetLocalPlayerSessionID_UnreliableIfUnavailable(player_view);

			// Single-player defaults: info boards at x 0, scoreboard at y 370, scale 1, using
			// player one's base scoreboard alpha.
			int x_centre_of_info_board = 0;
			int y_centre_of_info_board = 370;
			float infoboard_scale = 1.0f;
			float scoreboard_alpha = player1_ScoreboardAlpha;
			if (twoplayergame)
			{
				// Two-player views draw the scoreboard at 1.78 times scale, with a different x and
				// y centre for each side.
				infoboard_scale = 1.78f;
				if (player_view == SplitscreenPlayer.One_LHS_Della)
				{
					x_centre_of_info_board = 92;
					y_centre_of_info_board = 257;
					scoreboard_alpha = player1_ScoreboardAlpha;
				}
				else
				{
					x_centre_of_info_board = -136;
					y_centre_of_info_board = 41;
					scoreboard_alpha = player2_ScoreboardAlpha;
				}
			}

			// The ship's own scoreboard alpha is added on top of the side's base value, so the sum
			// can exceed 1; it is capped below.
			scoreboard_alpha += playerview_ship.GetScoreboardAlpha();

			Stereo3D.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			// Sums of 0.01 or less skip the scoreboard draw entirely.
			if (scoreboard_alpha > 0.01f)
			{
				if (scoreboard_alpha > 1.0f)
				{
					scoreboard_alpha = 1.0f;
				}

				OnlineMultiplayerManager.DrawScoreBoard_Ingame(y_centre_of_info_board, 180, scoreboard_alpha, infoboard_scale, player_view);
			}

			for (int i = 0; i < MaxNumMultiplayerInfoBoards; i++)
			{
				infoboard = multiplayerInfoBoards[i];

				// Inactive slots are skipped. Every board uses the same x for this view, while its
				// y comes from the board's own position, which MoveUpTargetLocation shifts.
				if (infoboard.isActive == true)
				{
					if (infoboard.isPlayerJoinedMessage == true)
					{
						// The board's own fade is multiplied by the overall HUD alpha.
						DrawMultiplayerHUD_PlayerJoinedBoard((float)x_centre_of_info_board, infoboard.position.Y, infoboard.GetAlpha() * alpha, infoboard.lhs_Gamertag, infoboard.isPlayerLeftMessage);

					}
					else
					{
						// A name is tinted as "ours" when its stored network id matches the local
						// player's session id for this view.
						bool lhsNameIsOurPlayer = infoboard.lhs_NetworkID == localplayer_id;
						bool rhsNameIsOurPlayer = infoboard.rhs_NetworkID == localplayer_id;

						DrawMultiplayerHUD_DeathBoard((float)x_centre_of_info_board, infoboard.position.Y, infoboard.GetAlpha() * alpha, infoboard.lhs_Gamertag, infoboard.rhs_Gamertag, lhsNameIsOurPlayer, rhsNameIsOurPlayer);
					}

				}
			}

			Stereo3D.End();
		}

		public static void DrawGameplayElement_OnlineVersion(float alpha, SplitscreenPlayer player_view)
		{
			Dela playerview_ship = player_view == SplitscreenPlayer.One_LHS_Della ? World.delaPlayer1 : World.ericPlayer2;
			bool twoplayergame = World.IsTwoPlayerGame();


			Stereo3D.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			// Single-player defaults are 1008 for the score panel x and 126 for the bars panel.
			// Two-player views use 1100/256 on the left and 872/47 on the right.
			int DrawPanelOffset_XX_SoThatTextLinesUpWith2Player = 1008;
			int DrawPanelOffset_YY_Bars_SoThatTextLinesUpWith2Player = 126;
			if (twoplayergame)
			{
				if (player_view == SplitscreenPlayer.One_LHS_Della)
				{
					DrawPanelOffset_XX_SoThatTextLinesUpWith2Player = 1100;
					DrawPanelOffset_YY_Bars_SoThatTextLinesUpWith2Player = 256;
				}
				else
				{
					DrawPanelOffset_XX_SoThatTextLinesUpWith2Player = 872;
					DrawPanelOffset_YY_Bars_SoThatTextLinesUpWith2Player = 47;
				}
			}

			// The bars-panel value is passed as this panel's x, with y fixed at 589; the health
			// value drives the bottom bar and the invincibility flag swaps its colour.
			DrawMultiplayerHUD_HealthAmmoAndBoost(DrawPanelOffset_YY_Bars_SoThatTextLinesUpWith2Player, 589, 
				alpha, playerview_ship.onlineExtraInfo.MaxNumBullets, 
				playerview_ship.onlineExtraInfo.numBulletsLeft, playerview_ship.onlineExtraInfo.MaxNumShields, 
				playerview_ship.onlineExtraInfo.numShieldsLeft, 
				playerview_ship.onlineExtraInfo.GetHealth(), playerview_ship.onlineExtraInfo.GetNumberOfXRaysLeft(), 
				playerview_ship.onlineExtraInfo.IsInvincible());

			// The victim board is drawn inside the same batch, offset for the split-screen side.
			DrawMultiplayerHUD_VictimBoard(player_view, alpha, twoplayergame);

			// RHS Panel
			int timer_display = World.onlineWorld.GetAdjustedCountdownTimer();
			int top_score = OnlineMultiplayerManager.GetTopPlayerScoreDuringGameplay();
			int my_score = OnlineMultiplayerManager.GetLocalPlayerScore_UnreliableIfUnavailable(player_view);

			// The score panel shares the bars panel's y of 589 and takes its x from the per-view
			// offset above.
			DrawGameplayElement_OnlinePlayerComparisonScore(DrawPanelOffset_XX_SoThatTextLinesUpWith2Player, 589, alpha, my_score, top_score, timer_display);

			float boot_alpha = alpha;

			// The crosshair is drawn only while the viewed ship is alive.
			if (playerview_ship.onlineExtraInfo.IsAlive() == true)
			{
				DrawGameplayElement_Graticule_OnliveVersion(boot_alpha, playerview_ship, twoplayergame);
			}

			Stereo3D.End();
		}



		public static void DrawGameplayElement_OnlinePlayerComparisonScore(int panel_xx, int panel_yy, float alpha, int your_score, int top_score, int time_remaining)
		{
			string your_str = UINumericStrings.GetStr(your_score);
			string top_str = UINumericStrings.GetStr(top_score);
			string timer_str = UINumericStrings.GetTimerCoundownStr(time_remaining);

			int x_offset = -8;
			int y_offset = -8;
			int panel_width = 163;
			int panel_height = 78;
			float box_alpha = 0.7f;

			// The backing window starts 8 px up and left of the text origin, measures 163 by 78
			// and is drawn at 70% of the HUD alpha.
			DrawWindow_MainBodyNoSpriteBatchBegin(panel_xx + x_offset, panel_yy + y_offset, panel_width, panel_height, alpha * box_alpha);

			// Every channel is scaled by alpha, so fading dims the white text as well as making it
			// transparent.
			Color text_colour = new Color(alpha, alpha, alpha, alpha);

			int right_side_xx = 36;
			int your_score_yy = 30;
			float timer_text_scale = 1.0f;
	
			int timer_editraise_left_of_rotated_text = 32;
			int timer_editraise_from_top = 4;
			int top_str_raise_left = 56;

			// Seconds Counter
			spriteBatch.DrawString(gameFont, timer_str, new Vector2(panel_xx + timer_editraise_left_of_rotated_text, panel_yy + timer_editraise_from_top), text_colour, MathHelper.ToRadians(90.0f), Vector2.Zero, timer_text_scale, SpriteEffects.None, 0.0f);


			// Top Section
			spriteBatch.DrawString(gameFont, "Top ", new Vector2(panel_xx + right_side_xx, panel_yy), text_colour, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
			// Both labels sit 36 px right of the panel origin, with "You" 30 px below "Top"; the
			// timer to their left is rotated 90 degrees.
			spriteBatch.DrawString(gameFont, "You ", new Vector2(panel_xx + right_side_xx, panel_yy + your_score_yy), text_colour, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);

			// Score values start 56 px right of the labels, 92 px from the panel origin, on the
			// same rows.
			spriteBatch.DrawString(gameFont, top_str, new Vector2(panel_xx + right_side_xx + top_str_raise_left, panel_yy), text_colour, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
			spriteBatch.DrawString(gameFont, your_str, new Vector2(panel_xx + right_side_xx + top_str_raise_left, panel_yy + your_score_yy), text_colour, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
		}

		public static void DrawMultiplayerHUD_PlayerJoinedBoard(float board_centre_xx, float board_yy, float alpha, string lhs_text, bool player_left)
		{
			// Defaults to the join wording and switches only when player_left is set.
			string rhs_text = " has joined";
			if (player_left == true)
			{
				rhs_text = " has left";
			}

			// The player's name is drawn in the enemy highlight colour and the verb in
			// alpha-scaled white.
			Color hardcoded_colour_white = new Color(alpha, alpha, alpha, alpha);
			Color hardcoded_colour_red = ColourScheme.GetColour_EnemyHighlight(alpha);

			float hardcoded_scale = 0.83f;

			int off_screen_raise = 540;
			// The board's own y is pushed 540 px down before drawing.
			board_yy += off_screen_raise;

			float gap_inbetween_text = 42.0f * hardcoded_scale;
			int lhs_text_width = (int)(gameFont.MeasureString(lhs_text).X * hardcoded_scale);
			// Example: if the name measures 100 px and the verb 200 px, the name width is 83, and
			// the verb plus the 34.86 gap gives 200.86, truncated to 200, for a total of 283.
			int total_text_width = lhs_text_width + (int)(gameFont.MeasureString(rhs_text).X * hardcoded_scale + gap_inbetween_text);

			int right_padding = 1150;
			// Right-aligns the text: with a total of 283, the text starts 867 px right of
			// board_centre_xx, so it ends near board_centre_xx + 1150 whatever the name length.
			int right_adjustment_due_to_text = right_padding - total_text_width;

			board_centre_xx = board_centre_xx + right_adjustment_due_to_text;

			// The name is drawn 27 px further right, but the verb's start is computed from the
			// unshifted position.
			float rhs_shift_right_due_to_skull_widget = 27;
			float rhs_white_text_speed_adjustment = 0.0f;


			spriteBatch.DrawString(gameFont, lhs_text, new Vector2(board_centre_xx + rhs_shift_right_due_to_skull_widget, board_yy), hardcoded_colour_red, 0.0f, Vector2.Zero, hardcoded_scale, SpriteEffects.None, 0.0f);
			spriteBatch.DrawString(gameFont, rhs_text, new Vector2(board_centre_xx + rhs_white_text_speed_adjustment + lhs_text_width + gap_inbetween_text, board_yy), hardcoded_colour_white, 0.0f, Vector2.Zero, hardcoded_scale, SpriteEffects.None, 0.0f);

		}
		public static void DrawMultiplayerHUD_DeathBoard(float board_centre_xx, float board_yy, float alpha, string lhs_text, string rhs_text, bool lhs_is_us, bool rhs_is_us)
		{
			// The skull is placed 9 px after the end of the left name, 1 px down, at 0.79 scale,
			// inside the gap between the two names.
			int skull_xx_offset = 9;
			int skull_yy_offset = 1;
			float skull_scale = 0.79f;

			Color hardcoded_colour_white_lhs = new Color(1.0f * alpha, 1.0f * alpha, 1.0f * alpha, alpha);
			Color hardcoded_colour_white_rhs = new Color(1.0f * alpha, 1.0f * alpha, 1.0f * alpha, alpha);
			Color hardcoded_colour_skull = new Color(1.0f * alpha, 1.0f * alpha, 1.0f * alpha, alpha);

			// Highlight the names of our own players
			if (lhs_is_us == true)
			{
				// The local player's own names are tinted green (0.5, 1, 0.738 before alpha) so
				// they stand out in the kill feed.
				hardcoded_colour_white_lhs = new Color(0.5f * alpha, 1.0f * alpha, alpha * 0.738f, alpha);
			}

			if (rhs_is_us == true)
			{
				hardcoded_colour_white_rhs = new Color(0.5f * alpha, 1.0f * alpha, alpha * 0.738f, alpha);
			}



			float hardcoded_scale = 0.83f;

			int off_screen_raise = 540;
			// Same 540 px push down as the join board, so both kinds of board line up.
			board_yy += off_screen_raise;


			float gap_inbetween_text = 42.0f * hardcoded_scale;
			int lhs_text_width = (int)(gameFont.MeasureString(lhs_text).X * hardcoded_scale);
			// Uses the same right-alignment as the join board: name width plus the truncated sum
			// of the second name's width and the gap.
			int total_text_width = lhs_text_width + (int)(gameFont.MeasureString(rhs_text).X * hardcoded_scale + gap_inbetween_text);

			int right_padding = 1150;
			int right_adjustment_due_to_text = right_padding - total_text_width;

			board_centre_xx = board_centre_xx + right_adjustment_due_to_text;


			// The second name starts after the first name's width plus the gap, leaving room for
			// the skull.
			float rhs_white_text_speed_adjustment = lhs_text_width + gap_inbetween_text;

			spriteBatch.DrawString(gameFont, lhs_text, new Vector2(board_centre_xx, board_yy), hardcoded_colour_white_lhs, 0.0f, Vector2.Zero, hardcoded_scale, SpriteEffects.None, 0.0f);
			spriteBatch.DrawString(gameFont, rhs_text, new Vector2(board_centre_xx + rhs_white_text_speed_adjustment, board_yy), hardcoded_colour_white_rhs, 0.0f, Vector2.Zero, hardcoded_scale, SpriteEffects.None, 0.0f);

			spriteBatch.Draw(uiWidgetsTex, new Vector2(board_centre_xx + lhs_text_width + skull_xx_offset, board_yy + skull_yy_offset), UIWidgets.Get(UIWidgetsNames.SkullPixel), hardcoded_colour_skull, 0.0f, Vector2.Zero, skull_scale, SpriteEffects.None, 0.0f);
		}


		public static void DrawMultiplayerHUD_OverTheHeadBoard_ForXRayMode(SplitscreenPlayer player_side)
		{
			// The billboards draw themselves for the given side.
			overTheHeadBoards.DrawBillboards(player_side);

		}

		public static void DrawMultiplayerHUD_VictimBoard(SplitscreenPlayer player_side, float alpha, bool twoplayergame)
		{
			int x_offset = 0;
			int x_closewindow = 0;

			if (twoplayergame == true)
			{
				// Two-player x offsets: player one's board sits at 868 + 91 = 959 and player two's
				// at 868 - 135 = 733; single player uses 868 for both.
				x_offset = 91;
				x_closewindow = -135;
			}

			if (player_side == SplitscreenPlayer.One_LHS_Della)
			{
				// The board decides for itself whether to appear this frame.
				if (playerOneVictimBoard.ShouldDrawThisFrame() == true)
				{
					// The board's fade is multiplied by the HUD alpha before it is passed down.
					DrawMultiplayerHUD_VictimBoard(868 + x_offset, 69, alpha * playerOneVictimBoard.GetAlpha(), playerOneVictimBoard.hurtPlayerName, playerOneVictimBoard.hurtPlayerScore, playerOneVictimBoard.hurtPlayerEnergy);
				}
			}
			else
			{
				if (playerTwoVictimBoard.ShouldDrawThisFrame() == true)
				{
					DrawMultiplayerHUD_VictimBoard(868 + x_closewindow, 69, alpha * playerTwoVictimBoard.GetAlpha(), playerTwoVictimBoard.hurtPlayerName, playerTwoVictimBoard.hurtPlayerScore, playerTwoVictimBoard.hurtPlayerEnergy);
				}
			}
		}

		public static void DrawMultiplayerHUD_VictimBoard(int panel_xx, int panel_yy, float alpha, string gamertag, int victim_score, float victim_health)
		{
			string score_str = UINumericStrings.GetStr(victim_score);


			int x_offset = -11;
			int y_offset = -4;
			int panel_width = 306;
			int panel_height = 70;
			float box_alpha = 0.7f;

			// The 306 by 70 backing window starts 11 px left and 4 px above the gamertag, at 70%
			// alpha.
			DrawWindow_MainBodyNoSpriteBatchBegin(panel_xx + x_offset, panel_yy + y_offset, panel_width, panel_height, alpha * box_alpha);

			Color text_colour = new Color(alpha, alpha, alpha, alpha);

			int right_side_xx = 232;
			int right_side_yy = 29;

			int bar_xx = 3;
			int bar_yy = 36;

			float text_scale = 1.0f;

			// Gamertag 
			spriteBatch.DrawString(gameFont, gamertag, new Vector2(panel_xx, panel_yy), text_colour, 0.0f, Vector2.Zero, text_scale, SpriteEffects.None, 0.0f);


			// Score
			spriteBatch.DrawString(gameFont, score_str, new Vector2(panel_xx + right_side_xx, panel_yy + right_side_yy), text_colour, 0.0f, Vector2.Zero, text_scale, SpriteEffects.None, 0.0f);


			// A 220 by 18 bar, 36 px below the gamertag, with a dark red backing and a dark orange
			// fill for the victim's remaining health.
			DrawMultiplayerHUD_HealthBar(panel_xx + bar_xx, panel_yy + bar_yy, 220, 18, alpha, Color.DarkRed, Color.DarkOrange, victim_health);

		}

		public static void DrawMultiplayerHUD_HealthBar(int left_xx, int top_yy, int width, int height, float alpha, Color backing_colour, Color energy_colour, float energy_level)
		{
			// Clamped so the fill never goes negative or wider than the backing.
			if (energy_level < 0.0f)
			{
				energy_level = 0.0f;
			}
			else if (energy_level > 1.0f)
			{
				energy_level = 1.0f;
			}

			Rectangle backboard = new Rectangle(left_xx, top_yy, (int)(width * 1.0f), height);
			// Example: width 220 and energy 0.5 give a 110 px fill over the full 220 px backing,
			// so the empty half shows the backing colour.
			Rectangle energy_board = new Rectangle(left_xx, top_yy, (int)(width * energy_level), height);


			// The backing is drawn first so the fill overlays it; both colours are scaled by alpha
			// in all four channels.
			spriteBatch.Draw(uiWidgetsTex, backboard, UIWidgets.Get(UIWidgetsNames.WhiteSquare), new Color((backing_colour.ToVector4()) * alpha));
			spriteBatch.Draw(uiWidgetsTex, energy_board, UIWidgets.Get(UIWidgetsNames.WhiteSquare), new Color((energy_colour.ToVector4()) * alpha));
		}

		/// <summary>
		/// Overload without a backing colour: only the fill rectangle is drawn, so the empty part
		/// of the bar shows whatever lies beneath it.
		/// </summary>
		public static void DrawMultiplayerHUD_HealthBar(int left_xx, int top_yy, int width, int height, float alpha, Color energy_colour, float energy_level)
		{
			if (energy_level < 0.0f)
			{
				energy_level = 0.0f;
			}
			else if (energy_level > 1.0f)
			{
				energy_level = 1.0f;
			}

			Rectangle backboard = new Rectangle(left_xx, top_yy, (int)(width * 1.0f), height);
			Rectangle energy_board = new Rectangle(left_xx, top_yy, (int)(width * energy_level), height);


			spriteBatch.Draw(uiWidgetsTex, energy_board, UIWidgets.Get(UIWidgetsNames.WhiteSquare), new Color((energy_colour.ToVector4()) * alpha));
		}

		public static void DrawMultiplayerHUD_Ammo(int left_xx, int top_yy, int width, int height, float alpha, int bullet_gap, Color color, int max_bullets_in_clip, int bullets_left)
		{

			// A minimum of 2 keeps number_sub_segments (max - 1) from being zero in the spacing
			// division below.
			if (max_bullets_in_clip < 2)
			{
				max_bullets_in_clip = 2;
			}

			// Nothing is drawn when the count is zero or negative; counts above capacity are
			// capped at it.
			if (bullets_left <= 0)
			{
				return;
			}
			else if (bullets_left > max_bullets_in_clip)
			{
				bullets_left = max_bullets_in_clip;
			}

			// Integer width per slot. Example: width 220, gap 7 and 16 slots give (220 - 105) / 16
			// = 7 px.
			int bullet_width = (width - (bullet_gap * (max_bullets_in_clip - 1))) / max_bullets_in_clip;

			Rectangle bullet_size = new Rectangle();
			Color colour = new Color(color.ToVector4() * alpha);
			int bullet_xx = 0;

			// What remains is the span of slot left edges. With the example above, 220 - 7 = 213,
			// so the last slot's left edge is at 213 and its right edge at 220.
			width = width - bullet_width; // inside of left_xx - right_xx

			// Each bullet is separated by a distance = gap
			// The bullets are spread evenly so that the first starts at left_xx
			// and the last ends at the right hand edge of the bar

			int number_sub_segments = max_bullets_in_clip - 1;

			for (int i = 0; i < bullets_left; i++)
			{
				// Slot i starts at (213 / 15) * i, about 14.2 px per step in the example,
				// truncated. The spacing comes from the remaining width, so the gap only affects
				// each slot's width.
				bullet_xx = left_xx + (int)(((float)width / (float)(number_sub_segments)) * (float)i);
				bullet_size = new Rectangle(bullet_xx, top_yy, bullet_width, height);
				
				spriteBatch.Draw(uiWidgetsTex, bullet_size, UIWidgets.Get(UIWidgetsNames.WhiteSquare), colour);
			}
		}






		/// <summary>
		/// Lays out the same kind of panel as DrawMultiplayerHUD_HealthAmmoAndBoost, but draws a
		/// bullet row of 8 of 16 slots and a cyan and a health bar both at 0.8, all taken from
		/// constants in the body.
		/// </summary>
		public static void DrawMultiplayerHUD_HealthAmmoAndBoost_NoRadar(int panel_xx, int panel_yy, float alpha, int max_bullets_in_clip, int bullets_left, float boost, float health)
		{
			int x_offset = -9;
			int y_offset = -9;
			int panel_width = 244;
			int panel_height = 78;
			float box_alpha = 0.7f;

			DrawWindow_MainBodyNoSpriteBatchBegin(panel_xx + x_offset, panel_yy + y_offset, panel_width, panel_height, alpha * box_alpha);

			Color text_colour = new Color(alpha, alpha, alpha, alpha);



			int bar_xx = 3;
			int bullets_yy = 2;

			int boost_yy = 26;
			int health_yy = 43;

			int bar_width = 220;

			int bar_width_bullets = 17;
			int bar_width_boost = 10;
			int bar_width_health = 17;

			float fixed_bar_level = 0.8f;

			// Draw bullets, shield and boost bars
			// there are 16 bullets per clip:; so we need smaller bars for those
			DrawMultiplayerHUD_Ammo(panel_xx + bar_xx, panel_yy + bullets_yy, bar_width, bar_width_bullets, alpha, 7, Color.White, 16, 8);

			// Boost row in cyan with no backing, 26 px down; the health row below it is 43 px down
			// with a dark red backing.
			DrawMultiplayerHUD_HealthBar(panel_xx + bar_xx, panel_yy + boost_yy, bar_width, bar_width_boost, alpha, Color.Cyan, fixed_bar_level);
			DrawMultiplayerHUD_HealthBar(panel_xx + bar_xx, panel_yy + health_yy, bar_width, bar_width_health, alpha, Color.DarkRed, Color.DarkOrange, fixed_bar_level);
		}

		public static void DrawMultiplayerHUD_HealthAmmoAndBoost(int panel_xx, int panel_yy, float alpha, int max_bullets_in_clip, int bullets_left, int max_num_shields, int shields_left, float health, int xrays_left, bool is_invincible)
		{
			int x_offset = -9;
			int y_offset = -9;
			int panel_width = 244;
			int panel_height = 78;
			float box_alpha = 0.7f;

			DrawWindow_MainBodyNoSpriteBatchBegin(panel_xx + x_offset, panel_yy + y_offset, panel_width, panel_height, alpha * box_alpha);

			Color text_colour = new Color(alpha, alpha, alpha, alpha);

			Color blue_colour = ColourScheme.UIColour_Shield;

			// Colour for the x-ray row.
			Color purple_colour = new Color(145, 84, 198);


			int left_partition_size  = 3;
			int bullets_yy = 0;
			int shield_yy = 23;
			// The x-ray row always has 2 slots: (220 - 11) / 2 = 104 px each, with left edges at 0
			// and 116, so the second slot ends at 220.
			int xray_yy = 34;
			int boost_yy = 46;
			int bar_width = 220;
			int bar_width_bullets = 17;
			int bar_width_partitions = 7;
			int bar_width_boost = 14;
			int bar_width_shield = 7;

			// The bottom bar's fill level is the health value.
			float boost_percentage = health;

			// This value (11) is passed as the gap between slots for the shield and x-ray rows,
			// not as a row height.
			int bar_width_health = 11;

			// Draw bullets, shield and boost bars

			// there are 16 bullets per clip:; so we need smaller bars for those
			DrawMultiplayerHUD_Ammo(panel_xx + left_partition_size, panel_yy + bullets_yy, bar_width, bar_width_bullets, alpha, 7, Color.White, max_bullets_in_clip, bullets_left);

			// Shields; so bigger bars
			DrawMultiplayerHUD_Ammo(panel_xx + left_partition_size, panel_yy + shield_yy, bar_width, bar_width_shield, alpha, bar_width_health, blue_colour, max_num_shields, shields_left);

			// 2 xrays per clip; so bigger bars
			DrawMultiplayerHUD_Ammo(panel_xx + left_partition_size, panel_yy + xray_yy, bar_width, bar_width_partitions, alpha, bar_width_health, purple_colour, 2, xrays_left);

			// When invincible, the bar shows its full-width backing in the HUD shield colour and a
			// zero-width black fill, so the whole bar shows the shield colour instead of health.
			if (is_invincible == true)
			{
				Color invincible_colour = Renderer.dudeRenderer.GetShieldColourHUD();
				DrawMultiplayerHUD_HealthBar(panel_xx + left_partition_size, panel_yy + boost_yy, bar_width, bar_width_boost, alpha, invincible_colour, Color.Black, 0.0f);
			}
			else
			{
				// Otherwise a green fill at the health level over a dark red backing.
				DrawMultiplayerHUD_HealthBar(panel_xx + left_partition_size, panel_yy + boost_yy, bar_width, bar_width_boost, alpha, Color.DarkRed, new Color(39, 200, 62), boost_percentage);
			}
		}

		public static void DrawMultiplayerUD_Pause()
		{
			// In single player, one pause menu is drawn at x 485, y 280 when player one is paused.
			if (World.IsSinglePlayerGame() == true)
			{
				if (World.delaPlayer1.OMP_IsPaused() == true)
				{
					Stereo3D.Begin_No3D();

					// Tells the menu to show the exit confirmation step.
					bool show_confirmation = World.delaPlayer1.onlineExtraInfo.iMenuItemExitPressed_NeedConfirmNow;

					UIRenderer.DrawMultiplayerHUD_Pause(485, 280, 1.0f, World.delaPlayer1.onlineExtraInfo.iMenuItem, (int)World.delaPlayer1.onlineExtraInfo.Sensitivity, World.delaPlayer1.onlineExtraInfo.UpIsUp, true, show_confirmation);
					Stereo3D.End();
				}
			}
			else
			{
				// In two-player games one batch is opened if either player is paused, and each
				// paused player's menu is drawn on their half: x 165 for player one and x 805 for
				// player two, both at y 280.
				if ((World.delaPlayer1.OMP_IsPaused() == true) 
					|| (World.ericPlayer2.OMP_IsPaused() == true))
				{
					Stereo3D.Begin_No3D();

					if (World.delaPlayer1.OMP_IsPaused() == true)
					{
						bool show_confirmation = World.delaPlayer1.onlineExtraInfo.iMenuItemExitPressed_NeedConfirmNow;

						UIRenderer.DrawMultiplayerHUD_Pause(165, 280, 1.0f, World.delaPlayer1.onlineExtraInfo.iMenuItem, (int)World.delaPlayer1.onlineExtraInfo.Sensitivity, World.delaPlayer1.onlineExtraInfo.UpIsUp, true, show_confirmation);
					}

					if (World.ericPlayer2.OMP_IsPaused() == true)
					{
						bool show_confirmation = World.ericPlayer2.onlineExtraInfo.iMenuItemExitPressed_NeedConfirmNow;

						UIRenderer.DrawMultiplayerHUD_Pause(805, 280, 1.0f, World.ericPlayer2.onlineExtraInfo.iMenuItem, (int)World.ericPlayer2.onlineExtraInfo.Sensitivity, World.ericPlayer2.onlineExtraInfo.UpIsUp, true, show_confirmation);
					}
					Stereo3D.End();
				}
			}
		}

	}



}
