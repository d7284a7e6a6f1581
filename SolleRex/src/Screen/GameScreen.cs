using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using SolleRex.Component;
using SolleRex.Input;

namespace SolleRex.Screen
{
    /// <summary>
    /// A layer of the game held by the ScreenManager: a menu, a message box or the gameplay itself.
    /// A screen fades on when it is added, fades off when it exits or is covered by a non-popup
    /// screen, and runs its child components with it.
    /// </summary>
    public abstract class GameScreen : IDisposable
    {
        /// <summary>
        /// The child components that are already initialized, so that components added after
        /// Initialize (in LoadContent) are initialized there once.
        /// </summary>
        readonly List<IGameComponent> initializedComponents = new List<IGameComponent>();

        bool otherScreenHasFocus;

        protected GameScreen(Game game)
        {
            Game = game;
            Components = new List<IGameComponent>();
            ScreenState = GameScreenState.TransitionOn;
            TransitionPosition = 1;
        }

        public Game Game { get; private set; }

        public ContentManager Content
        {
            get { return Game.Content; }
        }

        /// <summary>
        /// Child components, initialized, updated and drawn with this screen.
        /// </summary>
        public List<IGameComponent> Components { get; private set; }

        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// The player this screen takes input from; null takes input from any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; set; }

        /// <summary>
        /// A popup leaves the screens below it uncovered.
        /// </summary>
        public bool IsPopup { get; protected set; }

        /// <summary>
        /// Set by ExitScreen: the screen is fading off and then removes itself.
        /// </summary>
        public bool IsExiting { get; protected internal set; }

        /// <summary>
        /// True for the screen that has the focus while it transitions on or is active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == GameScreenState.TransitionOn ||
                        ScreenState == GameScreenState.Active);
            }
        }

        public GameScreenState ScreenState { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }

        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 0 when the screen is fully on, 1 when it is fully off.
        /// </summary>
        public float TransitionPosition { get; protected set; }

        /// <summary>
        /// The screen's opacity: 255 when fully on, 0 when fully off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - TransitionPosition * 255); }
        }

        public virtual void Initialize()
        {
            InitializeComponents();
        }

        protected internal virtual void LoadContent()
        {
            InitializeComponents();
        }

        protected internal virtual void UnloadContent()
        {
        }

        void InitializeComponents()
        {
            foreach (IGameComponent component in Components)
            {
                if (!initializedComponents.Contains(component))
                {
                    component.Initialize();
                    initializedComponents.Add(component);
                }
            }
        }

        /// <summary>
        /// Updates the child components; the enabled ones take this screen's alpha.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            foreach (IGameComponent component in Components.ToArray())
            {
                IFadableComponent fadable = component as IFadableComponent;
                if (fadable != null)
                {
                    fadable.TransitionAlpha = TransitionAlpha;
                }

                IUpdateable updateable = component as IUpdateable;
                if (updateable != null && updateable.Enabled)
                {
                    updateable.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Moves the screen's transition: exiting screens fade off and then remove themselves,
        /// covered screens fade off to Hidden, and the others fade on to Active.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = GameScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? GameScreenState.TransitionOff : GameScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? GameScreenState.TransitionOn : GameScreenState.Active;
            }
        }

        /// <summary>
        /// Moves TransitionPosition towards 0 (direction -1) or 1 (direction 1); false once it is
        /// there.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta = 1;

            if (time > TimeSpan.Zero)
            {
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            }

            TransitionPosition += transitionDelta * direction;

            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        public virtual void HandleInput(InputState input)
        {
        }

        /// <summary>
        /// Draws the visible child components.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
            foreach (IGameComponent component in Components.ToArray())
            {
                IDrawable drawable = component as IDrawable;
                if (drawable != null && drawable.Visible)
                {
                    drawable.Draw(gameTime);
                }
            }
        }

        /// <summary>
        /// Fades the screen off and then removes it; a screen without an off transition goes at once.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }

        /// <summary>
        /// The first of the game's components of the given type, or null.
        /// </summary>
        public IGameComponent FindComponent(Type type)
        {
            foreach (IGameComponent component in Game.Components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }

            return null;
        }

        /// <summary>
        /// Opens the marketplace for the controlling player.
        /// </summary>
        public void ShowMarketPlace()
        {
            Guide.ShowMarketplace(ControllingPlayer ?? PlayerIndex.One);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the child components.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (IGameComponent component in Components)
                {
                    IDisposable disposable = component as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
    }
}
