using System;
using SolleRex.Component;
using SolleRex.Particle;
using Immunogen.Particle;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SolleRex.Animation;
using SolleRex.Utilities;

namespace Immunogen.Particle
{
    /// <summary>
    /// Background component that keeps up to 60 animated white-cell particles drifting upward
    /// inside the TopLeft/BottomRight rectangle, recycling each one once it leaves the area.
    /// </summary>
    public class BackgroundBloodParticleSystem : SolleRex.Component.DrawableGameComponent
    {
        public ContentManager Content { get {return Game.Content;} }

        private int activeParticles = 0;
        private int lastCreatedParticle = 0;
        private float particlesToCreate = 0;

        private ParticleSettings settings;
        private AnimatedParticle[] particles;

        private int longestTextureSize;

        private Vector2 topLeft;
        private Vector2 bottomRight;

        public Vector2 TopLeft { get { return topLeft; } set { topLeft = value; } }
        public Vector2 BottomRight { get { return bottomRight; } set { bottomRight = value; } }
        public ParticleSettings ParticleSettings {get { return settings;} }

        public BackgroundBloodParticleSystem(Game game) : base(game)
        {
            TopLeft = Vector2.Zero;
            // The default area is the whole viewport; set TopLeft and BottomRight before
            // Initialize, because the spawn area is computed from them there.
            BottomRight = new Vector2(Game.GraphicsDevice.Viewport.Width, Game.GraphicsDevice.Viewport.Height);

            //Set up the particles settings.
            settings = new ParticleSettings();

            settings.MinimumSize = 0.2f;
            settings.MaximumSize = 0.5f;
            settings.MinimumAcceleration = new Vector2(-5f, 0f);
            // Negative Y is up on screen, so these ranges push particles upward while letting them
            // wander a few pixels sideways.
            settings.MaximumAcceleration = new Vector2(5, -25f);
            settings.MinimumVelocity = new Vector2(-1f, -5f);
            settings.MaximumVelocity = new Vector2(1f, -10f);
            settings.MaxRotation = 1f;
            // MaxParticles fixes the array length in Initialize; changing it afterwards
            // desynchronises the loops that index by MaxParticles from the array.
            settings.MaxParticles = 60;
            settings.ParticlesPerSecond = 15;
        }

        /// <summary>
        /// Loads all of the resources for this drawable component.
        /// </summary>
        protected override void LoadContent()
        {
            // Initialize must run before LoadContent, since LoadAnimatedSprites walks the
            // particles array that Initialize creates.
            settings.Texture = Content.Load<Texture2D>(@"Sprites\WhiteCellSprite");
            //Search for the largest texture used. we look at both height and width.
            longestTextureSize = settings.Texture.Width;
            if (settings.Texture.Height > settings.Texture.Width)
            {
                longestTextureSize = settings.Texture.Height;
            }

            LoadAnimatedSprites();

            base.LoadContent();
        }

        /// <summary>
        /// Gives every particle its own sprite with a random frame speed of 0.1 to 0.4 seconds, so
        /// neighbouring cells do not animate in step.
        /// </summary>
        protected void LoadAnimatedSprites()
        {
            // Load all of the animated sprites
            for (int i = 0; i < particles.Length; i++)
            {
                //Set up animation
                particles[i].Sprite = new AnimatedSprite(Game, settings.Texture);
                particles[i].Sprite.FrameCount = 15;
                particles[i].Sprite.TimePerFrame = RandomUtils.RandomFloat(0.1f, 0.4f);
                particles[i].Sprite.Loop = true; // Loop the animation
                particles[i].Sprite.Play();
                // Whether the upper bound is inclusive depends on RandomUtils; with 0 to 9
                // inclusive, values 0 and 9 give white, about one cell in five, and the rest get a
                // shade of red.
                int randomNum = RandomUtils.RandomInt(0, 9);
                if (randomNum % 9 == 0)
                {
                    particles[i].Sprite.Color = Color.White;
                }
                else
                {
                    Color[] colors = { Color.IndianRed, Color.Tomato, new Color(199, 21, 21) };
                   // The upper bound is Length-1, which only reaches the last color if RandomUtils
                   // treats that bound as inclusive.
                   particles[i].Sprite.Color =  colors[RandomUtils.RandomInt(0, colors.Length-1)];
                }
            }
        }

        /// <summary>
        /// <para>A special method used just so we can choose when we load our content. This method is called by the
        /// load content int the xna code instead of the game that has our game component.</para>
        /// 
        /// <para>This allows us to put the LoadContent after the drawing content manager has been set up..</para>
        /// </summary>
        public void LoadDrawableComponentContent()
        {
            // Calls the base loader directly, skipping this class's own LoadContent and therefore
            // the texture and sprite setup.
            base.LoadContent();
        }

