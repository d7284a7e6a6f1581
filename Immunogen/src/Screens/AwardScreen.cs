/*
 * Shows the award list for the controlling player. Loading content asks the shared award component
 * to load that player's unlocked awards from the storage device. Each frame draws a full-screen
 * background faded by the transition alpha, centers the title at the top of the title-safe area,
 * and lays the awards out in a two-column grid, with locked awards drawn translucent. Pressing
 * Escape, B, pad B or Back plays a cue and removes the screen.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using SolleRex.Audio;
using SolleRex.Component;
using SolleRex.Screen;
using SolleRex.Input;

using Immunogen.Components;
using Immunogen.Resources;

#endregion

namespace Immunogen.Screens
{
    /// <summary>
    /// The award screen.
    /// </summary>
    public class AwardScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Taken from the game services in Initialize; used only to play the menu select cue when
        /// leaving.
        /// </summary>
        AudioManager audioManager;

        /// <summary>
        /// The immunogen award component.
        /// </summary>
        ImmunogenAwardComponent awardComponent;

        /// <summary>
        /// The storage device manager.
        /// </summary>
        StorageDeviceManager storageDeviceManager;

        // Content
        Texture2D backgroundTexture;
        /// <summary>
        /// The title font is also used to measure the title for centering in Draw.
        /// </summary>
        SpriteFont titleFont;
        /// <summary>
        /// Draws award names, and the first award's name measured in this font sets the size of
        /// every grid cell.
        /// </summary>
        SpriteFont gameFont;
        /// <summary>
        /// Draws award descriptions and the back button text.
        /// </summary>
        SpriteFont smallGameFont;

        // Components
        TextComponent titleText;
        /// <summary>
        /// Placed once at a fixed pixel position; unlike the title, it is not repositioned per
        /// frame.
        /// </summary>
        TextComponent backButtonText;        
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AwardScreen"/> class.
        /// </summary>
        /// <param name="game">The game.</param>
        public AwardScreen(Game game)
            : base(game)
        {
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            // Each service must be registered under its exact type, because GetService returns
            // null for an unknown type and the cast then yields a null field.
            this.audioManager = (AudioManager)Game.Services.GetService(typeof(AudioManager));
            this.awardComponent = (ImmunogenAwardComponent)Game.Services.GetService(typeof(ImmunogenAwardComponent));
            this.storageDeviceManager = (StorageDeviceManager)Game.Services.GetService(typeof(StorageDeviceManager));

            // These times drive TransitionAlpha, which Draw uses to fade the background.
            this.TransitionOnTime = TimeSpan.FromSeconds(.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(.5);

            base.Initialize();
        }

        /// <summary>
        /// Loads the content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content
            backgroundTexture = Content.Load<Texture2D>(@"Screens\Background2");
            titleFont = Content.Load<SpriteFont>(@"Fonts\Title");
            gameFont = Content.Load<SpriteFont>(@"Fonts\Game");
            smallGameFont = Content.Load<SpriteFont>(@"Fonts\GameSmall");

            // Initialize unlocked awards
            this.LoadUnlockedAwards();

            // create ui components
            titleText = new TextComponent(Game, titleFont, Strings.AwardScreenTitle);
            // No position is set here because Draw recomputes the title position every frame from
            // the current viewport.
            titleText.ShowDropShadow = true;
            titleText.TextColor = Color.Red;
            titleText.DropShadowColor = Color.White;
            Components.Add(titleText);

            backButtonText = new TextComponent(Game, smallGameFont, Strings.BackButtonText);
            backButtonText.TextColor = Color.White;
            // The coordinates are absolute and do not adapt to the viewport size.
            backButtonText.Position = new Vector2(1160f, 650f);
            Components.Add(backButtonText);

            base.LoadContent();
        }

        /// <summary>
        /// Loads the unlocked awards.
        /// </summary>
        private void LoadUnlockedAwards()
        {
            // ControllingPlayer must have a value, or reading Value throws. When no gamer is
            // signed in at that index, nothing is loaded, and IsAwardUnlocked decides from
            // whatever state the component already holds.
            SignedInGamer gamer = Gamer.SignedInGamers[this.ControllingPlayer.Value];
            if (gamer != null)
                this.awardComponent.LoadUnlockedAwards(this.storageDeviceManager.Device, gamer.Gamertag);
        }
        #endregion

        #region Draw

        /// <summary>
        /// This is called when the game screen is draws itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Rectangle fullScreen = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width,
                ScreenManager.GraphicsDevice.Viewport.Height);

            // Draw background
            spriteBatch.Begin(SpriteBlendMode.None);
            // TransitionAlpha is used as an equal grey level on all channels, so the opaque
            // background fades in from black rather than becoming transparent.
            spriteBatch.Draw(backgroundTexture, fullScreen, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
            spriteBatch.End();

            // Draw title
            Vector2 viewportSize = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);
            Vector2 titleSize = titleFont.MeasureString(Strings.AwardScreenTitle);
            Vector2 titlePos = (viewportSize - titleSize) / 2;
            // The title is centered horizontally only; its vertical position is replaced by the
            // top of the title-safe area.
            titlePos.Y = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Top;
            titleText.Position = titlePos;

            // Draw awards
            string firstAwardName = string.Empty;
            // Only the first award's name is read, to measure a cell size. An empty list leaves
            // the empty string, which gives a zero size.
            foreach (Award award in this.awardComponent.Awards)
            {
                firstAwardName = award.Name;
                break;
            }

            Vector2 awardNameSize = gameFont.MeasureString(firstAwardName);

            // Starts from the centered first name, moved 290 left and 200 up. For example, a
            // 1280x720 viewport and a 200x30 name give (540, 345), which becomes (250, 145).
            Vector2 titlePositionName = (viewportSize - awardNameSize) / 2;
            titlePositionName.X -= 290;
            titlePositionName.Y -= 200;
            Vector2 descriptionPos = titlePositionName;
            Vector2 imagePos = titlePositionName;
            
            float xAwardNameOrigin = titlePositionName.X;
            float xIncreaseValue = 300f;
            float yIncreaseValue = 20f;

            // description and image offsets
            const int descriptionOffsetY = 50;
            const int imageOffsetX = 100;

            // The index is 1-based so that odd entries open a new row and even entries fill the
            // right column. Continuing the example, i=1 moves y to 145+30+20=195 at x=250, and i=2
            // stays on that row at x=250+200+300=750.
            for (int i = 1; i <= this.awardComponent.Awards.Count; i++)
            {
                Award award = this.awardComponent.Awards[i - 1];
                if ((i % 2) == 0)
                    titlePositionName.X = xAwardNameOrigin + awardNameSize.X + xIncreaseValue;
                else
                {
                    titlePositionName.X = xAwardNameOrigin;
                    titlePositionName.Y = titlePositionName.Y + (awardNameSize.Y + yIncreaseValue);
                }
                // The description sits 50 below the name, and the image sits 100 left of and 10
                // above it.
                descriptionPos = titlePositionName;
                descriptionPos.Y = descriptionPos.Y + descriptionOffsetY;

                imagePos = titlePositionName;
                imagePos.X = imagePos.X - imageOffsetX;
                imagePos.Y = imagePos.Y - 10;

                if (awardComponent.IsAwardUnlocked(award))
                {
                    // A separate Begin/End batch is issued for each award.
                    ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    ScreenManager.SpriteBatch.Draw(award.Texture, imagePos, Color.White);
                    ScreenManager.SpriteBatch.DrawString(gameFont, award.Name, titlePositionName, Color.White);
                    ScreenManager.SpriteBatch.DrawString(smallGameFont, award.Description, descriptionPos, Color.White);
                    ScreenManager.SpriteBatch.End();
                }
                else
                {
                    ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    // An alpha of 50 out of 255 dims the texture, name and description of a locked
                    // award.
                    ScreenManager.SpriteBatch.Draw(award.Texture, imagePos, new Color(Color.White, 50));
                    ScreenManager.SpriteBatch.DrawString(gameFont, award.Name, titlePositionName, new Color(Color.White, 50));
                    ScreenManager.SpriteBatch.DrawString(smallGameFont, award.Description, descriptionPos, new Color(Color.White, 50));
                    ScreenManager.SpriteBatch.End();
                }
            }

            // Called after the awards are drawn, so anything the base draws appears on top of
            // them.
            base.Draw(gameTime);
        }
        #endregion

        #region HandleInput

        /// <summary>
        /// This is called when the game screens handles the user input.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Any one of the two keys or two pad buttons for the controlling player closes the
            // screen.
            if ((input.IsKeyPressed(Keys.Escape, ControllingPlayer)) ||
                (input.IsKeyPressed(Keys.B, ControllingPlayer)) ||
                (input.IsButtonPressed(Buttons.B, ControllingPlayer)) ||
                (input.IsButtonPressed(Buttons.Back, ControllingPlayer)))
            {
                audioManager.PlayCue("MenuSelect");
                // The screen removes itself, yet base.HandleInput below still runs for this frame.
                ScreenManager.RemoveScreen(this);
            }
                
            base.HandleInput(input);
        }
        #endregion
    }
}
