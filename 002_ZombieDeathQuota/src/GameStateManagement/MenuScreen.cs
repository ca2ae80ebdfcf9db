#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZombieDeathQuota;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, push left and right on a slider
    /// entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        const int ScreenCentreX = 640;

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        string menuTitle;

        /// <summary>
        /// Where the menu sits: X is the offset of the entries' centre from the
        /// middle of the screen, Y the centre line of the first entry.
        /// </summary>
        public int MenuItemStartPositionX = 0;
        public int MenuItemStartPositionY = 150;

        /// <summary>
        /// When false the entries only fade in, rather than slide in from the left
        /// (screens that draw things beside the entries which do not slide).
        /// </summary>
        public bool slideInTransitionOn = true;

        /// <summary>
        /// When false up and down do not move the selection.
        /// </summary>
        public bool allowMenuMovementUpAndDown = true;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        public void SetMenuScreenTitle(string title)
        {
            menuTitle = title;
        }


        /// <summary>
        /// Empties the menu, and puts the selection back on the first entry.
        /// </summary>
        public void ClearMenuEntriesAndReset()
        {
            menuEntries.Clear();
            selectedEntry = 0;
        }


        /// <summary>
        /// The index of the selected entry.
        /// </summary>
        public int GetMenuItemIndex()
        {
            return selectedEntry;
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, changing the selected entry, sliding the selected
        /// slider, and accepting or cancelling the menu. Only the controlling player's
        /// pad counts, or any pad when there is none.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (selectedEntry >= menuEntries.Count)
            {
                selectedEntry = 0;
            }

            // Move to the previous or next menu entry?
            if (allowMenuMovementUpAndDown && (menuEntries.Count > 1))
            {
                if (input.IsMenuUp(ControllingPlayer))
                {
                    selectedEntry--;

                    if (selectedEntry < 0)
                    {
                        selectedEntry = menuEntries.Count - 1;
                    }

                    OnMenuMovedUpOrDown();
                }
                else if (input.IsMenuDown(ControllingPlayer))
                {
                    selectedEntry++;

                    if (selectedEntry >= menuEntries.Count)
                    {
                        selectedEntry = 0;
                    }

                    OnMenuMovedUpOrDown();
                }
            }

            // Slide the selected slider?
            if (selectedEntry < menuEntries.Count)
            {
                MenuEntrySlider slider = menuEntries[selectedEntry] as MenuEntrySlider;

                if (slider != null)
                {
                    if (input.IsMenuLeft(ControllingPlayer, out playerIndex))
                    {
                        slider.OnPushedLeft(playerIndex);
                    }
                    else if (input.IsMenuRight(ControllingPlayer, out playerIndex))
                    {
                        slider.OnPushedRight(playerIndex);
                    }
                }
            }

            // Accept or cancel the menu?
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (selectedEntry < menuEntries.Count)
                {
                    OnSelectEntry(selectedEntry, playerIndex);
                }
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }


        /// <summary>
        /// Called when the selection has moved up or down (the screens play their move sound).
        /// </summary>
        public virtual void OnMenuMovedUpOrDown()
        {
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the menu (once per eye in 3D mode).
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (!Stereo3D.IsIn3DMode())
            {
                DrawMenu(gameTime);
                return;
            }

            Renderer.S3D_SetViewAndViewport(true);
            DrawMenu(gameTime);

            Renderer.S3D_SetViewAndViewport(false);
            DrawMenu(gameTime);
        }


        /// <summary>
        /// Draws the title and the entries, sliding them in from the left as the
        /// screen comes on and out to the right as it goes.
        /// </summary>
        void DrawMenu(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = UIRenderer.gameFont;

            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            float slideOffset = 0;

            if (ScreenState == ScreenState.TransitionOn)
            {
                if (slideInTransitionOn)
                {
                    slideOffset = -transitionOffset * 256;
                }
            }
            else
            {
                slideOffset = transitionOffset * 512;
            }

            float column_centre_x = ScreenCentreX + MenuItemStartPositionX;

            Stereo3D.Begin_No3D();

            Vector2 position = new Vector2(0, MenuItemStartPositionY);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                position.X = column_centre_x - (menuEntry.GetWidth(this) / 2) + slideOffset;

                bool isSelected = (i == selectedEntry);

                menuEntry.Draw(this, position, isSelected, gameTime);

                position.Y += menuEntry.GetHeight(this);
            }

            // Draw the menu title centred above the entries.
            if (!string.IsNullOrWhiteSpace(menuTitle))
            {
                Vector2 titlePosition = new Vector2(column_centre_x, MenuItemStartPositionY - (font.LineSpacing * 1.5f));
                Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
                Color titleColor = ColourScheme.GetColour_Color_PM(ColorSchemeNames.ZDQX_SpookyLightGreen, TransitionAlpha);

                titlePosition.Y -= transitionOffset * 100;

                spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                       titleOrigin, 1f, SpriteEffects.None, 0);
            }

            Stereo3D.End();
        }

        #endregion
    }
}
