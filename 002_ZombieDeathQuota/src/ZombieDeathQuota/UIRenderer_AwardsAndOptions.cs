/*
 * Draws framed window panels, highlight strips, menu selection markers, options-screen text, the
 * controller layout and a debug safe-area outline, using the shared spriteBatch and the
 * uiWidgetsTex atlas. Frames are built in layers: filled corners, edge strips and a centre fill go
 * down first, then thin outline pieces are drawn over them, which works because the batch is in
 * Immediate mode. DrawWindow_Award, the options-screen methods and DrawControllerConfig open and
 * close their own Stereo3D no-3D batch. The highlight helpers, DrawWindow_Widget and the character
 * marker methods never begin a batch, so the caller must already have one open. Debug_DrawSafe
 * uses spriteBatch.Begin and End directly.
 */
using System;
using LanmeLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ZombieDeathQuota
{
    public static partial class UIRenderer
    {
        /// <summary>
        /// Fills the whole rectangle with corner, edge and centre pieces in fillCol, then traces
        /// the border in edgeCol on top. Each corner comes from UIWidgets.Get with the matching
        /// flip flags, and the flipped sprite mirrors the same source rectangle into that corner.
        /// Because everything happens in one Immediate batch, the later outline pieces cover the
        /// earlier fills where they overlap. The batch is closed before returning.
        /// </summary>
        public static void DrawWindow_Award(int x, int y, int width, int height, float alpha)
        {
            // Set to false here, so the first corner branch runs and the light-grey overlay block
            // further down is skipped. When true, the top-left and bottom-left corners take the
            // light-grey colour and a 35 px light-grey band is painted along the left side.
            bool isDarkRed = false;

            // edgeCol and white both read LightGrey, while fillCol reads a different scheme entry.
            // All three take alpha, so the whole window fades together.
            Color edgeCol = ColourScheme.GetColour_Color_PM(ColorSchemeNames.LightGrey, alpha);
            Color fillCol = ColourScheme.GetColour_Color_PM(ColorSchemeNames.EditorGridMajor, alpha);
            Color white = ColourScheme.GetColour_Color_PM(ColorSchemeNames.LightGrey, alpha);

            // Immediate sort mode draws sprites in call order, and this panel depends on that
            // order for its layering.
            Stereo3D.Begin_No3D(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            //Left Top
            if (isDarkRed == false)
            {
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, y),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol);
                //Right Top
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, y, true), 
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.5f);
                //Left Bottom
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, height + y, isY:true), 
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipVertically, 0.5f);
                //Right Bottom
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, height + y, true, true), 
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, 0.5f);
            }
            else
            {
                //Left Top
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, y),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), white);
                //Left Bottom
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, height + y, isY: true),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), white, 0, Vector2.Zero, SpriteEffects.FlipVertically, 0.5f);

                //Right Bottom
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, height + y, true, true),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, 0.5f);
               
                //Right Top
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, y, true),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.5f);
            }

            // The edge strips are size pixels thick and inset by size at each end, so they sit
            // between the corners. For example, width 200 gives a top strip from x+14 with width
            // 172. Widths or heights below 28 give negative strip sizes.
            int size = 14;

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
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, y + size, width - (size * 2) - 0, height - (size * 2) - 0),
                UIWidgets.Get(UIWidgetsNames.WhiteSquare), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.5f);

            // This overlay repaints the left edge and a whiteBorderSize-wide band next to it in
            // light grey, on top of the normal fill and under the outline drawn afterwards.
            if (isDarkRed == true)
            {
                int whiteBorderSize = 35;
                //top
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, y , whiteBorderSize, size),
                  UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), white);

                //bottom
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, y + height - size, whiteBorderSize, size),
                    UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), white, 0, Vector2.Zero, SpriteEffects.FlipVertically, 0.5f);

                //left
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, y + size, size, height - (size * 2)),
                    UIWidgets.Get(UIWidgetsNames.HorizontalEdgeFilled), white, 0, Vector2.Zero, SpriteEffects.None, 0.5f);

                //fill center
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, y + size, whiteBorderSize, height - (size * 2)),
                    UIWidgets.Get(UIWidgetsNames.WhiteSquare), white, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.5f);
            }

            //LEFT_TOP_CORNER/////////////////////////////////////////////////////////////////////////////////////////////////////
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerEdge, x, y), 
                UIWidgets.Get(UIWidgetsNames.CornerEdge), edgeCol);

            //RIGHT_TOP_CORNER/////////////////////////////////////////////////////////////////////////////////////////////////////
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerEdge, width + x, y, true), 
                UIWidgets.Get(UIWidgetsNames.CornerEdge), edgeCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.5f);

            //LEFT_BOTTOM_CORNER/////////////////////////////////////////////////////////////////////////////////////////////////////
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerEdge, x, height + y, isY: true), 
                UIWidgets.Get(UIWidgetsNames.CornerEdge), edgeCol, 0, Vector2.Zero, SpriteEffects.FlipVertically, 0.5f);

            //RIGHT_BOTTOM_CORNER//////////////////////////////////////////////////////////////////////////////////////////////////////

            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerEdge, width + x, height + y, true, true), 
                UIWidgets.Get(UIWidgetsNames.CornerEdge), edgeCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, 0.5f);

            //Overwrite bits in the center.

            int hwidth = 3;
            //top
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, y, width - (size * 2), hwidth),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdge), edgeCol, 0, Vector2.Zero, SpriteEffects.None, 0.5f);

            //bottom
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, y + height - hwidth, width - (size * 2), hwidth),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdge), edgeCol, 0, Vector2.Zero,
                SpriteEffects.FlipVertically, 0.5f);

            //left
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, y + size, hwidth, height - (size * 2)),
                UIWidgets.Get(UIWidgetsNames.VerticalEdge), edgeCol, 0, Vector2.Zero, SpriteEffects.None, 0.5f);

            //right
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + width - hwidth, y + size, hwidth, height - (size * 2)),
                 UIWidgets.Get(UIWidgetsNames.VerticalEdge), edgeCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally,
                 0.5f);
            // Closes the no-3D batch opened above. Every fill, corner and 3 px outline strip in
            // this method is submitted between the two calls.
            Stereo3D.End();
        }

        public static void DrawWindow_HighLights(int x, int y, int width, int height)
        {
            Color pressCol = ColourScheme.GetColour_Color(ColorSchemeNames.UIButtonPressed);
            Color selCol = ColourScheme.GetColour_Color(ColorSchemeNames.UIButtonSelected);
        }

        //topElseBottom == true top only, false bottom only
        public static void DrawWindow_HighLights_TopOrBottomPart(int x, int y, int width, int height, 
            bool topElseBottom, Color fillCol)
        {
            // Uses the same 14 px thickness as DrawWindow_Award, so the highlight pieces line up
            // with that frame's corners and edges.
            int size = 14;

            // true draws only the two top corners and the top strip. false draws the two bottom
            // corners, the bottom strip and a 16 px band just above the strip.
            if (topElseBottom == true)
            {
                //Left Top
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, y),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol);
                //Right Top
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, y, true),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.5f);

                //top
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, y, width - (size * 2), size),
                    UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fillCol);

            }
            else
            {
                //Left Bottom
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, height + y, isY: true),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipVertically, 0.5f);
                //Right Bottom
                spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, height + y, true, true),
                    UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, 0.5f);

                //bottom
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, y + height - size, width - (size * 2), size),
                   UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipVertically, 0.5f);

                // The band height. It is passed both to set the band's start and as its height, so
                // the band ends exactly where the bottom strip begins.
                int bottomHeight = 16;

                // The start is relative to y, and MiddleBit adds y itself. With height 100, the
                // band covers y+70 to y+85, and the bottom strip starts at y+86.
                DrawWindow_HighLights_MiddleBit(x, y, width, height, height - size - bottomHeight,bottomHeight, fillCol);
            }
        }

        /// <summary>
        /// Places a single widget sprite near the top-right of a window, pulled left by its own
        /// width and by conerWidgetWidth, then nudged right 5 px and down 6 px. Rotation happens
        /// about the sprite's top-left corner, so a rotated sprite would swing outside that box.
        /// The fixed offsets below move it back.
        /// </summary>
        static void DrawWindow_Widget(int x, int y, int width, 
               UIWidgetsNames widget, int conerWidgetWidth)
        {
            // NoWidget means nothing to draw, so the method returns before reading any source
            // rectangle.
            if (widget == UIWidgetsNames.NoWidget)
            {
                return;
            }

            Rectangle widget_sr = UIWidgets.Get(widget);

            SpriteEffects widget_flip = SpriteEffects.None;
            float rotation = 0;
            Point offset = new Point(0, 0);

            // The right D-pad and Start share a source sprite direction with other widgets and are
            // mirrored horizontally to face the other way.
            if (widget == UIWidgetsNames.DPad_Right ||
                widget == UIWidgetsNames.Button_Start)
            {
                widget_flip |= SpriteEffects.FlipHorizontally;
            }
            else
            {
                if (widget == UIWidgetsNames.DPad_Up)
                {
                    // A +90° turn about the top-left swings the sprite to the left of its anchor
                    // on screen, so the x offset shifts it back to the right.
                    rotation = (float)Math.PI / 2;
                    offset = new Point(25, 00);
                }
                else if(widget == UIWidgetsNames.DPad_Down)
                {
                    // A -90° turn swings the sprite above its anchor, so the y offset shifts it
                    // back down.
                    rotation = -(float)Math.PI / 2;
                    offset = new Point(0, 24);
                }
            }

            spriteBatch.Draw(uiWidgetsTex,
                new Rectangle(x + width - widget_sr.Width - conerWidgetWidth+5 +offset.X, y + 6+ offset.Y, 
                widget_sr.Width, widget_sr.Height), widget_sr, Color.White,
                rotation, Vector2.Zero, 
                widget_flip, 0.5f);
        }

        /// <summary>
        /// Draws a horizontal band across the full window width with no corners: a left edge strip,
        /// a right edge strip and a centre fill between them. hl_startY is relative to the window
        /// top and is made absolute first. height is not used in the drawing.
        /// </summary>
        public static void DrawWindow_HighLights_MiddleBit(int x, int y, int width, int height,
            int hl_startY, int hl_height, Color fillCol)
        {
            hl_startY = hl_startY + y;
            int size = 14;

            //Left
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x, hl_startY, size, hl_height),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdgeFilled), fillCol, 0, Vector2.Zero, SpriteEffects.None, 0.5f);

            //Right
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + width - size, hl_startY, size, hl_height),
                UIWidgets.Get(UIWidgetsNames.HorizontalEdgeFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.5f);

            //Center
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, hl_startY, width - (size * 2), hl_height),
                UIWidgets.Get(UIWidgetsNames.WhiteSquare), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.5f);
        }

        /// <summary>
        /// Draws the bottom corners and bottom strip, then fills from topMiddleBit down to the top
        /// of the bottom strip. For example, y=50, height=200 and topMiddleBit=60 give
        /// startBottom=236 and highLightHeight=126, so the band covers rows 110 to 235. A
        /// topMiddleBit greater than height-14 gives a negative band height.
        /// </summary>
        public static void DrawWindow_HighLights_BottomPart(int x, int y, int width, int height,
            int topMiddleBit, Color fillCol)
        {
            //Bottom
            int size = 14;
            int startBottom =  y+height - size;

            // Both operands are absolute y values, so the result is the gap between the band's top
            // and the bottom strip's top.
            int highLightHeight = startBottom- (topMiddleBit + y);

            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, x, height + y, isY: true),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, 
                SpriteEffects.FlipVertically, 0.5f);
            //Right Bottom
            spriteBatch.Draw(uiWidgetsTex, UIWidgets.Get(UIWidgetsNames.CornerFilled, width + x, height + y, true, true),
                UIWidgets.Get(UIWidgetsNames.CornerFilled), fillCol, 0, Vector2.Zero, SpriteEffects.FlipHorizontally 
                | SpriteEffects.FlipVertically, 0.5f);

            //bottom
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x + size, y + height - size, width - (size * 2), size),
               UIWidgets.Get(UIWidgetsNames.VerticalEdgeFilled), fillCol, 0, Vector2.Zero, 
               SpriteEffects.FlipVertically, 0.5f);

            DrawWindow_HighLights_MiddleBit(x, y, width, height, topMiddleBit, highLightHeight, fillCol);
        }

        /// <summary>
        /// Draws a 1 px line across the window at hl_startY, which is relative to y. The line is
        /// inset 2 px from each side, so width 200 gives a 196 px line starting at x+2.
        /// </summary>
        public static void DrawWindow_HighLights_HorizontalSeparators(int x, int y, int width, int height, 
            int hl_startY, Color fillCol)
        {
            int size = 2;
            hl_startY += y;

            size = 2;

            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x+size, hl_startY, width - (size * 2), 1),
                UIWidgets.Get(UIWidgetsNames.WhiteSquare), fillCol, 0, Vector2.Zero, SpriteEffects.None, 0.5f);
        }

        /// <summary>
        /// Draws a character name and passes its width and position to DrawMenuSliderWidgets. When
        /// selected, the text is red and gets a fresh random offset on each call, so it appears to
        /// shake.
        /// </summary>
        public static void DrawCharacterName(bool is_selected, float transition_alpha, 
            Vector2 text_position, string character_name_text)
        {
            float final_text_scale = 1f;
            Vector2 offset = Vector2.Zero;
            if (is_selected == true)
            {
                // Each offset component is drawn between -0.5 and 0.5 and then scaled by
                // 1.5*transition_alpha. At alpha 1 the shake reaches ±0.75 px per axis, and it
                // shrinks as the screen fades.
                offset = 
                    new Vector2(GenerateRandom.Float(-0.5f, 0.5f), GenerateRandom.Float(-0.5f, 0.5f)) *(1.5f* transition_alpha);
            }

            Color selected_colour= is_selected == true ? ColourScheme.GetColour_Color(ColorSchemeNames.ZDQ_TextRed) : Color.White;
            // Multiplying the whole Color scales every channel, alpha included, so the text fades
            // in the same way as the premultiplied colours used elsewhere.
            selected_colour *= transition_alpha;

            Vector2 measured_text_string = gameFont.MeasureString(character_name_text);
            // With the origin at half the line spacing, text_position marks the left edge and
            // vertical middle of the line.
            Vector2 text_origin = new Vector2(0, (gameFont.LineSpacing/2));
            Vector2 text_measured_bound = gameFont.MeasureString(character_name_text);

            spriteBatch.DrawString(gameFont, character_name_text, text_position + offset,
                selected_colour, 0, text_origin, final_text_scale, SpriteEffects.None, 0);

            Vector2 widget_text_line_position =  text_position + offset;

            // The widgets get the same jittered position as the text, so they shake with it, and
            // they get the unscaled text width because the text is drawn at scale 1.
            DrawMenuSliderWidgets(text_measured_bound.X, widget_text_line_position.X, widget_text_line_position.Y, 
                selected_colour);
        }

        /// <summary>
        /// Draws a pair of MenuArrow2 markers facing away from character_position, with no name
        /// between them. The origins anchor the left arrow by its right-middle at X-31 and the
        /// right arrow by its left-middle at X+31, leaving a 62 px gap centred on the character.
        /// </summary>
        public static void DrawCharacterWithoutNameWidgets(bool is_selected,
            float transition_alpha,
            Vector2 character_position)
        {
            // A non-uniform scale, slightly taller than wide. Both arrows use it so they stay
            // mirror images.
            Vector2 wstart_widget_scale = new Vector2(1.5f, 1.6f);
            Vector2 offset = Vector2.Zero;
            if (is_selected == true)
            {
                offset = new Vector2(GenerateRandom.Float(-0.5f, 0.5f), GenerateRandom.Float(-0.5f, 0.5f)) * (1.5f * transition_alpha);
            }

            Color selected_colour = is_selected == true ? ColourScheme.GetColour_Color(ColorSchemeNames.ZDQ_TextRed) : Color.White;
            selected_colour *= transition_alpha;


            Vector2 widget_start_position = character_position + offset;
            float wstart_x_off = 31f;

            Rectangle wstart_draw_rec = UIWidgets.Get(UIWidgetsNames.MenuArrow2);

            spriteBatch.Draw(uiWidgetsTex, new Vector2(widget_start_position.X - wstart_x_off, widget_start_position.Y),
                wstart_draw_rec, selected_colour, 0f, new Vector2(wstart_draw_rec.Width,
                    wstart_draw_rec.Height * .5f), wstart_widget_scale, SpriteEffects.FlipHorizontally, 0);

            spriteBatch.Draw(uiWidgetsTex, new Vector2(widget_start_position.X + wstart_x_off, widget_start_position.Y),
                wstart_draw_rec, selected_colour, 0f, new Vector2(0, wstart_draw_rec.Height * .5f), wstart_widget_scale,
                SpriteEffects.None, 0);
        }

        public static void DrawOptionsScreen3DWarning(float alpha, float transOffset)
        {
            //Warning
            const string str_0 = "Warning";
            // MeasureString on multi-line text returns the widest line. Centring on that width
            // centres the block, and the shorter lines stay left-aligned within it.
            const string str_1 = "If you are 6 or under do not use the 3D mode." +
                "\r\nTake a 15 minute break every half an hour." +
                "\r\nIf you experience eyestrain, dizziness or nausea, take a break for several hours.";
            Vector2 measured_text_0 = UIRenderer.uiFontSmall.MeasureString(str_0);
            Vector2 measured_text_1 = UIRenderer.uiFontSmall.MeasureString(str_1);

            float x_offset = -15f;

            float x_offset_1 = 10f;
            // The body block's top is fixed at y=368, and the title sits 55 px above it.
            Vector2 pos_1 = new Vector2(640 + transOffset + x_offset_1 - (measured_text_1.X *0.5f), 368);
            // The title is measured at scale 1 but drawn at 1.4, so its half-width is also
            // multiplied by 1.4 to centre it at its drawn size.
            Vector2 pos_0 = new Vector2(640 + transOffset +x_offset - (measured_text_0.X * 0.5f * 1.4f), pos_1.Y -55);

            // An equal grey in every channel, which gives white scaled by alpha, for the body
            // text. Only the title uses the red scheme colour.
            Color stringShadowColour = new Color(alpha,alpha,alpha,alpha);
            Color stringColour = ColourScheme.GetColour_Color(ColorSchemeNames.ZDQ_TextRed, alpha);
            float text_0_scale = 1.4f;

            Stereo3D.Begin_No3D(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            spriteBatch.DrawString(uiFontSmall, str_0, pos_0, stringColour, 0, Vector2.Zero, text_0_scale, 
                SpriteEffects.None, 0f);
            spriteBatch.DrawString(uiFontSmall, str_1, pos_1, stringShadowColour, 0, Vector2.Zero, 1, SpriteEffects.None, 0f);
            Stereo3D.End();
        }

        /// <summary>
        /// Draws the controller picture with its top-left at (434+transOffset, 232), then lays out
        /// the labels relative to that point, so picture and labels move together during
        /// transitions. The picture goes first so the labels land on top.
        /// </summary>
        public static void DrawControllerConfig(float alpha, float transOffset)
        {
            Vector2 controlPicPos = new Vector2(434 + transOffset, 232);
            Color colWithAlpha = new Color(alpha, alpha, alpha, alpha);

            Stereo3D.Begin_No3D(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            spriteBatch.Draw(uiControllerConfigTex, controlPicPos, colWithAlpha);

            DrawControllerConfigText_ZDQ_V2(controlPicPos, alpha);

            Stereo3D.End();
        }

        /// <summary>
        /// Shows which side this player is on, but only in a two-player game. A single-player game
        /// returns before anything is drawn or a batch is opened.
        /// </summary>
        public static void DrawOptionsScreen_PlayerCharacter(float alpha, float transOffset, bool is_two_player_game, bool is_player_1)
        {
            if (is_two_player_game == false)
            {
                return;
            }

            string str_0 = is_player_1==true? "Player On Left":"Player On Right";
            Vector2 measured_text_0 = UIRenderer.uiFontSmall.MeasureString(str_0);

            float y_offset = 105;

            float x_offset = -7f;
            // Centred on 640 plus transOffset using the 1.4-scaled width, then shifted 7 px left,
            // at a fixed y of 105.
            Vector2 pos_0 = new Vector2(640 + transOffset- (measured_text_0.X * 0.5f * 1.4f) + x_offset, y_offset);

            Color stringColour = ColourScheme.GetColour_Color(ColorSchemeNames.ZDQX_SpookyLightGreen, alpha);
            float text_0_scale = 1.4f;

            Stereo3D.Begin_No3D(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            spriteBatch.DrawString(uiFontSmall, str_0, pos_0, stringColour, 0, Vector2.Zero, text_0_scale,
                SpriteEffects.None, 0f);
            Stereo3D.End();
        }

        /// <summary>
        /// Each y is an offset from the picture's top edge. The two true items are placed to the
        /// left of the picture, and the rest start to its right.
        /// </summary>
        static void DrawControllerConfigText_ZDQ_V2(Vector2 controlPicPos, float alpha)
        {
            DrawWindow_ControllerConfigTextItem(controlPicPos, 32, true, "Force Field",
                alpha);

            DrawWindow_ControllerConfigTextItem(controlPicPos, 148, true, "Walk",
                alpha);

            DrawWindow_ControllerConfigTextItem(controlPicPos, 32, false, "Shoot",
                alpha);

            DrawWindow_ControllerConfigTextItem(controlPicPos, 
                58, false, "Flashlight",
                alpha);

            DrawWindow_ControllerConfigTextItem(controlPicPos,
                84, false, "Pause Menu",
                alpha);

            DrawWindow_ControllerConfigTextItem(controlPicPos,
                110, false, "Swap Weapon",
                alpha);

            DrawWindow_ControllerConfigTextItem(controlPicPos,
                136, false, "Reload",
                alpha);

            DrawWindow_ControllerConfigTextItem(controlPicPos, 
               162, false, "Use First Aid",
               alpha);

            DrawWindow_ControllerConfigTextItem(controlPicPos,
               188, false, "Jump / Double Jump",
               alpha);

            DrawWindow_ControllerConfigTextItem(controlPicPos,
              240, false, "Look",
              alpha);

            DrawWindow_ControllerConfigTextItem(controlPicPos,
              292, false, "(Press) Rifle Scope",
              alpha);
        }

        /// <summary>
        /// For right-side text, x is a fixed 386 px from the picture's left edge. For left-side
        /// text, the drawn width is subtracted so the text ends 14 px into the picture. For
        /// example, a 100 px measure at scale 0.82 is 82 px, giving x = 19-5-82 = -68.
        /// </summary>
        static void DrawWindow_ControllerConfigTextItem(Vector2 controllerImagePos, int y, 
            bool isLeftSideText, string configText,  float alpha)
        {
            float textScale = 0.82f;
            Color boerCol = new Color(alpha, alpha, alpha, alpha);

            int extraSpaceBehind = 5;

            //right side
            int x = 381 +extraSpaceBehind;
            if (isLeftSideText == true)
            {
                Vector2 measShootText = uiFontSmall.MeasureString(configText);
                // MeasureString reports width at scale 1, so it is multiplied by textScale to
                // match the size the text is actually drawn at. The cast to int truncates the
                // result.
                Vector2 measAdjust = measShootText*textScale;
                x = 19 - extraSpaceBehind  - (int)measAdjust.X;
            }

            // Every label is drawn 14 px above the y value listed by its caller.
            y -= 14;
            spriteBatch.DrawString(uiFontSmall, configText,
                new Vector2(controllerImagePos.X + x,controllerImagePos.Y + y ),
                boerCol, 0, Vector2.Zero, textScale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// A 20 percent total margin, which works out to 10 percent trimmed from each side.
        /// </summary>
        public static void Debug_DrawSafe_20()
        {
            Debug_DrawSafe(20, Color.Red);
        }
        /// <summary>
        /// Outlines the area left after trimming per/2 percent from each screen edge, using 1 px
        /// lines with inclusive bounds. For a 1280x720 screen at 20, x runs from 128 to 1151 (1024
        /// px) and y from 72 to 647 (576 px). The method opens and closes its own plain spriteBatch
        /// batch.
        /// </summary>
        static void Debug_DrawSafe(int per, Color line_colour)
        {
            // Trims half the percentage from each side. The cast truncates, so odd results round
            // down.
            int x_min = (int)((ScreenWidth * (per / 100f)) * 0.5f);
            // Subtracting 1 turns the screen size into the last pixel index, which mirrors x_min
            // from the right edge.
            int x_max = ScreenWidth - 1 - x_min;
            int y_min = (int)((ScreenHeight * (per / 100f)) * 0.5f);
            int y_max = ScreenHeight - 1 - y_min;
            // The +1 counts both end pixels, so the horizontal lines span from x_min to x_max
            // inclusive.
            int size_x = x_max - x_min + 1;
            int size_y = y_max - y_min + 1;

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            //Left Vertical
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x_min, y_min, 1, size_y),
                UIWidgets.Get_WhiteSquare(), line_colour);
            //Right Vertical.
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x_max, y_min, 1, size_y),
                UIWidgets.Get_WhiteSquare(), line_colour); 
            //Top Horizontal
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x_min, y_min, size_x, 1),
                UIWidgets.Get_WhiteSquare(), line_colour);
            //Bottom Horizontal
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(x_min, y_max, size_x, 1),
                UIWidgets.Get_WhiteSquare(), line_colour); 
            spriteBatch.End();
        }
    }
}
