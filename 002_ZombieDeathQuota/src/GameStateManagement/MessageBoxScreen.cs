using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
	/// <summary>
	/// A popup message box screen, used to display "are you sure?"
	/// confirmation messages.
	/// </summary>
	class MessageBoxScreen : GameScreen
	{
		#region Fields

		string message;
		Texture2D gradientTexture;

		#endregion
		
		#region Events

		public event EventHandler<PlayerIndexEventArgs> Accepted;
		public event EventHandler<PlayerIndexEventArgs> Cancelled;

		#endregion

		#region Initialization


		/// <summary>
		/// Constructor lets the caller specify whether to include the standard
		/// "A=ok, B=cancel" usage text prompt.
		/// </summary>
		public MessageBoxScreen(string message)
            : this(message, 0)
		{

		}
        public MessageBoxScreen(string message, int includeUsageText)
		{
			this.message = message + "\n\n";

			IsPopup = true;

			TransitionOnTime = TimeSpan.FromSeconds(0.2);
			TransitionOffTime = TimeSpan.FromSeconds(0.2);
		}


		/// <summary>
		/// Loads graphics content for this screen. This uses the shared ContentManager
		/// provided by the Game class, so the content will remain loaded forever.
		/// Whenever a subsequent MessageBoxScreen tries to load this same content,
		/// it will just get back another reference to the already loaded data.
		/// </summary>
		public override void LoadContent()
		{
			ContentManager content = ScreenManager.Game.Content;
			gradientTexture = content.Load<Texture2D>("gradient");
		}


		#endregion
		
		#region Handle Input

		/// <summary>
		/// Responds to user input, accepting or cancelling the message box.
		/// </summary>
		public override void HandleInput(InputState input)
		{
            if (!IsUIControlAllowedPopUp())
                return;

			PlayerIndex playerIndex;
			if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
			{
				// Raise the accepted event, then exit the message box.
				if (Accepted != null)
					Accepted(this, new PlayerIndexEventArgs(playerIndex));

				ExitScreen();
			}
			else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
			{
				// Raise the cancelled event, then exit the message box.
				if (Cancelled != null)
					Cancelled(this, new PlayerIndexEventArgs(playerIndex));

				ExitScreen();
			}
		}


		#endregion

		#region Draw

		/// <summary>
		/// Draws the message box.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
            if (!ZombieDeathQuota.Stereo3D.IsIn3DMode())
            {
                DrawMessageBox();
                return;
            }

            ZombieDeathQuota.Renderer.S3D_SetViewAndViewport(true);
            DrawMessageBox();

            ZombieDeathQuota.Renderer.S3D_SetViewAndViewport(false);
            DrawMessageBox();
		}

        private void DrawMessageBox()
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 0.85f);

            // Center the message text in the viewport.
            Vector2 viewportSize = new Vector2(1280, 720);
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            Rectangle popupRect = new Rectangle((int)textPosition.X - 32,
                                                (int)textPosition.Y - 16,
                                                (int)textSize.X + 32*2,
                                                (int)textSize.Y + 16*2);
            ZombieDeathQuota.UIRenderer.DrawWindow_MainBody(popupRect.X, popupRect.Y, popupRect.Width, popupRect.Height, TransitionAlpha);
            ZombieDeathQuota.UIRenderer.DrawPopUpWindowText_ConfirmOrCancel(TransitionAlpha, popupRect);

            Color color = Color.White * TransitionAlpha;

            ZombieDeathQuota.Stereo3D.Begin_No3D();

            spriteBatch.DrawString(font, message, textPosition, color);

            // text is inside the popup window

            ZombieDeathQuota.Stereo3D.End();
        }

		#endregion
	}
}
