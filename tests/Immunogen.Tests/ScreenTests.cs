using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SolleRex.Screen;
using Immunogen.Layers;
using Immunogen.Screens;
using Xunit;

namespace Immunogen.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// A menu that nobody listens to for cancel.
        /// </summary>
        class PlainMenu : MenuScreen
        {
            public PlainMenu(Game game)
                : base(game)
            {
                MenuEntries.Add(new MenuEntry("entry"));
            }
        }

        [Fact]
        public void MenuSelectionWrapsSelectsAndCancels()
        {
            GameRunner.Run(game =>
            {
                game.ToMainMenu();

                // Up from the first entry wraps to the last (Buy Now), down from there to the first.
                game.Press(Keys.Up);
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.IsType<TutorialScreen>(game.Focused);
                game.Screens.RemoveScreen(game.Focused);
                game.Run(1);

                // The main menu listens for cancel and goes back to the start menu.
                game.Press(Keys.Escape);
                Assert.IsType<StartMenuScreen>(game.Focused);
                game.Run(1);

                // A menu without a cancel listener exits by itself.
                PlainMenu menu = new PlainMenu(game);
                game.Screens.AddScreen(menu, null);
                game.Run(1);
                game.Press(Keys.Escape);
                Assert.True(menu.IsExiting);
                game.Run(1);
                Assert.DoesNotContain(menu, game.Screens.GetScreens());
            });
        }

        [Fact]
        public void ScreensFadeOnAreCoveredAndExit()
        {
            GameRunner.Run(game =>
            {
                game.ToStartMenu();
                StartMenuScreen startMenu = game.Find<StartMenuScreen>();

                // Escape asks to confirm leaving: the box fades on over 0.2 s above the start menu,
                // which as the box is a popup stays uncovered but loses the focus.
                game.Press(Keys.Escape);
                ConfirmMessageBox box = game.Find<ConfirmMessageBox>();
                Assert.Equal(GameScreenState.TransitionOn, box.ScreenState);
                Assert.InRange(box.TransitionAlpha, 1, 254);
                game.Run(0.3);
                Assert.Equal(GameScreenState.Active, box.ScreenState);
                Assert.Equal(255, box.TransitionAlpha);
                Assert.True(box.IsActive);
                Assert.Equal(GameScreenState.Active, startMenu.ScreenState);
                Assert.False(startMenu.IsActive);

                // Cancelling fades the box off and removes it; the start menu has the focus again.
                game.Press(Keys.Escape);
                Assert.Equal(GameScreenState.TransitionOff, box.ScreenState);
                game.Run(0.3);
                Assert.DoesNotContain(box, game.Screens.GetScreens());
                Assert.True(startMenu.IsActive);

                // A screen that is not a popup hides the screens below it.
                game.Press(Keys.Enter);
                game.Run(1);
                MainMenuScreen mainMenu = game.Find<MainMenuScreen>();
                game.Press(Keys.Enter);
                game.Run(1);
                Assert.IsType<DifficultyMenuScreen>(game.Focused);
                Assert.Equal(GameScreenState.Hidden, mainMenu.ScreenState);
            });
        }
    }
}