        /// <summary>
        /// Initializes all of the game elements and all of the child elements that
        /// need to be intialized whenever the game starts.
        /// </summary>
        public override void Initialize()
        {
            // Spawn area for the first frame: centred on the rectangle and spreading half its size
            // each way, so particles start scattered over the whole area instead of all rising
            // from the bottom.
            float halfWidth = (bottomRight.X - topLeft.X) / 2;
            float centerPointX = halfWidth + topLeft.X;

            float halfHeight = (bottomRight.Y - topLeft.Y) / 2;
            float centerPointY = halfHeight + topLeft.Y;


            settings.StartPosition = new Vector2(centerPointX, centerPointY);
            settings.StartRange = new Vector2(halfWidth, halfHeight);

            particles = new AnimatedParticle[settings.MaxParticles]; //Create array to hold all of our particles
            for (int i = 0; i < settings.MaxParticles; i++) // Go through each element in the array
            {
                particles[i] = new AnimatedParticle(); // Create an instance of each particle
                particles[i].Initialize(settings); // Initialize the particle
                
                // Using bool random generator to make partial animations at start
                particles[i].IsAlive = RandomUtils.RandomBool();

                if (particles[i].IsAlive)
                {
                    activeParticles++;
                }
            }

            // This must come after the loop above: from here on, particles spawn along the bottom
            // edge instead of across the whole area.
            InitInPlayParticleSettings();
            
            base.Initialize();
        }

        protected void InitInPlayParticleSettings()
        {

            float halfWidth = (bottomRight.X - topLeft.X) / 2;
            float centerPointX = halfWidth + topLeft.X;
            
            // New particles spawn along the whole bottom edge: with a 0..1280 area, around X = 640
            // with a 640 spread.
            settings.StartPosition = new Vector2(centerPointX, bottomRight.Y);
            // Zero vertical range: every recycled particle starts exactly on the bottom edge.
            settings.StartRange = new Vector2(halfWidth, 0);
            settings.MinimumSize = 0.2f;
            settings.MaximumSize = 0.5f;
            settings.MinimumVelocity = new Vector2(-2f, -10f);
            settings.MaximumVelocity = new Vector2(2, -20f);
            settings.MinimumAcceleration = new Vector2(-5f, 0f);
            settings.MaximumAcceleration = new Vector2(5f, -25f);
        }

        protected void UpdateParticleLife()
        {

            for (int i = 0; i < particles.Length; i++) // Go through each element in the array
            {
                if(particles[i].IsAlive)
                {
                    // A particle dies only once it is a full sprite-width past either side or
                    // above the top; the bottom is not checked, because new particles spawn on
                    // that edge.
                    if((particles[i].Position.X + particles[i].Sprite.Width) < topLeft.X
                        ||
                       (particles[i].Position.X - particles[i].Sprite.Width) > bottomRight.X
                       ||
                       (particles[i].Position.Y + particles[i].Sprite.Height) < topLeft.Y
                        )
                    {
                        particles[i].IsAlive = false;
                        activeParticles--;
                        // Keeps the counter from going negative if it ever drifts from the real
                        // number of live particles.
                        if (activeParticles < 0)
                        {
                            activeParticles = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;

            //Update the animated sprites
            for (int i = 0; i < settings.MaxParticles; i++)
            {
                // Dead particles are updated too, so their sprites keep animating while waiting to
                // be reused.
                particles[i].Update(delta);
                particles[i].Sprite.Update(gameTime);
            }

            UpdateParticleLife();
            // Spawning runs after the cull, so slots freed this frame can be refilled in the same
            // frame.
            CreateNextParticleBatch((float)gameTime.ElapsedGameTime.TotalSeconds);
            base.Update(gameTime);
        }

        /// <summary>
        /// Internal helper method make sure there are always the Particles per second alive on the screen.
        /// </summary>
        /// <param name="timeDelta"></param>
        protected void CreateNextParticleBatch(float timeDelta)
        {
            //This is a valid call if we're repeating the particle system.
            if (settings.Repeat)
            {
                //determine how many we should generate based on the time delta; the fractions
                //left over carry on to the next frames.
                particlesToCreate += settings.ParticlesPerSecond * timeDelta;
                int numParticles = (int)particlesToCreate;
                particlesToCreate -= numParticles;
                // don't create more particles than space is available.
                int availableParticleSpots = settings.MaxParticles - activeParticles;
                if (numParticles > availableParticleSpots)
                {
                    numParticles = availableParticleSpots;
                }

                // Now make the particles.
                for (int i = 0; i < numParticles; i++)
                {
                    // We'll make just one and break out of the loop.
                    // Start at the last know created particle.
                    // This loop helps us find the next available particle that is not alive from the last know create particle.
                    for (int j = 0; j < particles.Length; j++)
                    {
                        lastCreatedParticle++;
                        if (lastCreatedParticle >= particles.Length)
                        {
                            lastCreatedParticle = 0;
                        }
                        if (!particles[lastCreatedParticle].IsAlive)
                        {
                            particles[lastCreatedParticle].Initialize(settings);
                            particles[lastCreatedParticle].IsAlive = true;
                            activeParticles++;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Allows the game component to draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            Draw(gameTime, SpriteBatch);
            SpriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Lets a caller draw the particles into its own SpriteBatch; the caller must already have
        /// called Begin.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch sb)
        {
            // Draw the animated sprites
            for (int i = 0; i < settings.MaxParticles; i++)
            {
                if (particles[i].IsAlive)
                {
                    // Passes on the component's fade so the particles fade in and out along with
                    // it.
                    particles[i].Sprite.TransitionAlpha = TransitionAlpha;
                    particles[i].Sprite.Draw(gameTime, sb);
                }
            }

        }

    }
}
