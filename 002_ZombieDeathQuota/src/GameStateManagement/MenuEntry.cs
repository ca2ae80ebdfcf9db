#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanmeLin;
using ZombieDeathQuota;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        public string text;

        /// <summary>
        /// When false the entry is never drawn highlighted (the lobby turns it off
        /// for the players who can not change it).
        /// </summary>
        public bool allowHighlighting;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;


        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
            {
                Selected(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;
            this.allowHighlighting = true;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the menu entry, its left edge at position.X and centred on position.Y.
        /// The selected entry is drawn in the menus' red, with a slight shake.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            SpriteBatch spriteBatch = screen.ScreenManager.SpriteBatch;
            SpriteFont font = UIRenderer.gameFont;

            float alpha = screen.TransitionAlpha;

            bool is_highlighted = isSelected && allowHighlighting;

            Color colour = is_highlighted ? ColourScheme.GetColour_Color(ColorSchemeNames.ZDQ_TextRed) : Color.White;
            colour *= alpha;

            if (is_highlighted)
            {
                position += new Vector2(GenerateRandom.Float(-0.5f, 0.5f), GenerateRandom.Float(-0.5f, 0.5f)) * (1.5f * alpha);
            }

            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            spriteBatch.DrawString(font, text, position, colour, 0, origin, 1f, SpriteEffects.None, 0);

            DrawExtras(spriteBatch, font, position, colour);
        }


        /// <summary>
        /// Anything a kind of entry draws beside its text (the slider's arrows).
        /// </summary>
        protected virtual void DrawExtras(SpriteBatch spriteBatch, SpriteFont font, Vector2 position, Color colour)
        {
        }


        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            return UIRenderer.gameFont.LineSpacing;
        }


        /// <summary>
        /// Queries how wide the entry is, used for centering on the screen.
        /// </summary>
        public virtual int GetWidth(MenuScreen screen)
        {
            return (int)UIRenderer.gameFont.MeasureString(text).X;
        }

        #endregion
    }
}
