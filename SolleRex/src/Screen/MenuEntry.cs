#region File Description
//-----------------------------------------------------------------------------
// MenuEntry.cs
//
// The class connected with one menu entry
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace SolleRex.Screen
{
    /// <summary>
    /// Item in menu screen
    /// </summary>
    public class MenuEntry
    {
        /// <summary>
        /// Performs when item is selected
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> MenuEntrySelected;

        /// <summary>
        /// The text of entry
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        string text;


        /// <summary>
        /// The color of entry in normal state
        /// </summary>
        public Color RegularColor
        {
            get { return regularColor; }
            set { regularColor = value; }
        }
        Color regularColor;


        /// <summary>
        /// The color of entry in selected state
        /// </summary>
        public Color SelectedColor
        {
            get { return selectedColor; }
            set { selectedColor = value; }
        }
        Color selectedColor;


        /// <summary>
        /// Текущий масштаб записи (1 - обычный размер)
        /// </summary>
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }
        /// <summary>
        /// Passed straight to DrawString, so scaling happens around the alignment origin.
        /// </summary>
        float scale;


        /// <summary>
        /// the position animation ot item
        /// </summary>
        public float SelectionFade
        {
            get { return selectionFade; }
            protected set { selectionFade = value; }
        }
        /// <summary>
        /// Stays within 0 to 1. Update is the only place in this class that changes it.
        /// </summary>
        float selectionFade;

        public MenuEntry(string text)
        {
            Text = text;
            RegularColor = Color.White;
            SelectedColor = Color.Yellow;
            Scale = 1.0f;
        }

        /// <summary>
        /// MenuEntrySelected eventhandler
        /// </summary>
        protected internal virtual void OnMenuEntrySelected(PlayerIndex playerIndex)
        {
            if (MenuEntrySelected != null)
            {
                MenuEntrySelected(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        /// <summary>
        /// Updates position of entry
        /// </summary>
        public virtual void Update(GameTime gameTime, MenuScreen screen, bool isSelected)
        {
            // Four units per second, so a full fade takes 0.25 s. At 60 fps each frame adds about
            // 0.067, about 15 frames in all.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
            if (isSelected)
            {
                SelectionFade = Math.Min(SelectionFade + fadeSpeed, 1);
            }
            else
            {
                SelectionFade = Math.Max(SelectionFade - fadeSpeed, 0);
            }
        }

        /// <summary>
        /// Draws entry
        /// </summary>
        public virtual void Draw(GameTime gameTime, MenuScreen screen, Vector2 position, MenuEntryAlignment alignment, bool isSelected)
        {
            // The colour switches at once on isSelected; SelectionFade does not blend it.
            Color color = isSelected ? SelectedColor : RegularColor;
            // The alpha of both colours is replaced by the screen's transition alpha, so the
            // screen fades its entries.
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);

            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            Vector2 stringSize = font.MeasureString(Text);

            // The vertical origin is half the line spacing, so position marks the line's vertical
            // middle. LineSpacing is an int, so 25 gives 12. Any alignment other than Center or
            // Right anchors the left edge.
            Vector2 origin = alignment == MenuEntryAlignment.Center ? new Vector2(stringSize.X / 2, font.LineSpacing / 2) :
                            alignment == MenuEntryAlignment.Right ? new Vector2(stringSize.X, font.LineSpacing / 2) :
                            new Vector2(0, font.LineSpacing / 2);

            spriteBatch.DrawString(font, Text, position, color, 0,
                        origin, Scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Returns height of entry
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // Ignores Scale: a scaled entry still reserves one unscaled line.
            return screen.ScreenManager.Font.LineSpacing;
        }
    }
}
