/*
 * Checks the game's first moments. On the first frame the intro screen has the focus, and it gives
 * way to the title background and a fully faded-on start menu. Pressing Start on the start menu
 * signs player one in under the machine's user name, gets a connected storage device and replaces
 * the start menu with the main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using SolleRex.Component;
using Immunogen.Screens;
using Xunit;

namespace Immunogen.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheIntroGivesWayToTheTitleAndTheStartMenu()
        {
            GameRunner.Run(game =>
            {
                game.RunOneFrame();
                Assert.IsType<IntroScreen>(game.Focused);

                game.ToStartMenu();

                Assert.Null(game.Find<IntroScreen>());
                Assert.NotNull(game.Find<TitleBackgroundScreen>());
                Assert.IsType<StartMenuScreen>(game.Focused);
                // An alpha of 255 means the start menu has finished fading on.
                Assert.Equal(255, game.Focused.TransitionAlpha);
            });
        }

        [Fact]
        public void StartSignsThePlayerInAndOpensTheMainMenuWithADevice()
        {
            GameRunner.Run(game =>
            {
                game.ToStartMenu();
                game.Press(Buttons.Start);
                game.Run(1);

                Assert.IsType<MainMenuScreen>(game.Focused);
                Assert.Null(game.Find<StartMenuScreen>());
                // The signed-in gamer tag comes from the operating system's user name.
                Assert.Equal(System.Environment.UserName, Gamer.SignedInGamers[PlayerIndex.One].Gamertag);
                StorageDeviceManager storage = (StorageDeviceManager)game.Services.GetService(typeof(StorageDeviceManager));
                Assert.True(storage.Device.IsConnected);
            });
        }
    }
}
