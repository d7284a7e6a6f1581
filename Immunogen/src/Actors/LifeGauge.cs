/*
 * Shows the player's remaining lives as a row of up to three syringe sprites, drawn one after
 * another at 50-pixel steps to the right of the component's Position. Initialize loads one
 * texture, which every sprite shares, and fills the list up to the cap. RemoveSyringe drops an
 * entry and AddSyringe appends one while the list is below the cap, so SyringeCount is simply the
 * list length. Update and Draw pass through to each remaining sprite. Initialize must run before
 * Add, Remove or SyringeCount, because it creates the list and the texture.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using SolleRex.Animation;
using SolleRex.Component;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Immunogen.Actors
{
    /// <summary>
    /// A HUD drawable game component showing the player's remaining syringes.
    /// </summary>
    public class LifeGauge : SolleRex.Component.DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// Caps the list length: Initialize fills to it and AddSyringe refuses to go past it.
        /// </summary>
        const int MaxSyringeCount = 3;
        Texture2D texture;
        List<Sprite> sprites;
        /// <summary>
        /// Set in Initialize with a fixed origin of (780,440) and the full viewport width and
        /// height as its size; Draw never reads it.
        /// </summary>
        Rectangle boundingBox;

        #endregion

        #region Properties

        /// <summary>
        /// The content manager that can be used to load content
        /// </summary>
        public ContentManager Content
        {
            get { return Game.Content; }
        }

        public Rectangle BoundingBox
        {
            get { return boundingBox; }
        }

        public int SyringeCount
        {
            get { return sprites.Count; }
        }

        #endregion

        #region Initialization

        public LifeGauge(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Overriden to load game content.
        /// </summary>
        public override void Initialize()
        {
            // This single texture is reused by the starting sprites and by any sprite AddSyringe
            // creates later.
            texture = Content.Load<Texture2D>("Sprites\\Syringe");

            sprites = new List<Sprite>(MaxSyringeCount);
            boundingBox = new Rectangle(
                // Left position.
                780,
                // Top position.
                440,
                // Width.
                Game.GraphicsDevice.Viewport.Width,
                // Height.
                Game.GraphicsDevice.Viewport.Height);

            for (int i = 0; i < MaxSyringeCount; i++)
            {
                Sprite sprite = new Sprite(Game, texture);
                sprite.Initialize();
                sprites.Add(sprite);
            }

            base.Initialize();
        }

        #endregion

        #region Update
        public override void Update(GameTime gameTime)
        {
            foreach (var sprite in sprites)
                sprite.Update(gameTime);

            base.Update(gameTime);
        }
        #endregion

        #region Draw

        /// <summary>
        /// Overriden to draw the syringes.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Positions are recomputed every frame, so after a removal the remaining sprites close
            // up from Position. With Position (10,20), three sprites land at x = 10, 60 and 110.
            Vector2 position = new Vector2(Position.X, Position.Y);
            foreach (var sprite in sprites)
            {
                sprite.Position = position;
                // Copying the gauge's alpha makes every syringe fade in and out together with the
                // gauge.
                sprite.TransitionAlpha = this.TransitionAlpha;
                sprite.Draw(gameTime);
                position.X += 50;
            }

            base.Draw(gameTime);
        }

        #endregion

        /// <summary>
        /// Remove syringe after player getting attacked by a virus
        /// </summary>
        public void RemoveSyringe()
        {
            // With no syringes left this call does nothing, so the count never goes below zero.
            if (sprites.Count > 0)
            {
                sprites.RemoveAt(0);
            }
        }

        public void AddSyringe()
        {
            // At three syringes this does nothing, so extra pickups are ignored.
            if (sprites.Count < MaxSyringeCount)
            {
                Sprite sprite = new Sprite(Game, texture);
                sprite.Initialize();
                sprites.Add(sprite);
            }
        }
    }
}
