/*
 * Draws the menu backdrops and overlays for a 1280x720 screen: a 3D grid of menu zombies, 3D
 * character-selection figures, semi-transparent black bars and panels, and rows of button prompts.
 * Most public draw methods open and close their own batch through Stereo3D.Begin_No3D or
 * spriteBatch.Begin. The DrawBuild_ helpers and DrawBlackScreen draw into a batch the caller must
 * already have begun. Update advances the background animation, highlighters and multiplayer state
 * each frame, and the RobotDimmer methods set or step the shared bgRobotBrightness and
 * bgRobotBrightnessEyes fields, which DrawBackgroundRobot multiplies into every figure it queues.
 * SetSpriteBatch must supply spriteBatch before any of the sprite drawing runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZombieDeathQuota
{
    public static partial class UIRenderer
    {
        /// <summary>
        /// Masks the screen with opaque black bands so that only a central window remains visible.
        /// The left and right bands are 348 wide and full height, and the top and bottom bands are
        /// 10 high and full width. It calls Begin and End itself, so it must not be called while
        /// another batch is open.
        /// </summary>
        public static void Debug_DrawFullPicFinder()
        {
            Color what_colour = Color.Black;
            // 17 * 20 + 8 = 348, the same left edge as lh_x in Debug_DrawPicFinder, so the mask's
            // window lines up with the red outline drawn there.
            int lh_x = 17 * 20+8;
            int rh_x = 932;
            int top_y = 10;
            int bottom_y = 710;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(0,0, lh_x,  ScreenHeight), UIWidgets.Get_WhiteSquare(), what_colour);
            // The right band starts at ScreenWidth - 348; with a 1280-wide screen that is x = 932,
            // the rh_x of the red outline.
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(ScreenWidth - lh_x, 0, lh_x, ScreenHeight), UIWidgets.Get_WhiteSquare(), what_colour);
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(0,0, ScreenWidth, top_y), UIWidgets.Get_WhiteSquare(), what_colour);
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(0, ScreenHeight - top_y, ScreenWidth, top_y), UIWidgets.Get_WhiteSquare(), what_colour);
            spriteBatch.End();
        }

        /// <summary>
        /// Draws side bands only, each 339 wide (17 * 20 - 1), with no top or bottom band.
        /// </summary>
        public static void Debug_DrawFullPicFinderLarge()
        {
            Color what_colour = Color.Black;
            int lh_x = 17 * 20 - 1;
            int rh_x = 932;
            int top_y = 10;
            int bottom_y = 710;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(0, 0, lh_x, ScreenHeight), UIWidgets.Get_WhiteSquare(), what_colour);
            // The right band is one pixel wider and starts one pixel further left, so it covers
            // ScreenWidth - 340 up to the screen edge.
            spriteBatch.Draw(uiWidgetsTex, new Rectangle(ScreenWidth - lh_x -1, 0, lh_x + 1, ScreenHeight), UIWidgets.Get_WhiteSquare(), what_colour);
            spriteBatch.End();
        }

        /// <summary>
        /// Draws a one-pixel red outline around the inclusive rectangle from (348,10) to (932,710).
        /// </summary>
        public static void Debug_DrawPicFinder()
        {
            Color what_colour = Color.Red;
            int lh_x = 348;
            int rh_x = 932;
            int top_y = 10;
            int bottom_y = 710;

            // The +1 counts both end pixels: 932 - 348 + 1 = 585, so the top and bottom lines
            // reach the column where the right line is drawn. Height works the same way: 710 - 10
            // + 1 = 701.
            int w        = (rh_x - lh_x + 1);
            int height_y = bottom_y - top_y + 1;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(lh_x, top_y, 1, height_y),  UIWidgets.Get_WhiteSquare(), what_colour);
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(rh_x, top_y, 1, height_y),  UIWidgets.Get_WhiteSquare(), what_colour);
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(lh_x, top_y, w, 1),  UIWidgets.Get_WhiteSquare(), what_colour);
                spriteBatch.Draw(uiWidgetsTex, new Rectangle(lh_x, bottom_y, w, 1),  UIWidgets.Get_WhiteSquare(), what_colour);
            spriteBatch.End();
        }
    

        /// <summary>
        /// Fills the full 1280x720 area with black at transitionAlpha opacity, where 0 is invisible
        /// and 1 is solid black. There is no Begin or End here, so the caller must already have a
        /// batch open.
        /// </summary>
        public static void DrawBlackScreen(float transitionAlpha)
        {
            Rectangle main_screen = new Rectangle(0, 0, 1280, 720);

            spriteBatch.Draw(
                uiWidgetsTex,
                main_screen,
                UIWidgets.Get(UIWidgetsNames.WhiteSquare),
                new Color(0, 0, 0, transitionAlpha));
        }


        public static void ClearForNewLevel()
        {
            ClearForNewLevel_Multiplayer();
        }

        /// <summary>
        /// Runs once per frame, in this order: background animation, then the five highlighters,
        /// then the multiplayer update.
        /// </summary>
        public static void Update()
        {
            bgImageAnim.Update();
            UpdateHighlighters();
            Update_Multiplayer();
        }

        static void UpdateHighlighters()
        {
            highlightZDQ.Update();
            highlightBioHaz.Update();
            highlightHeart.Update();
            highlightGrenades.Update();
            highlightHealthpacks.Update();
        }

        /// <summary>
        /// Closes the sprite batch before DrawBackgroundRobot runs, because that method issues 3D
        /// draws and clears the device.
        /// </summary>
        public static void Draw_BackgroundBacteria(float TransitionAlpha)
        {
            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearWrap);
            Rectangle main_screen = new Rectangle(0, 0, 1280, 720);

            Stereo3D.End();
            DrawBackgroundRobot();
        }

        /// <summary>
        /// Clamps the body brightness to the range 0 to 1, so 1.3 becomes 1.0 and -0.2 becomes 0.
        /// Dim and Brighten use a higher floor of 0.4, so a value set below 0.4 here is lifted to
        /// 0.4 on their next call.
        /// </summary>
        public static void RobotDimmer(float brightness)
        {
            bgRobotBrightness = brightness;
            if (bgRobotBrightness < 0.00f)
            {
                bgRobotBrightness = 0.00f;
            }
            else if (bgRobotBrightness > 1.0f)
            {
                bgRobotBrightness = 1.0f;
            }
        }

        /// <summary>
        /// Clamps the eye brightness to the range 0 to 1, the same way RobotDimmer does. Dim and
        /// Brighten raise anything below 0.2 back to 0.2.
        /// </summary>
        public static void RobotDimmerEyes(float brightness)
        {
            bgRobotBrightnessEyes = brightness;
            if (bgRobotBrightnessEyes < 0.00f)
            {
                bgRobotBrightnessEyes = 0.00f;
            }
            else if (bgRobotBrightnessEyes > 1.0f)
            {
                bgRobotBrightnessEyes = 1.0f;
            }
        }

        /// <summary>
        /// Does nothing while another screen covers this one or has focus. Otherwise it lowers both
        /// brightness fields by 0.05 per call, with floors of 0.4 for the body and 0.2 for the
        /// eyes. Starting from 1.0, the body reaches its floor after about 12 calls and the eyes
        /// after about 16.
        /// </summary>
        public static void RobotDimmer_Dim(bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if ((coveredByOtherScreen) || (otherScreenHasFocus))
            {
                return;
            }
            float dim_rate = 0.05f;

            bgRobotBrightness -= dim_rate;
            bgRobotBrightnessEyes -= dim_rate;

            if (bgRobotBrightness < 0.4f)
            {
                bgRobotBrightness = 0.4f;
            }
            else if (bgRobotBrightness > 1.0f)
            {
                bgRobotBrightness = 1.0f;
            }

            if (bgRobotBrightnessEyes < 0.2f)
            {
                bgRobotBrightnessEyes = 0.2f;
            }
            else if (bgRobotBrightnessEyes > 1.0f)
            {
                bgRobotBrightnessEyes = 1.0f;
            }
        }

        /// <summary>
        /// Mirror of RobotDimmer_Dim: the same focus check and the same 0.05 step, but upward, with
        /// a cap of 1.0. The floors still apply, so a value below 0.4 (or 0.2 for the eyes) jumps
        /// straight to the floor. From 0.4 the body takes about 12 calls to reach 1.0.
        /// </summary>
        public static void RobotDimmer_Brighten(bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if ((coveredByOtherScreen) || (otherScreenHasFocus))
            {
                return;
            }
            float dim_rate = 0.05f;

            bgRobotBrightness += dim_rate;
            bgRobotBrightnessEyes += dim_rate;

            if (bgRobotBrightness < 0.4f)
            {
                bgRobotBrightness = 0.4f;
            }
            else if (bgRobotBrightness > 1.0f)
            {
                bgRobotBrightness = 1.0f;
            }

            if (bgRobotBrightnessEyes < 0.2f)
            {
                bgRobotBrightnessEyes = 0.2f;
            }
            else if (bgRobotBrightnessEyes > 1.0f)
            {
                bgRobotBrightnessEyes = 1.0f;
            }
        }

        /// <summary>
        /// Renders the menu backdrop as a grid of 8 rows by 15 columns, 120 figures in all. A
        /// rotation of zero leaves the camera at (0,2.5,0) looking along Matrix.Forward (-Z), with
        /// a 45-degree field of view, 16:9 aspect, and near and far planes of 0.1 and 1100.
        /// </summary>
        static void DrawBackgroundRobot()
        {
            Vector3 cameraPositionHorizontal = new Vector3(0, 2.5f, 0);
            Matrix cameraRotationVertical = Matrix.CreateRotationX(0.00f);

            Matrix cameraView = Matrix.CreateLookAt(cameraPositionHorizontal, cameraPositionHorizontal + cameraRotationVertical.Forward, cameraRotationVertical.Up);
            Matrix cameraProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), 1.77777777777778f, 0.1f, 1100);

            Matrix world = Matrix.Identity;


            // The view-projection is stored on World.ViewProjectionMatrix rather than passed to
            // the monster renderer.
            World.ViewProjectionMatrix = cameraView * cameraProjection;

            Renderer.SetDeviceState_BacktoDefault();

            // Clears colour, depth and stencil to black, which wipes anything drawn earlier in the
            // frame. The backdrop must therefore be drawn before other layers.
            graphicsDevice.Clear(Color.Black);

            // Empties the draw list first; without this, the entries queued on earlier frames
            // would build up.
            World.monsterRenderer.ClearZombieDrawList();


            float z_spacing = 1.5f;
            float distance = bgImageAnim.GetDistanceBehind();
            int anim_frame = bgImageAnim.GetAnimFrame();
            
            Vector3 bad;
            bad = new Vector3();


            for (int i = 0; i < 8; i++)
            {
                // Each row samples the animation at i * distance. In the returned vector, X is the
                // row's z position, Y its body brightness and Z its eye brightness, as used below.
                bad = bgImageAnim.GetCycledPositionAndBrightness(((float)i) * distance);
                for (int j = 0; j < 15; j++)
                {
                    // x = j * 1.5 - 11.25, so the columns run from -11.25 (j = 0) to 9.75 (j = 14)
                    // in steps of 1.5.
                    world.Translation = new Vector3(j * z_spacing - 7.5f * z_spacing, 0, bad.X);
                    // The per-row brightness values are scaled by the shared dimmer fields, so
                    // RobotDimmer_Dim and RobotDimmer_Brighten fade the whole grid at once.
                    World.monsterRenderer.AddZombieDrawList(world, (bad.Y * bgRobotBrightness), anim_frame, (bad.Z * bgRobotBrightnessEyes));
                }
            }
            Vector3 scalea = new Vector3(0.2f, 0.235f, 0.667f);
            World.monsterRenderer.DrawZombiesForMenu(scalea, cameraPositionHorizontal);
        }


        /// <summary>
        /// Single-player selection. It clears only the depth buffer so that the backdrop drawn
        /// earlier stays visible. It then draws the four figures anchored at x = -2 and the
        /// selected character's name at (156,173).
        /// </summary>
        public static void DrawDudesForCharacterSelect(CharacterSelector player1, bool is_menu_item_selected, float alpha)
        {
            Renderer.SetDeviceState_BacktoDefault();
            graphicsDevice.Clear(ClearOptions.DepthBuffer, Color.Black, 1, 0);
            float offset_xx = 2.0f;
            DrawDudesForCharacterSelect_Individual(player1, -offset_xx, alpha);

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            DrawCharacterName(is_menu_item_selected, alpha, new Vector2(156, 173), player1.GetCurrentlySelectedCharacterName());

            Stereo3D.End();
        }

        /// <summary>
        /// Two-player selection: player 1's figures are anchored at x = -2 and player 2's at x =
        /// +2, with the names drawn at x 265 and 900 on the same line, y 173.
        /// </summary>
        public static void DrawDudesForCharacterSelect(CharacterSelector player1, CharacterSelector player2, bool is_menu_item_selected, bool is_menu_item_selected_p2, float alpha)
        {
            Renderer.SetDeviceState_BacktoDefault();
            graphicsDevice.Clear(ClearOptions.DepthBuffer, Color.Black, 1, 0);
            float offset_xx = 2.0f;
            DrawDudesForCharacterSelect_Individual(player1, -offset_xx, alpha);
            DrawDudesForCharacterSelect_Individual(player2, offset_xx, alpha);

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            
            float y_offset = 173;
            float y_offset_p2 = y_offset;
            
            DrawCharacterName(is_menu_item_selected, alpha, new Vector2(265, y_offset), player1.GetCurrentlySelectedCharacterName());
            DrawCharacterName(is_menu_item_selected_p2, alpha, new Vector2(900, y_offset_p2), player2.GetCurrentlySelectedCharacterName());

            Stereo3D.End();
        }

        /// <summary>
        /// Player 1's selected figure is drawn at x offset -2.86 with a rotation offset of 0.
        /// Player 2's figure and its widget are drawn only when is_menu_item_selected_p2 is true.
        /// In that case the value held in rot_offset (-1.41) is passed as player 2's x offset, and
        /// 0.7 as its rotation offset.
        /// </summary>
        public static void DrawDudesForCharacterSelectOnlineMultiplayer(CharacterSelector player1, CharacterSelector player2, bool is_menu_item_selected, bool is_menu_item_selected_p2, float alpha)
        {
            Renderer.SetDeviceState_BacktoDefault();
            graphicsDevice.Clear(ClearOptions.DepthBuffer, Color.Black, 1, 0);
            float offset_xx = -2.86f;
            float rot_offset = -1.41f;
            DrawDudesForCharacterSelect_Individual_OnlineMultiplayer(player1, offset_xx, 0.0f, alpha);
            
            if (is_menu_item_selected_p2)
            {
                DrawDudesForCharacterSelect_Individual_OnlineMultiplayer(player2, rot_offset, 0.7f, alpha);
            }
            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            
            float y_offset = 222;
            float y_offset_p2 = y_offset;
            
            DrawCharacterWithoutNameWidgets(is_menu_item_selected, alpha, new Vector2(218, y_offset));

            if (is_menu_item_selected_p2)
            {
               DrawCharacterWithoutNameWidgets(is_menu_item_selected_p2, alpha, new Vector2(436, y_offset_p2));
            }
             
            Stereo3D.End();
        }

        

        /// <summary>
        /// Uses the same camera as the background and an anchor at (offset_xx, 1.2, -6). Each of
        /// the four characters gets its matrix and animation frame by slot index 0 to 3, paired in
        /// order with the fixed names C1_Bryce, C2_Knox, C3_Calder and C4_Ozzie, at brightness 1.0.
        /// </summary>
        static void DrawDudesForCharacterSelect_Individual(CharacterSelector player, float offset_xx, float alpha)
        {
            Vector3 cameraPositionHorizontal = new Vector3(0, 2.5f, 0);
            Matrix cameraRotationVertical = Matrix.CreateRotationX(0.00f);

            Matrix cameraView = Matrix.CreateLookAt(cameraPositionHorizontal, cameraPositionHorizontal + cameraRotationVertical.Forward, cameraRotationVertical.Up);
            Matrix cameraProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), 16.0f/9.0f, 0.1f, 1100);

            Matrix world = Matrix.Identity;
            Matrix cameraViewProjection = cameraView * cameraProjection;


            Vector3 bcjha = new Vector3(offset_xx, 1.2f, -6);

            Renderer.dudeRenderer.DrawDudesForCharacterSelectScreen(player.GetCharacter_Matrix(0.0f, bcjha), 1.0f, player.GetCharacter_AnimFrame(0), CharacterSelectorNames.C1_Bryce, cameraViewProjection, alpha);
            Renderer.dudeRenderer.DrawDudesForCharacterSelectScreen(player.GetCharacter_Matrix(1.0f, bcjha), 1.0f, player.GetCharacter_AnimFrame(1), CharacterSelectorNames.C2_Knox, cameraViewProjection, alpha);
            Renderer.dudeRenderer.DrawDudesForCharacterSelectScreen(player.GetCharacter_Matrix(2.0f, bcjha), 1.0f, player.GetCharacter_AnimFrame(2), CharacterSelectorNames.C3_Calder, cameraViewProjection, alpha);
            Renderer.dudeRenderer.DrawDudesForCharacterSelectScreen(player.GetCharacter_Matrix(3.0f, bcjha), 1.0f, player.GetCharacter_AnimFrame(3), CharacterSelectorNames.C4_Ozzie, cameraViewProjection, alpha);
        }

        /// <summary>
        /// Draws only the player's currently selected character, anchored higher (y = 3.16) and
        /// placed through the online-specific matrix with the given rotation offset.
        /// </summary>
        static void DrawDudesForCharacterSelect_Individual_OnlineMultiplayer(CharacterSelector player, float offset_xx, float rot_offset, float alpha)
        {
            Vector3 cameraPositionHorizontal = new Vector3(0, 2.5f, 0);
            Matrix cameraRotationVertical = Matrix.CreateRotationX(0.00f);

            Matrix cameraView = Matrix.CreateLookAt(cameraPositionHorizontal, cameraPositionHorizontal + cameraRotationVertical.Forward, cameraRotationVertical.Up);
            Matrix cameraProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), 16.0f/9.0f, 0.1f, 1100);

            Matrix world = Matrix.Identity;
            Matrix cameraViewProjection = cameraView * cameraProjection;


            Vector3 bcjha = new Vector3(offset_xx, 3.16f, -6);
            
            Renderer.dudeRenderer.DrawDudesForCharacterSelectScreen(player.GetCharacter_Matrix_OnlineMultiplayer(bcjha, rot_offset), 1.0f, player.GetCharacter_AnimFrame(), player.GetCurrentlySelectedCharacter(), cameraViewProjection, alpha);
        }

        static void Need()
        {
        }

        /// <summary>
        /// Forwards the value unchanged to bgImageAnim.SetLayerDimmer.
        /// </summary>
        public static void SetBacteriaDimmer(float zero_is_dim)
        {
            bgImageAnim.SetLayerDimmer(zero_is_dim);
        }

        /// <summary>
        /// Stores the batch that every other method here draws through, so it must be called before
        /// any of them.
        /// </summary>
        internal static void SetSpriteBatch(SpriteBatch sprite_batch)
        {
            spriteBatch = sprite_batch;
        }

        public static void DrawEdelicaInfo(float alpha)
        {
        }

        
        /// <summary>
        /// Draws a Y-button prompt at (230,98), with its label 45 pixels to the right, at the
        /// screen's alpha. It then draws a title at (730,98) and the passed text 40 pixels below
        /// it. Both are faded by alpha * wisdom_alpha, so the text can fade in or out on its own
        /// during a steady screen transition.
        /// </summary>
        public static void DrawBririniaTheDogInfo(float alpha, float wisdom_alpha, string wisdom_of_bririnia)
        {
            float first_text_offsetX = 8.0f;
            float box_right_x_position = 730;
            float box_top_y_position = 90;
            float gap_after_title = 40;
            
            Color const_alpha = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQX_SpookyLightGreen, alpha);
            Color const_alpha_bririnia = new Color(alpha, alpha, alpha, alpha);
            
            Color title_colour = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQX_SpookyLightGreen, alpha * wisdom_alpha);
            // Premultiplied white: every channel is scaled by the same factor, so 0.5 gives a
            // half-transparent white under AlphaBlend.
            Color highlight_colour = new Color(alpha * wisdom_alpha, alpha * wisdom_alpha, alpha * wisdom_alpha, alpha * wisdom_alpha);
            
            string title = "Words of the Cyberlord Bririnia";
            
            float title_size_multiplier = 1.00f;
            float highlight_size_multiplier = 1.00f;
            int icon_spacer = 230;
            int icon_vertical_offset = 98;
            int icon_text_offset = 45;
            int blank_gun_spacer = 0;
            
            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.Draw(uiWidgetsTex,
               new Vector2(icon_spacer, icon_vertical_offset),
               UIWidgets.Get(UIWidgetsNames.Button_Y),
               const_alpha_bririnia, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(gameFont,
              "Receive Wisdom",
              new Vector2(icon_spacer + icon_text_offset, icon_vertical_offset + blank_gun_spacer),
             const_alpha_bririnia, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(gameFont, title, new Vector2(box_right_x_position, box_top_y_position + first_text_offsetX), title_colour, 0.0f,
                Microsoft.Xna.Framework.Vector2.Zero, title_size_multiplier, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(gameFont, wisdom_of_bririnia, new Vector2(box_right_x_position, box_top_y_position + first_text_offsetX + gap_after_title), highlight_colour, 0.0f,
               Microsoft.Xna.Framework.Vector2.Zero, highlight_size_multiplier, SpriteEffects.None, 0.0f);

            Stereo3D.End();
        }
        
        public static void DrawBririniaTheDogCreditLine(float alpha)
        {
            float first_text_offsetX = 8.0f;
            float box_right_x_position = 730;
            float gap_after_title = 40;
            
            Color const_alpha = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQX_SpookyLightGreen, alpha);
            Color highlight_colour = new Color(alpha, alpha, alpha, alpha);
            
            string title = "Graphics and Music";
            string highlight_text = "Rowan Pike";
            
            float title_size_multiplier = 1.00f;
            float highlight_size_multiplier = 1.00f;
            float bwa_down = 500;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.DrawString(gameFont, title, new Vector2(box_right_x_position, bwa_down + first_text_offsetX), const_alpha, 0.0f,
                Microsoft.Xna.Framework.Vector2.Zero, title_size_multiplier, SpriteEffects.None, 0.0f);

            spriteBatch.DrawString(gameFont, highlight_text, new Vector2(box_right_x_position, bwa_down + first_text_offsetX + gap_after_title), highlight_colour, 0.0f,
               Microsoft.Xna.Framework.Vector2.Zero, highlight_size_multiplier, SpriteEffects.None, 0.0f);

            Stereo3D.End();
        }

        /// <summary>
        /// Draws a full-width black band from y = sy with height wy. Unlike the DrawBuild_
        /// variants, it opens its own plain spriteBatch rather than a Stereo3D batch.
        /// </summary>
        public static void DrawDarkenedBar(int sy, int wy, float alpha)
        {
            
            Color standard_colour = new Color(0, 0, 0, alpha);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(uiWidgetsTex, new Microsoft.Xna.Framework.Rectangle(0, sy, 1280, wy), UIWidgets.Get_WhiteSquare(), standard_colour);
            spriteBatch.End();

        }

        /// <summary>
        /// Draws the same band as above but without Begin or End, so it must run inside a batch the
        /// caller has opened.
        /// </summary>
        public static void DrawBuild_DarkenedBar(int sy, int wy, float alpha)
        {

            Color standard_colour = new Color(0, 0, 0, alpha);

            spriteBatch.Draw(uiWidgetsTex,
                new Rectangle(0, sy, 1280, wy),
                UIWidgets.Get_WhiteSquare(),
                standard_colour);
        }

        /// <summary>
        /// Same as DrawBuild_DarkenedBar but for any rectangle; it also needs a batch the caller
        /// has opened.
        /// </summary>
        public static void DrawBuild_DarkenedRectangle(Rectangle rect, float alpha)
        {

            Color standard_colour = new Color(0, 0, 0, alpha);

            spriteBatch.Draw(uiWidgetsTex,
                rect,
                UIWidgets.Get_WhiteSquare(),
                standard_colour);
        }

        /// <summary>
        /// The status bar covers rows 599 to 661 (599 + 63 = 662, exclusive), and the bar layouts
        /// below line up against it.
        /// </summary>
        static int UIDesign_StatusBar_Y()
        {
            return 599;
        }

        static int UIDesign_StatusBar_H()
        {
            return 63;
        }

        /// <summary>
        /// Draws two full-width bands, rows 103 to 568 and the status bar, leaving uncovered gaps
        /// above, between and below.
        /// </summary>
        public static void DrawDarkenedBar(float trans_alpha)
        {
            // The backing opacity is scaled by the transition, so the bars fade in and out with
            // the screen.
            float alpha = BlackBackingAlpha * trans_alpha;

            int middle_y = 103;
            int middle_h = 466;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            DrawBuild_DarkenedBar(middle_y, middle_h, alpha);
            DrawBuild_DarkenedBar(UIDesign_StatusBar_Y(), UIDesign_StatusBar_H(), alpha);
            
            Stereo3D.End();
        }

        /// <summary>
        /// Draws three panels and a status bar. After the -30 shift they are: (115,103) 599x152,
        /// which ends at row 254; (115,267) 599x302, rows 267 to 568; and a right panel at x 751 to
        /// 1162 covering rows 103 to 568.
        /// </summary>
        public static void DrawDarkenedBar_LevelSelectScreen(float trans_alpha)
        {
            float alpha = BlackBackingAlpha * trans_alpha;

            int y_arrange = -30;
            int alternate_height = +13;

            int lb_left_x = 115;
            int lb_top_y = 133;
            int lb_width = 599;
            int lb_height = 152;

            int rt_zplus_y = 751;
            int rt_zplus_h = 412;

            int mag_new_img = 453;

            int lt_bot_top_y = 297;
            int lt_bot_word = 289;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            DrawBuild_DarkenedRectangle(new Rectangle(lb_left_x, lb_top_y + y_arrange, lb_width, lb_height), alpha);
            DrawBuild_DarkenedRectangle(new Rectangle(lb_left_x, lt_bot_top_y + y_arrange, lb_width, lt_bot_word + alternate_height), alpha);
            DrawBuild_DarkenedRectangle(new Rectangle(rt_zplus_y, lb_top_y + y_arrange, rt_zplus_h, mag_new_img + alternate_height), alpha);
            // The width 751 + 412 - 115 = 1048 makes the status bar span x 115 to 1162, matching
            // the left panels' left edge and the right panel's right edge.
            DrawBuild_DarkenedRectangle(new Rectangle(lb_left_x, UIDesign_StatusBar_Y(), rt_zplus_y + rt_zplus_h - lb_left_x, UIDesign_StatusBar_H()), alpha);

            Stereo3D.End();
        }

        /// <summary>
        /// Uses the same panel layout as the level-select screen, with the same numbers.
        /// </summary>
        public static void DrawDarkenedBar_TwoPlayerSelectScreen(float trans_alpha)
        {
            float alpha = BlackBackingAlpha * trans_alpha;

            int y_arrange = -30;
            int alternate_height = +13;

            int lb_left_x = 115;
            int lb_top_y = 133;
            int lb_width = 599;
            int lb_height = 152;

            int rt_zplus_y = 751;
            int rt_zplus_h = 412;

            int mag_new_img = 453;

            int lt_bot_top_y = 297;
            int lt_bot_word = 289;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            DrawBuild_DarkenedRectangle(new Rectangle(lb_left_x, lb_top_y + y_arrange, lb_width, lb_height), alpha);
            DrawBuild_DarkenedRectangle(new Rectangle(lb_left_x, lt_bot_top_y + y_arrange, lb_width, lt_bot_word + alternate_height), alpha);
            DrawBuild_DarkenedRectangle(new Rectangle(rt_zplus_y, lb_top_y + y_arrange, rt_zplus_h, mag_new_img + alternate_height), alpha);
            DrawBuild_DarkenedRectangle(new Rectangle(lb_left_x, UIDesign_StatusBar_Y(), rt_zplus_y + rt_zplus_h - lb_left_x, UIDesign_StatusBar_H()), alpha);

            Stereo3D.End();
        }

        /// <summary>
        /// Draws playerSelectTexture over the full screen, tinted with premultiplied white by
        /// trans_alpha.
        /// </summary>
        public static void DrawDarkenedBar_TwoPlayerSelectScreenCharacters(float trans_alpha)
        {
            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            spriteBatch.Draw(playerSelectTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, 1280, 720), ColourScheme.WhiteBlendPM(trans_alpha));

            Stereo3D.End();
        }

        /// <summary>
        /// Uses the same two bands as DrawDarkenedBar(float): rows 103 to 568 and the status bar.
        /// </summary>
        public static void DrawDarkenedBar_ControllerScreen(float trans_alpha)
        {
            float alpha = BlackBackingAlpha * trans_alpha;

            int middle_y = 103;
            int middle_h = 466;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            DrawBuild_DarkenedBar(middle_y, middle_h, alpha);
            DrawBuild_DarkenedBar(UIDesign_StatusBar_Y(), UIDesign_StatusBar_H(), alpha);

            Stereo3D.End();
        }

        /// <summary>
        /// A single band from row 72; since 72 + 590 = 662, its bottom edge meets the bottom of the
        /// status bar.
        /// </summary>
        public static void DrawDarkenedBar_CatalogueScreen(float trans_alpha)
        {
            float alpha = BlackBackingAlpha * trans_alpha;


            int m_y = 72;
            int m_h = 590;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            DrawBuild_DarkenedBar(m_y, m_h, alpha);

            Stereo3D.End();
        }

        public static void DrawDarkenedBar_WholeScreen(float trans_alpha)
        {
            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            DrawBuild_DarkenedBar(0, 720, BlackBackingAlpha * trans_alpha);

            Stereo3D.End();
        }

        /// <summary>
        /// Anchors the prompts 135 pixels left of the window's centre and 50 pixels above its
        /// bottom edge.
        /// </summary>
        public static void DrawPopUpWindowText_ConfirmOrCancel(float alpha, Rectangle windowRect)
        {
            int wi_xx = -135 + windowRect.Center.X;
            int wi_yb = -50 + windowRect.Y + windowRect.Height;
            int pr_hx = 20;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            int first_width = DrawBuildBottomBarText(wi_xx, wi_yb, "Confirm", UIWidgetsNames.Button_A, alpha);
            // The second prompt starts where the first ended: DrawBuildBottomBarText returns the
            // width it used, and a 20-pixel gap is added to it.
            DrawBuildBottomBarText(wi_xx + first_width + pr_hx, wi_yb, "Cancel", UIWidgetsNames.Button_B, alpha);

            Stereo3D.End();
        }

        /// <summary>
        /// The prompts sit at the standard bottom-bar position (128,616). This method opens a plain
        /// spriteBatch rather than a Stereo3D batch.
        /// </summary>
        public static void DrawBottomBarText_AcceptCancel(float alpha)
        {
            int wi_xx = 128;
            int wi_yb = 616;

            int pr_hx = 20;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            int first_width = DrawBuildBottomBarText(wi_xx, wi_yb, "Accept", UIWidgetsNames.Button_A, alpha);
            DrawBuildBottomBarText(wi_xx + first_width + pr_hx, wi_yb, "Back", UIWidgetsNames.Button_B, alpha);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws an A "Select" prompt followed by a B "Resume Game" prompt, chained by the first
        /// prompt's width plus 20.
        /// </summary>
        public static void DrawBottomBarText_SelectResumeGame(float alpha)
        {
            int wi_xx = 128;
            int wi_yb = 616;

            int pr_hx = 20;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            int first_width = DrawBuildBottomBarText(wi_xx, wi_yb, "Select", UIWidgetsNames.Button_A, alpha);
            DrawBuildBottomBarText(wi_xx + first_width + pr_hx, wi_yb, "Resume Game", UIWidgetsNames.Button_B, alpha);

            Stereo3D.End();
        }

        /// <summary>
        /// Draws a single A-button prompt labelled "Select" at the bottom-bar position.
        /// </summary>
        public static void DrawBottomBarText_Accept(float alpha)
        {
            int wi_xx = 128;
            int wi_yb = 616;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            DrawBuildBottomBarText(wi_xx, wi_yb, "Select", UIWidgetsNames.Button_A, alpha);

            Stereo3D.End();
        }

        /// <summary>
        /// Draws a single A-button prompt labelled "Continue" at the bottom-bar position.
        /// </summary>
        public static void DrawBottomBarText_ContinueNext(float alpha)
        {
            int wi_xx = 128;
            int wi_yb = 616;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            DrawBuildBottomBarText(wi_xx, wi_yb, "Continue", UIWidgetsNames.Button_A, alpha);

            Stereo3D.End();
        }

        /// <summary>
        /// Draws a single B-button prompt labelled "Back" at the bottom-bar position.
        /// </summary>
        public static void DrawBottomBarText_Back(float alpha)
        {
            int wi_xx = 128;
            int wi_yb = 616;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            DrawBuildBottomBarText(wi_xx, wi_yb, "Back", UIWidgetsNames.Button_B, alpha);

            Stereo3D.End();
        }

        /// <summary>
        /// Same layout as DrawBottomBarText_AcceptCancel but labelled Confirm and Cancel, and it
        /// also uses a plain spriteBatch.
        /// </summary>
        public static void DrawBottomBarText_ConfirmOrCancel(float alpha)
        {
            int wi_xx = 128;
            int wi_yb = 616;

            int pr_hx = 20;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            int first_width = DrawBuildBottomBarText(wi_xx, wi_yb, "Confirm", UIWidgetsNames.Button_A, alpha);
            DrawBuildBottomBarText(wi_xx + first_width + pr_hx, wi_yb, "Cancel", UIWidgetsNames.Button_B, alpha);

            spriteBatch.End();
        }

        /// <summary>
        /// The two prompts sit higher, at y = 464. "Back" starts at x 127, and "Buy" is placed at a
        /// fixed x of 293 (the value of pr_hx) rather than after Back's returned width.
        /// </summary>
        public static void DrawBuyAndBackText(float alpha)
        {
            int wi_xx = 127;
            int wi_yb = 464;

            int pr_hx = 293;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            DrawBuildBottomBarText(wi_xx, wi_yb, "Back", UIWidgetsNames.Button_B, alpha);
            DrawBuildBottomBarText(pr_hx, wi_yb, "Buy", UIWidgetsNames.Button_X, alpha);

            Stereo3D.End();
        }

        /// <summary>
        /// Draws an A "Begin Level" prompt followed by a B "Back" prompt, chained by the first
        /// prompt's width plus 20.
        /// </summary>
        public static void DrawBottomBarText_BackAndPressStart(float alpha)
        {
            int wi_xx = 128;
            int wi_yb = 616;

            int pr_hx = 20;

            Stereo3D.Begin_No3D(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            int first_width = DrawBuildBottomBarText(wi_xx, wi_yb, "Begin Level", UIWidgetsNames.Button_A, alpha);
            DrawBuildBottomBarText(wi_xx + first_width + pr_hx, wi_yb, "Back", UIWidgetsNames.Button_B, alpha);

            Stereo3D.End();
        }
    }
}
