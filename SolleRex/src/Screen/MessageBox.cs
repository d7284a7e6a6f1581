/*
 * A popup screen that shows a message on a darkened backdrop with confirm and cancel prompts,
 * drawn either as controller icons with labels or as text prefixes. Input raises Accepted or
 * Canceled with the pressing player, then starts the exit transition. Layout centers the message
 * in a region 90% of the viewport's height, puts a padded background around it with room for one
 * prompt row, and places the prompts leftward from the background's right edge. Derived classes
 * choose ShowButtons and Background.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SolleRex.Input;

namespace SolleRex.Screen
{
    public abstract class MessageBox : GameScreen
    {
        /// <summary>
        /// Pixel gaps between the message text and the background's edges.
        /// </summary>
        const int DefaultHorizontalPadding = 32;
        const int DefaultVerticalPadding = 16;
        /// <summary>
        /// Prefixes that stand in for the icons when ShowButtons is false.
        /// </summary>
        const string ConfirmTextPrefix = " A - ";
        const string CancelTextPrefix = " B - ";
        const string DefaultConfirmText = "OK";
        const string DefaultCancelText = "Cancel";

        Texture2D confirmTexture;
        Texture2D cancelTexture;
        public SpriteFont Font { get; set; }
        public string ConfirmText { get; set; }
        public string CancelText { get; set; }
        protected int HorizontalPadding { get; set; }
        protected int VerticalPadding { get; set; }
        protected Texture2D Background { get; set; }
        protected bool ShowButtons { get; set; }
        public string Message { get; set; }

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Canceled;

        
        public MessageBox(Game game, string message) : base(game)
        {
            Message = message;
            // As a popup, this screen does not make the manager mark the screens beneath it as
            // covered.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
            HorizontalPadding = DefaultHorizontalPadding;
            VerticalPadding = DefaultVerticalPadding;
            ConfirmText = DefaultConfirmText;
            CancelText = DefaultCancelText;
        }

        /// <summary>
        /// Draw reads these textures' sizes whenever ShowButtons is true.
        /// </summary>
        protected internal override void LoadContent()
        {
            cancelTexture = Content.Load<Texture2D>("Graphics\\XboxControllerButtonB");
            confirmTexture = Content.Load<Texture2D>("Graphics\\XboxControllerButtonA");

            base.LoadContent();
        }


        /// <summary>
        /// Confirm is tested first, so if both are pressed in one frame only Accepted fires. Either
        /// event is raised before ExitScreen starts the transition off.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // We can confirm by pressing either A or Start.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            // We can cancel by pressing either B or Back.
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Canceled != null)
                    Canceled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }


        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // When no font was assigned, the manager's font is adopted and kept for later frames.
            if (Font == null)
                Font = ScreenManager.Font;

            // Darken down any other screens that were drawn the frame behind this one.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height * 0.9f);
            // Example: an 800x600 viewport gives an 800x540 region, so a 200x40 message is placed
            // at (300,250).
            Vector2 textSize = Font.MeasureString(Message);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            Vector2 confirmButtonSize, cancelButtonSize;
            float buttonHeight;

            // With icons, each prompt's width is its label plus its icon width. The row height is
            // the taller of the confirm label and the A icon; the B icon's height is not
            // considered.
            if (ShowButtons)
            {
                confirmButtonSize = Font.MeasureString(ConfirmText);
                confirmButtonSize.X = confirmButtonSize.X + confirmTexture.Width;

                cancelButtonSize = Font.MeasureString(CancelText);
                cancelButtonSize.X = cancelButtonSize.X + cancelTexture.Width;

                buttonHeight = confirmButtonSize.Y;
                if (confirmTexture.Height > confirmButtonSize.Y)
                {
                    buttonHeight = confirmTexture.Height;
                }
            }
            else
            {
                // Without icons, the widths cover prefix plus label and the row is one text line
                // tall.
                confirmButtonSize = Font.MeasureString(ConfirmTextPrefix + ConfirmText);
                cancelButtonSize = Font.MeasureString(CancelTextPrefix + CancelText);

                buttonHeight = confirmButtonSize.Y;
            }

            // The background includes a border slightly larger than the text itself.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - HorizontalPadding,
                                                          (int)textPosition.Y - VerticalPadding,
                                                          (int)textSize.X + HorizontalPadding * 2,
                                                          (int)textSize.Y + (int)buttonHeight + VerticalPadding * 2);

            // Fade the text to alpha.
            Color color = new Color(Color.White, TransitionAlpha);

            // Draw the message box text.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // The background is optional. It spans the text plus HorizontalPadding on each side,
            // and the text height plus the row plus VerticalPadding top and bottom. Example:
            // 200x40 text at (300,250) with a 30-pixel row gives a rectangle at (268,234) sized
            // 264x102.
            if (Background != null)
                spriteBatch.Draw(Background, backgroundRectangle, color);

            spriteBatch.DrawString(Font, Message, textPosition, color);

            float confirmButtonPositionX, confirmButtonPositionY,
                cancelButtonPositionX, cancelButtonPositionY,
                confirmTextButtonPositionX, confirmTextButtonPositionY,
                cancelTextButtonPositionX, cancelTextButtonPositionY;

            // Prompts are laid out right to left from the background's right edge, cancel first
            // and confirm to its left.
            if (ShowButtons)
            {
                // Buttons
                confirmButtonPositionX = backgroundRectangle.X + backgroundRectangle.Width;
                confirmButtonPositionY = backgroundRectangle.Y + backgroundRectangle.Height - VerticalPadding;

                // Since cancelButtonSize.X already includes the icon, the icon starts two icon
                // widths plus the label width left of the edge. Example: edge 532, a 40-pixel icon
                // and a 60-pixel label give 392.
                cancelButtonPositionX = confirmButtonPositionX - cancelTexture.Width - cancelButtonSize.X;
                // Icons sit below the message top by half the row height plus the A icon height.
                // The labels use 95% of that height, so they sit slightly higher.
                cancelButtonPositionY = textPosition.Y + buttonHeight / 2 + confirmTexture.Height;
                // Icons are drawn in opaque white, so unlike the text they do not fade with
                // TransitionAlpha.
                spriteBatch.Draw(cancelTexture,
                    new Vector2(cancelButtonPositionX, cancelButtonPositionY), Color.White);

                // Cancel button text
                cancelTextButtonPositionX = cancelButtonPositionX + cancelTexture.Width;
                cancelTextButtonPositionY = textPosition.Y + buttonHeight / 2 + confirmTexture.Height * 0.95f;
                spriteBatch.DrawString(Font, CancelText, new Vector2(cancelTextButtonPositionX, cancelTextButtonPositionY), color);

                // Confirmation button
                confirmButtonPositionX = cancelButtonPositionX - confirmTexture.Width - confirmButtonSize.X;
                confirmButtonPositionY = textPosition.Y + buttonHeight / 2 + confirmTexture.Height;
                spriteBatch.Draw(confirmTexture, new Vector2(confirmButtonPositionX, confirmButtonPositionY), Color.White);

                // Confirm button text
                confirmTextButtonPositionX = confirmButtonPositionX + confirmTexture.Width;
                confirmTextButtonPositionY = textPosition.Y + buttonHeight / 2 + confirmTexture.Height * 0.95f;
                spriteBatch.DrawString(Font, ConfirmText, new Vector2(confirmTextButtonPositionX, confirmTextButtonPositionY), color);
            }
            else
            {
                // Buttons
                confirmButtonPositionX = backgroundRectangle.X + backgroundRectangle.Width;
                confirmButtonPositionY = backgroundRectangle.Y + backgroundRectangle.Height - VerticalPadding;

                // Cancel text starts twice the confirm text width left of the edge, and confirm
                // text sits further left by half of each prompt's width. Example: edge 532 with
                // widths 80 and 90 gives x 372 and 287, both on the line just below the message.
                cancelTextButtonPositionX = confirmButtonPositionX - confirmButtonSize.X * 2;
                cancelTextButtonPositionY = textPosition.Y + textSize.Y;
                confirmTextButtonPositionX = cancelTextButtonPositionX - cancelButtonSize.X / 2 - confirmButtonSize.X / 2;
                confirmTextButtonPositionY = textPosition.Y + textSize.Y;
                spriteBatch.DrawString(Font, ConfirmTextPrefix + ConfirmText, new Vector2(confirmTextButtonPositionX, confirmTextButtonPositionY), color);
                spriteBatch.DrawString(Font, CancelTextPrefix + CancelText, new Vector2(cancelTextButtonPositionX, cancelTextButtonPositionY), color);
            }

            spriteBatch.End();
        }
    }
}
