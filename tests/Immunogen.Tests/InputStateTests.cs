/*
 * Tests the SolleRex InputState queries by writing its current and last keyboard and pad state
 * arrays directly, with no game loop. A press counts only when the key or button is down now and
 * was not down last. TestGame.Pad builds an input with one player's pad holding the given buttons.
 * When the player asked for is null, every player is searched and the out parameter reports which
 * one pressed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SolleRex.Input;
using Xunit;

namespace Immunogen.Tests
{
    public class InputStateTests
    {
        [Fact]
        public void OnlyANewPressCounts()
        {
            InputState input = new InputState();
            // Index 0 of each state array belongs to player one.
            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Enter);
            Assert.True(input.IsKeyPressed(Keys.Enter, PlayerIndex.One));

            // Held since the last update: no new press.
            input.LastKeyboardStates[0] = new KeyboardState(Keys.Enter);
            Assert.False(input.IsKeyPressed(Keys.Enter, PlayerIndex.One));

            input = TestGame.Pad(PlayerIndex.One, Buttons.A);
            Assert.True(input.IsButtonPressed(Buttons.A, PlayerIndex.One));
            // Copying the current pad state into the last one makes A held rather than newly
            // pressed.
            input.LastGamePadStates[0] = input.CurrentGamePadStates[0];
            Assert.False(input.IsButtonPressed(Buttons.A, PlayerIndex.One));
        }

        [Fact]
        public void APressCountsForItsOwnPlayerOrForAnyWhenNoneControls()
        {
            InputState input = TestGame.Pad(PlayerIndex.Three, Buttons.B);
            PlayerIndex player;

            // B was pressed on player three's pad, so asking for player one finds nothing.
            Assert.False(input.IsButtonPressed(Buttons.B, PlayerIndex.One));
            // With no controlling player, any pad's press counts, and player is set to the pad
            // that made it.
            Assert.True(input.IsMenuCancel(null, out player));
            Assert.Equal(PlayerIndex.Three, player);
            Assert.True(input.IsMenuCancel(PlayerIndex.Three, out player));
        }

        [Fact]
        public void MenuMovesComeFromArrowsPadAndStick()
        {
            PlayerIndex player;
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Down);
            Assert.True(input.IsMenuDown(null, out player));
            Assert.False(input.IsMenuUp(null, out player));

            Assert.True(TestGame.Pad(PlayerIndex.One, Buttons.DPadUp).IsMenuUp(PlayerIndex.One, out player));

            input = new InputState();
            // Index 1 is player two. A left stick pushed fully up, with Y at 1, counts as a menu
            // move up.
            input.CurrentGamePadStates[1] = new GamePadState(new Vector2(0, 1), Vector2.Zero, 0, 0, new Buttons[0]);
            Assert.True(input.IsMenuUp(null, out player));
            Assert.Equal(PlayerIndex.Two, player);

            Assert.True(TestGame.Pad(PlayerIndex.One, Buttons.Start).IsMenuSelect(null, out player));
            // Start both selects in a menu and pauses the game.
            Assert.True(TestGame.Pad(PlayerIndex.One, Buttons.Start).IsPauseGame(PlayerIndex.One));
        }
    }
}
