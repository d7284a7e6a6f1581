using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SolleRex.Input;
using Immunogen.Actors;
using Immunogen.Layers;
using Immunogen.Screens;
using Xunit;

namespace Immunogen.Tests
{
    /// <summary>
    /// A game played from its start: the main menu, Start Game, a difficulty, past the level and
    /// memory screens to a running board. The board is played with a pad, as its code reads only
    /// the pad; the pad's states go to the screen with the focus as the screen manager hands them.
    /// </summary>
    public class Play
    {
        public readonly TestGame Game;
        public readonly ImmunogenGameScreen Screen;
        public readonly GameBoard Board;

        public Play(TestGame game, GameDifficulty difficulty)
        {
            Game = game;
            game.ToMainMenu();
            game.Press(Keys.Enter);
            game.Run(1);
            for (int i = 0; i < (int)difficulty; i++)
            {
                game.Press(Keys.Down);
            }
            game.Press(Keys.Enter);
            game.Run(1.5);
            Screen = game.Find<ImmunogenGameScreen>();
            Board = Screen.Components.OfType<GameBoard>().Single();
            PastLevelScreen();
        }

        /// <summary>
        /// Waits out "level N", closes the memory screen and waits out "ready".
        /// </summary>
        public void PastLevelScreen()
        {
            Assert.True(Board.IsLevelScreenVisible);
            Game.Run(2.1);
            Assert.True(MemoryScreen.Visible);
            Game.Press(Keys.Enter);
            Game.Run(2.1);
            Assert.False(Board.IsLevelScreenVisible);
        }

        /// <summary>
        /// A private field of the owner's class or of a class it derives from.
        /// </summary>
        static FieldInfo FieldInfo(object owner, string name)
        {
            for (System.Type type = owner.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                {
                    return field;
                }
            }
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)FieldInfo(owner, name).GetValue(owner);
        }

        public static void SetField(object owner, string name, object value)
        {
            FieldInfo(owner, name).SetValue(owner, value);
        }

        public Immunogen.Actors.Pointer Pointer { get { return Field<Immunogen.Actors.Pointer>(Board, "pointer"); } }
        public LifeGauge LifeGauge { get { return Field<LifeGauge>(Board, "lifeGauge"); } }
        public List<Virus> ActiveViruses { get { return Field<List<Virus>>(Board, "activeViruses"); } }
        public MemoryScreen MemoryScreen { get { return Field<MemoryScreen>(Board, "memoryScreen"); } }

        /// <summary>
        /// One frame with the pad of player one held as last and now.
        /// </summary>
        public void Pad(Buttons[] last, params Buttons[] now)
        {
            InputState input = TestGame.Pad(PlayerIndex.One, now);
            input.LastGamePadStates[0] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, last);
            Game.Focused.HandleInput(input);
            Game.Step();
        }

        static readonly Buttons[] None = new Buttons[0];
        static readonly Buttons[] A = { Buttons.A };

        /// <summary>
        /// The first active virus, waiting for one to spawn, set at a place on the board.
        /// </summary>
        public Virus Virus(float x = 300, float y = 300)
        {
            while (ActiveViruses.Count == 0)
            {
                Game.Step();
            }
            Virus virus = ActiveViruses[0];
            virus.Position = new Vector2(x, y);
            return virus;
        }

        public Capsule CapsuleOf(Virus virus)
        {
            return Board.Capsules.Single(c => c.CapsuleNumber == virus.CapsuleNumber);
        }

        public Capsule OtherCapsule(Virus virus)
        {
            return Board.Capsules.First(c => c.CapsuleNumber != virus.CapsuleNumber);
        }

        /// <summary>
        /// Puts the pointer on the capsule in its slot and presses A.
        /// </summary>
        public void PickUp(Capsule capsule)
        {
            Pointer.Position = capsule.Position;
            Game.Step();
            Pad(None, Buttons.A);
            Assert.True(capsule.Selected);
        }

        /// <summary>
        /// Picks the capsule up, carries it over the virus and lets go of A there.
        /// </summary>
        public void Drop(Capsule capsule, Virus virus)
        {
            PickUp(capsule);
            capsule.Position = virus.Position + new Vector2(50, 60);
            Pad(A, Buttons.A);
            Pad(A, Buttons.A);
            Pad(A);
        }

        public void Kill(Virus virus)
        {
            Drop(CapsuleOf(virus), virus);
        }

        /// <summary>
        /// Lets the virus fall out at the bottom.
        /// </summary>
        public void LetThrough(Virus virus)
        {
            virus.Position = new Vector2(virus.Position.X, 650);
            Game.Step();
        }
    }
}
