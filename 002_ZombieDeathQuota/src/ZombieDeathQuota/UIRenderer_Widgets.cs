/*
 * Static UIRenderer helpers that draw HUD panels and small widgets into the shared spriteBatch.
 * They cover the heart count, the zombie-death quota panels with a biohazard or ZDQ icon, a
 * pulsing EVAC panel, menu slider arrows, single widgets by enum, and the level-start banner. Most
 * panels first lay a translucent window at a fixed offset from the panel point, then draw an icon
 * and numbers relative to that same point. None of these methods calls spriteBatch.Begin or End
 * itself. DrawLevelStartText brackets its drawing with Stereo3D.Begin_No3D and Stereo3D.End. The
 * _Coop variants widen the window to 193 pixels and draw with a horizontal scale twice the
 * vertical.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZombieDeathQuota {
    public static partial class UIRenderer {

        /////////////////////////////////// game play UI stuff  ///////////////////////////////



        public static void DrawGameplayElement_HeartHealth_Coop(int panel_xx, int panel_yy, float alpha, int num_hearts) {
            string txt = UINumericStrings.GetStr(num_hearts);
            // All four channels equal alpha, which is premultiplied white at that opacity; alpha
            // 0.5 gives (0.5, 0.5, 0.5, 0.5).
            Color colour = new Color(alpha, alpha, alpha, alpha);

            int phb_XOffset = -43;
            int phb_YOffset = -11;
            int phb_width = 193;
            int phb_height = 50;

            int heartXOffset = -32;
            int heartYOffset = -6;
            int textXOffset = 52;
            int textYOffset = -4 - 0;

            float phbAlpha = 0.4f;

            // The backing window sits 43 left of and 11 above the panel point, 193 by 50 pixels,
            // at 40% of the panel alpha.
            DrawWindow_MainBodyNoSpriteBatchBegin(panel_xx + phb_XOffset, panel_yy + phb_YOffset, phb_width, phb_height, alpha * phbAlpha);

            spriteBatch.Draw(uiWidgetsTex, new Vector2(panel_xx + heartXOffset, panel_yy + heartYOffset), UIWidgets.Get(UIWidgetsNames.HeartOutline), colour, 0f, new Vector2(), new Vector2(2, 1f), SpriteEffects.None, 0);

            spriteBatch.DrawString(gameFont, txt, new Vector2(panel_xx + textXOffset, panel_yy + textYOffset), colour, 0, new Vector2(), new Vector2(2.26f, 1.13f), SpriteEffects.None, 0f);

        }




        public static void DrawGameplayElement_BHaz(int panel_xx, int panel_yy, float alpha, int num_zomb_deaths, int quota_total) {
            string txt_num_deaths = UINumericStrings.GetStr(num_zomb_deaths);
            string txt_quota_total = UINumericStrings.GetStr(quota_total);

            float mainTextScale = 1f;
            float subTextScale = 0.86f;
            int numSpecificXOffset = 0;
            int qutSpecificXOffset = 0;

            int phb_XOffset = -43;
            int phb_YOffset = -21;
            int phb_width = 130;
            int phb_height = 69;

            int bioHazXOffset = -27;
            int bioHazYOffset = -6;
            int numXOffset = 31;
            int numYOffset = -14;
            int quotumXOffset = 13;

            float phbAlpha = 0.4f;
            DrawWindow_MainBodyNoSpriteBatchBegin(panel_xx + phb_XOffset, panel_yy + phb_YOffset, phb_width, phb_height, alpha * phbAlpha);

            Color colour = new Color(alpha, alpha, alpha, alpha);
            // The quota line keeps full coverage but draws its RGB at 80%. Alpha 0.5 gives RGB 0.4
            // with A 0.5, a dimmer grey.
            float subAlphaScale = 0.8f * alpha;
            Color subColour = new Color(subAlphaScale, subAlphaScale, subAlphaScale, alpha);

            spriteBatch.Draw(uiGameplayElementsTex, new Vector2(panel_xx + bioHazXOffset, panel_yy + bioHazYOffset), UIGameplayElementWidgets.Get(UIGameplayElementNames.BioHazard), colour);

            // The kill count is drawn 14 above the panel point and the quota total 13 below it;
            // both start 31 to the right.
            spriteBatch.DrawString(gameFont, txt_num_deaths, new Vector2(panel_xx + numXOffset - numSpecificXOffset, panel_yy + numYOffset), colour, 0, new Vector2(), mainTextScale, SpriteEffects.None, 0f);

            spriteBatch.DrawString(gameFont, txt_quota_total, new Vector2(panel_xx + numXOffset - qutSpecificXOffset, panel_yy + quotumXOffset), subColour, 0, new Vector2(), subTextScale, SpriteEffects.None, 0f);
        }




        public static void DrawGameplayElement_BHaz_Coop(int panel_xx, int panel_yy, float alpha, int num_zomb_deaths, int quota_total) {
            string txt_num_deaths = UINumericStrings.GetStr(num_zomb_deaths);
            string txt_quota_total = UINumericStrings.GetStr(quota_total);

            int numSpecificXOffset = 0;
            int qutSpecificXOffset = 0;

            int phb_XOffset = -43;
            int phb_YOffset = -21;
            int phb_width = 193;
            int phb_height = 69;

            int bioHazXOffset = -20;
            int bioHazYOffset = -6;
            int numXOffset = 78;
            int numYOffset = -14;
            int quotumXOffset = 13;

            float phbAlpha = 0.4f;
            DrawWindow_MainBodyNoSpriteBatchBegin(panel_xx + phb_XOffset, panel_yy + phb_YOffset, phb_width, phb_height, alpha * phbAlpha);

            Color colour = new Color(alpha, alpha, alpha, alpha);
            float subAlphaScale = 0.8f * alpha;
            Color subColour = new Color(subAlphaScale, subAlphaScale, subAlphaScale, alpha);

            // The icon is stretched to double width. The counts use the scales (2, 1) and (1.72,
            // 0.86), which are the single panel's 1 and 0.86 with X doubled.
            spriteBatch.Draw(uiGameplayElementsTex, new Vector2(panel_xx + bioHazXOffset, panel_yy + bioHazYOffset), UIGameplayElementWidgets.Get(UIGameplayElementNames.BioHazard), colour, 0, new Vector2(), new Vector2(2, 1), SpriteEffects.None, 0f);

            spriteBatch.DrawString(gameFont, txt_num_deaths, new Vector2(panel_xx + numXOffset - numSpecificXOffset, panel_yy + numYOffset), colour, 0, new Vector2(), new Vector2(2f, 1), SpriteEffects.None, 0f);

            spriteBatch.DrawString(gameFont, txt_quota_total, new Vector2(panel_xx + numXOffset - qutSpecificXOffset, panel_yy + quotumXOffset), subColour, 0, new Vector2(), new Vector2(1.72f, 0.86f), SpriteEffects.None, 0f);
        }






        public static void DrawGameplayElement_ZDQ(int panel_xx, int panel_yy, float alpha, int num_zomb_deaths, int quota_total) {
            string txt_num_deaths = UINumericStrings.GetStr(num_zomb_deaths);
            string txt_quota_total = UINumericStrings.GetStr(quota_total);

            float mainTextScale = 1f;
            float subTextScale = 0.86f;
            int numSpecificXOffset = 0;
            int qutSpecificXOffset = 0;

            int phb_XOffset = -43;
            int phb_YOffset = -21;
            int phb_width = 130;
            int phb_height = 69;

            int zdqXOffset = -34;
            int zdqYOffset = 2;
            int numXOffset = 24;
            int numYOffset = -14;
            int quotumXOffset = 13;

            float phbAlpha = 0.4f;
            DrawWindow_MainBodyNoSpriteBatchBegin(panel_xx + phb_XOffset, panel_yy + phb_YOffset, phb_width, phb_height, alpha * phbAlpha);

            Color colour = new Color(alpha, alpha, alpha, alpha);
            float subAlphaScale = 0.8f * alpha;
            Color subColour = new Color(subAlphaScale, subAlphaScale, subAlphaScale, alpha);

            float zdqScale = 1f;

            // The ZDQ widget takes the place of the biohazard icon, and the numbers start 24 right
            // of the panel point instead of 31.
            spriteBatch.Draw(uiWidgetsTex, new Vector2(panel_xx + zdqXOffset, panel_yy + zdqYOffset), UIWidgets.Get(UIWidgetsNames.ZDQ), colour, 0, new Vector2(), zdqScale, SpriteEffects.None, 0f);

            spriteBatch.DrawString(gameFont, txt_num_deaths, new Vector2(panel_xx + numXOffset - numSpecificXOffset, panel_yy + numYOffset), colour, 0, new Vector2(), mainTextScale, SpriteEffects.None, 0f);

            spriteBatch.DrawString(gameFont, txt_quota_total, new Vector2(panel_xx + numXOffset - qutSpecificXOffset, panel_yy + quotumXOffset), subColour, 0, new Vector2(), subTextScale, SpriteEffects.None, 0f);
        }




        public static void DrawGameplayElement_EvacAndMedal(int panel_xx, int panel_yy, float alpha) {
            float scale = 1f;

            int phb_XOffset = -43; // Main Panel
            int phb_YOffset = -11;
            int phb_width = 130;
            int phb_height = 50;

            int textXOffset = 31;
            int textYOffset = -4;

            int num_frames = World.evacHeli.GetNumberOfFramesActive();
            // Brightness cycles every 30 frames of the helicopter being active. Frame 0 gives 0.5,
            // frame 7 gives about 0.997, and frame 22 gives about 0.003.
            float sinPortion = (float)(Math.Sin( ( (num_frames % 30) /30f) * MathHelper.TwoPi ) );
            sinPortion *= 0.5f;
            float bright = 0.5f + sinPortion;
            string evac_txt = "EVAC";
            
            float phbAlpha = 0.4f;
            DrawWindow_MainBodyNoSpriteBatchBegin(panel_xx + phb_XOffset, panel_yy + phb_YOffset, phb_width, phb_height, alpha * phbAlpha);

            Color colour = new Color(alpha, alpha, alpha, alpha);
            // The pulse scales only the red text's alpha; the window keeps the steady panel alpha.
            Color target_colour = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQ_TextRed, alpha * bright);

            textXOffset = -13;
            textYOffset = -1;
            spriteBatch.DrawString(gameFont, evac_txt, new Vector2(panel_xx + textXOffset, panel_yy + textYOffset), target_colour, 0, new Vector2(), scale, SpriteEffects.None, 0f);
        }




        public static void DrawGameplayElement_EvacAndMedal_Coop(int panel_xx, int panel_yy, float alpha) {
            int phb_XOffset = -43;
            int phb_YOffset = -11;
            int phb_width = 193;
            int phb_height = 50;

            int textXOffset = 31;
            int textYOffset = -4;

            int num_frames = World.evacHeli.GetNumberOfFramesActive();
            // This is the same 30-frame pulse as the single panel; only the window width and the
            // text scale (2, 1) differ.
            float sinPortion = (float)(Math.Sin( ( (num_frames % 30) /30f) * MathHelper.TwoPi ) );
            sinPortion *= 0.5f;

            float bright = 0.5f + sinPortion;
            string evac_txt = "EVAC";

            float phbAlpha = 0.4f;
            DrawWindow_MainBodyNoSpriteBatchBegin(panel_xx + phb_XOffset, panel_yy + phb_YOffset, phb_width, phb_height, alpha * phbAlpha);

            Color colour = new Color(alpha, alpha, alpha, alpha);
            Color target_colour = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQ_TextRed, alpha * bright);

            textXOffset = -19;
            textYOffset = -1;
            spriteBatch.DrawString(gameFont, evac_txt, new Vector2(panel_xx + textXOffset, panel_yy + textYOffset), target_colour, 0, new Vector2(), new Vector2(2f, 1f), SpriteEffects.None, 0f);
        }




        /// <summary>
        /// The left arrow is flipped and anchored at its right-middle edge, and the right arrow at
        /// its left-middle edge, so each sits 5 pixels off the text and is centred on yy. For
        /// text_width 100 at xx 200, the left arrow ends at 195 and the right arrow starts at 305.
        /// </summary>
        public static void DrawMenuSliderWidgets(float text_width, float xx, float yy, Color colour) {
            float scale = 1;
            Rectangle menuArrowSrcRect = UIWidgets.Get(UIWidgetsNames.MenuArrow2);
            float indent_from_text = 5;

            spriteBatch.Draw(uiWidgetsTex, new Vector2(xx - indent_from_text, yy), menuArrowSrcRect, colour, 0f, new Vector2(menuArrowSrcRect.Width, menuArrowSrcRect.Height * 0.5f), scale, SpriteEffects.FlipHorizontally, 0);

            spriteBatch.Draw(uiWidgetsTex, new Vector2(xx + text_width + indent_from_text, yy), menuArrowSrcRect, colour, 0f, new Vector2(0, menuArrowSrcRect.Height * 0.5f), scale, SpriteEffects.None, 0f);
        }


        /// <summary>
        /// The overloads pick the texture and source rectangle by enum type: UIWidgetsNames uses
        /// uiWidgetsTex and UIGameplayElementNames uses uiGameplayElementsTex. The float overloads
        /// build premultiplied white from alpha, the Color ones use the colour as given, and xx, yy
        /// is the top-left corner.
        /// </summary>
        public static void Draw_Widget(UIWidgetsNames widget, float xx, float yy, float sc, float alpha) {
            Color colour = new Color(alpha, alpha, alpha, alpha);

            spriteBatch.Draw(uiWidgetsTex, new Vector2(xx, yy), UIWidgets.Get(widget), colour, 0f, new Vector2(), sc, SpriteEffects.None, 0f);
        }
        public static void Draw_Widget(UIWidgetsNames widget, float xx, float yy, float sc, Color colour) {
            spriteBatch.Draw(uiWidgetsTex, new Vector2(xx, yy), UIWidgets.Get(widget), colour, 0f, new Vector2(), sc, SpriteEffects.None, 0f);
        }

        public static void Draw_Widget(UIGameplayElementNames widget, float xx, float yy, float sc, float alpha) {
            Color colour = new Color(alpha, alpha, alpha, alpha);

            spriteBatch.Draw(uiGameplayElementsTex, new Vector2(xx, yy), UIGameplayElementWidgets.Get(widget), colour, 0f, new Vector2(), sc, SpriteEffects.None, 0f);
        }

        public static void Draw_Widget(UIGameplayElementNames widget, float xx, float yy, float sc, Color colour) {
            spriteBatch.Draw(uiGameplayElementsTex, new Vector2(xx, yy), UIGameplayElementWidgets.Get(widget), colour, 0f, new Vector2(), sc, SpriteEffects.None, 0f);
        }

        public static void DrawLevelStartText(int level_num, int zombie_death_quota, int num_biohaz_to_collect, float alpha) {
            float spacing_horizontal = -0.3f;
            float spacing_vertical = 0.3f;
            int panelYOffset = 300;
            int panelXOffset = 420 + 56;
            int txtIndentFromPanel;
            
            float lineHeightCoop = 0.16f;

            int textXOffsetL;
            int textYOffset;  // useful if the font gets modified and tha gap between the text and the middle of the window needs changing.
            int wind_width = 364;
            int wind_height = 122;


            string level_txt = UINumericStrings.GetStr(level_num);
            string powerCoresToCollect = UINumericStrings.GetStr(num_biohaz_to_collect);

            textXOffsetL = 116;
            textYOffset = -18;
            txtIndentFromPanel = -7;

            float windowAlpha = 0.8f;
            Stereo3D.Begin_No3D();
            // The window is drawn at x 476 - 18 = 458 and y 290, 364 by 122 pixels, at 80% of
            // alpha.
            DrawWindow_MainBodyNoSpriteBatchBegin(panelXOffset + textYOffset, panelYOffset - 10, wind_width, wind_height, alpha * windowAlpha);

            Color target_colour = new Color(0.8f * alpha, (225f / 255.0f) * alpha, (0f / 255.0f) * alpha, alpha);
            target_colour = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQ_TextRed, alpha);
                DrawLevelStartText_Line(0f + spacing_vertical, panelYOffset, panelXOffset + textXOffsetL, "Level " + level_txt, alpha);

                Vector2 theLine = DrawLevelStartText_Line(2f + lineHeightCoop + spacing_horizontal, panelYOffset, panelXOffset + txtIndentFromPanel, "       Collect " + powerCoresToCollect + " Powercores", alpha);

                float bioHazwidgetScale = 1f;
                int biohazardOffsetOverx2x2_ForOctaLeftDrain_Y = 000;
                // The offsets reduce to theLine.X + 7 and theLine.Y - 4, so with the collect line
                // at x 469 the icon lands at 476. The leading spaces in the text push the word
                // Collect to the right of that start.
                Draw_Widget(UIGameplayElementNames.BioHazard, theLine.X - 48 + 48 * 1f - txtIndentFromPanel, theLine.Y - biohazardOffsetOverx2x2_ForOctaLeftDrain_Y - 4, bioHazwidgetScale, alpha);

            Stereo3D.End();
        }

        private static Vector2 DrawLevelStartText_Line(float lineNum, float offsetY, float xx, string leftside_text, float alpha) {
            float rjustifyAt = -375;
            rjustifyAt = xx;
            int txtLengthOffset = 135;

            SpriteFont fnt = uiFontSmall;
            Color t_col = new Color(alpha, alpha, alpha, alpha);

            float yy = offsetY + lineNum * (fnt.LineSpacing - 2);
            float rjustifyAt_apparent = 640;
            rjustifyAt_apparent = txtLengthOffset = 0;
            Vector2 pos = new Vector2(rjustifyAt_apparent + rjustifyAt - txtLengthOffset, yy);  // left_justify
            spriteBatch.DrawString(fnt, leftside_text, pos, t_col);
            return pos;
        }

        /// <summary>
        /// Uses the same placement as the alpha overload, but draws with the caller's colour.
        /// </summary>
        private static Vector2 DrawLevelStartText_Line(float lineNum, float offsetY, float xx, string leftside_text, Color colour) {
            float rjustifyAt = -375;
            rjustifyAt = xx;
            int txtLengthOffset = 135;

            SpriteFont fnt = uiFontSmall;

            float yy = offsetY + lineNum * (fnt.LineSpacing - 2);
            float rjustifyAt_apparent = 640;
            rjustifyAt_apparent = txtLengthOffset = 0;
            Vector2 pos = new Vector2(rjustifyAt_apparent + rjustifyAt - txtLengthOffset, yy);  // left_justify
            spriteBatch.DrawString(fnt, leftside_text, pos, colour);
            return pos;
        }



        internal static void ResetForNewLevel() {
        }
    }
}
