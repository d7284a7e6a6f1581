/*
 * Base for menu screens. It keeps a list of entries and a selected index, moves the selection on
 * menu up and down with wrap-around at both ends, and raises events when the selection moves, an
 * entry is chosen or the menu is cancelled. Update and Draw treat an entry as selected only at
 * SelectedIndex and only while the screen is active. Draw applies the slide, pulse and scale flags
 * in Effects, then stacks the entries downward from Position. Selecting indexes MenuEntries by
 * SelectedIndex, so the list needs at least one entry when input arrives.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SolleRex.Component;
using SolleRex.Input;

namespace SolleRex.Screen
{
    public abstract class MenuScreen : GameScreen, IPositionable
    {
        public event EventHandler<PlayerIndexEventArgs> SelectedIndexChanged;
        public event EventHandler<PlayerIndexEventArgs> MenuEntrySelected;
        public event EventHandler<PlayerIndexEventArgs> Canceled;

        protected MenuEntryAlignment Alignment
        {
            get;
            set;
        }

        protected int SelectedIndex
        {
            get;
            set;
        }

        protected List<MenuEntry> MenuEntries
        {
            get;
            private set;
        }

        public Vector2 Position
        {
            get;
            set;
        }

        protected MenuEffects Effects
        {
            get;
            set;
        }

        public MenuScreen(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            SelectedIndex = 0;
            MenuEntries = new List<MenuEntry>();

			TransitionOnTime = TimeSpan.FromSeconds(0.5); 
			TransitionOffTime = TimeSpan.FromSeconds(0.5); 
        }

        /// <summary>
        /// Up and down are checked separately, so both in one frame move back and then forward and
        /// raise SelectedIndexChanged twice. Select takes precedence over cancel in the same frame.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuUp(ControllingPlayer, out playerIndex))
            {
                // Wraps from the first entry to the last: with 3 entries, index 0 becomes 2.
                this.SelectedIndex--;
                if (this.SelectedIndex < 0)
                {
                    this.SelectedIndex = this.MenuEntries.Count - 1;
                }
                OnSelectedIndexChanged(playerIndex);
            }
            if (input.IsMenuDown(ControllingPlayer, out playerIndex))
            {
                // Wraps from the last entry to the first: with 3 entries, index 2 becomes 0.
                this.SelectedIndex++;
                if (this.SelectedIndex >= this.MenuEntries.Count)
                {
                    this.SelectedIndex = 0;
                }
                OnSelectedIndexChanged(playerIndex);
            }
            
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnMenuEntrySelected(SelectedIndex, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        protected virtual void OnSelectedIndexChanged(PlayerIndex playerIndex)
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        /// <summary>
        /// The menu-level event fires first, then the handler of the entry at SelectedIndex runs.
        /// </summary>
        protected virtual void OnMenuEntrySelected(int entryIndex, PlayerIndex playerIndex)
        {
            if (MenuEntrySelected != null)
            {
                MenuEntrySelected(this, new PlayerIndexEventArgs(playerIndex));
            }

            MenuEntries[SelectedIndex].OnMenuEntrySelected(playerIndex);
        }

        /// <summary>
        /// Subscribing to Canceled replaces the default exit: the screen closes on cancel only when
        /// no handler is attached.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            if (Canceled != null)
            {
                Canceled(this, new PlayerIndexEventArgs(playerIndex));
            }
            else
            {
                ExitScreen();
            }
        }

        /// <summary>
        /// This overload matches EventHandler&lt;PlayerIndexEventArgs&gt;, so it can be subscribed
        /// to such events to cancel this menu.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base screen update runs before the entries are updated with their selected
            // state.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                bool isSelected = IsActive && (i == SelectedIndex);

                MenuEntries[i].Update(gameTime, this, isSelected);
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            SpriteFont font = this.ScreenManager.Font;

            Vector2 position = Position;

            // The None bit turns off every effect whatever else is set; FadeIn is zero, so it
            // never affects this test.
            bool hasEffects = true;
            if ((Effects & MenuEffects.None) == MenuEffects.None)
            {
                hasEffects = false;
            }

            if (hasEffects)
            {
                if ((Effects & MenuEffects.HorizontalSlide) == MenuEffects.HorizontalSlide)
                {
                    // Squaring eases the slide. At TransitionPosition 0.5, coming on shifts the
                    // entries 0.25 * 256 = 64 pixels left, while leaving pushes them right by up
                    // to 512 pixels.
                    float transition = (float)Math.Pow(TransitionPosition, 2);

                    if (ScreenState == GameScreenState.TransitionOn)
                    {
                        position.X -= transition * 256;
                    }
                    else
                    {
                        position.X += transition * 512;
                    }
                }

                // The same eased slide on Y: up while coming on, down while leaving.
                if ((Effects & MenuEffects.VerticalSlide) == MenuEffects.VerticalSlide)
                {
                    float transition = (float)Math.Pow(TransitionPosition, 2);

                    if (ScreenState == GameScreenState.TransitionOn)
                    {
                        position.Y -= transition * 256;
                    }
                    else
                    {
                        position.Y += transition * 512;
                    }
                }

                if ((Effects & MenuEffects.Pulsate) == MenuEffects.Pulsate)
                {
                    double time = gameTime.TotalGameTime.TotalSeconds;

                    // Sin runs from -1 to 1, so pulsate runs from 0 to 2. Scale = 1 + pulsate *
                    // 0.05 * SelectionFade, which peaks at 1.1 when SelectionFade is 1.
                    float pulsate = (float)Math.Sin(time * 6) + 1;

                    foreach (MenuEntry entry in MenuEntries)
                    {
                        entry.Scale = 1 + pulsate * 0.05f * entry.SelectionFade;
                    }
                }

                // ScaleIn runs after Pulsate, so when both flags are set its scale overwrites the
                // pulse.
                if ((Effects & MenuEffects.ScaleIn) == MenuEffects.ScaleIn)
                {
                    // Entries grow from nothing to full size as the screen comes on.
                    foreach (MenuEntry entry in MenuEntries)
                    {
                        // At TransitionPosition 0.25 each entry is drawn at 0.75 scale.
                        entry.Scale = 1 - TransitionPosition;
                    }
                }
            }

            // Draw each menu entry in turn.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                // Uses the same selected rule as Update, so only an active screen highlights an
                // entry.
                bool isSelected = IsActive && (i == SelectedIndex);

                menuEntry.Draw(gameTime, this, position, Alignment, isSelected);

                // Each entry moves the next one down by its own height, stacking entries in list
                // order.
                position.Y += menuEntry.GetHeight(this);
            }

            spriteBatch.End();
        }
    }
}
