#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZombieDeathQuota;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// A menu entry with a value on its right ("Sensitivity  &lt; Medium &gt;") that
    /// the player changes with left and right (DPad or left stick).
    /// </summary>
    class MenuEntrySlider : MenuEntry
    {
        #region Fields

        /// <summary>
        /// The value shown right of the text, between the slider arrows.
        /// </summary>
        public string rightSideText;

        /// <summary>
        /// Room left for an arrow either side of the value.
        /// </summary>
        const int ArrowGap = 16;

        bool isInvisible;

        #endregion

        #region Events

        /// <summary>
        /// Event raised when the player pushes left on the selected slider.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> PushedLeft;

        /// <summary>
        /// Event raised when the player pushes right on the selected slider.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> PushedRight;


        protected internal virtual void OnPushedLeft(PlayerIndex playerIndex)
        {
            if (PushedLeft != null)
            {
                PushedLeft(this, new PlayerIndexEventArgs(playerIndex));
            }
        }


        protected internal virtual void OnPushedRight(PlayerIndex playerIndex)
        {
            if (PushedRight != null)
            {
                PushedRight(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        #endregion

        #region Initialization

        public MenuEntrySlider(string text)
            : base(text)
        {
            rightSideText = string.Empty;
            isInvisible = false;
        }


        /// <summary>
        /// HACK: the entry is still in the menu (it can be selected and slid) but is
        /// not drawn; the screen draws what it stands for itself (the character select).
        /// </summary>
        public void Hack_MakeInvisible()
        {
            isInvisible = true;
        }

        #endregion

        #region Draw

        public override void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            if (isInvisible)
            {
                return;
            }

            base.Draw(screen, position, isSelected, gameTime);
        }


        /// <summary>
        /// Draws the value right of the text, with the slider arrows either side of it.
        /// </summary>
        protected override void DrawExtras(SpriteBatch spriteBatch, SpriteFont font, Vector2 position, Color colour)
        {
            if (string.IsNullOrEmpty(rightSideText))
            {
                return;
            }

            float value_x = position.X + font.MeasureString(text).X + ArrowGap;
            float value_width = font.MeasureString(rightSideText).X;

            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            spriteBatch.DrawString(font, rightSideText, new Vector2(value_x, position.Y), colour,
                0, origin, 1f, SpriteEffects.None, 0);

            UIRenderer.DrawMenuSliderWidgets(value_width, value_x, position.Y, colour);
        }


        public override int GetWidth(MenuScreen screen)
        {
            int width = base.GetWidth(screen);

            if (!string.IsNullOrEmpty(rightSideText))
            {
                width += ArrowGap * 2 + (int)UIRenderer.gameFont.MeasureString(rightSideText).X;
            }

            return width;
        }

        #endregion
    }
}
