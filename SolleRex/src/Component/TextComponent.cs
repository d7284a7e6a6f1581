/*
 * Draws a string in a given font at the inherited position, rotation, scale and depth. It can add
 * a drop shadow, and both text and shadow fade with TransitionAlpha.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SolleRex.Component
{
    public class TextComponent : DrawableGameComponent
    {
        SpriteFont font;
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public Color DropShadowColor { get; set; }
        public bool ShowDropShadow { get; set; }
        public SpriteEffects Effects { get; set; }

        /// <summary>
        /// Text size in pixels at the font's natural size, measured again on each read; Scale is
        /// not applied.
        /// </summary>
        public Vector2 Length { get { return font.MeasureString(Text); } }

        public TextComponent(Game game, SpriteFont font, string text)
            : base(game)
        {
            this.font = font;
            Text = text;
            TextColor = Color.White;
            DropShadowColor = Color.Black;
            Effects = SpriteEffects.None;
        }

        public override void Draw(GameTime gameTime)
        {
            // Nothing is drawn unless the component is both enabled and visible.
            if (Enabled && Visible)
            {
                // The shadow goes at Position and the text 2 pixels right and 2 pixels up from it.
                // Without a shadow the text itself sits at Position.
                if (ShowDropShadow)
                {
                    SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    // Only the RGB of each color is kept; its alpha is replaced by TransitionAlpha
                    // so text and shadow fade together.
                    SpriteBatch.DrawString(font, Text, Position, new Color(DropShadowColor.R, DropShadowColor.G, DropShadowColor.B, TransitionAlpha), Rotation, Origin, Scale, Effects, Depth);
                    SpriteBatch.End();

                    Vector2 position = Position;
                    position.X += 2;
                    position.Y -= 2;

                    SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    SpriteBatch.DrawString(font, Text, position, new Color(TextColor.R, TextColor.G, TextColor.B, TransitionAlpha), Rotation, Origin, Scale, Effects, Depth);
                    SpriteBatch.End();
                }
                else
                {
                    SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    SpriteBatch.DrawString(font, Text, Position, new Color(TextColor.R, TextColor.G, TextColor.B, TransitionAlpha), Rotation, Origin, Scale, Effects, Depth);
                    SpriteBatch.End();
                }
            }
        }
    }
}
