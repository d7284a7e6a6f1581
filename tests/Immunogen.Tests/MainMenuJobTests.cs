/*
 * Drives the game's main menu through key and button presses and checks where each entry leads:
 * the high score table read back from the storage device, the awards a saved gamer unlocked, the
 * tutorial's two pages, the credits video, the buy-now screen in and out of trial mode, and the F5
 * full-screen toggle. Each test runs inside GameRunner.Run and starts by bringing the game to a
 * menu. The helpers read private fields by reflection: the video player's clock, so game time can
 * be stepped while real time is held, and the back buffer, so drawing can be measured.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using SolleRex.Audio;
using SolleRex.Component;
using Immunogen.Components;
using Immunogen.Layers;
using Immunogen.Screens;
using Xunit;

namespace Immunogen.Tests
{
    public class MainMenuJobTests
    {
        // Main menu entries, top down: Start Game, Tutorial, High Scores, Awards, Credits, Buy Now.
        static void Open(TestGame game, int entry, bool hold = false)
        {
            // Moves the menu cursor down entry times from its current place before Enter selects;
            // with entry 0 only Enter is pressed, so the entry already selected opens again.
            for (int i = 0; i < entry; i++)
            {
                game.Press(Keys.Down);
            }
            game.Press(Keys.Enter);
            if (hold)
            {
                // The video player ends a video once its Stopwatch passes the video's Duration, so
                // stopping that clock right after selection keeps the video playing while the test
                // steps game time.
                Stopwatch videoClock = VideoClock(game);
                Assert.True(videoClock.IsRunning);
                videoClock.Stop();
            }
            game.Run(1);
        }

        /// <summary>
        /// The real-time clock of the video stand-in on the focused screen.
        /// </summary>
        static Stopwatch VideoClock(TestGame game)
        {
            // Reaches the private videoPlayer field of the focused screen, then that player's
            // private clock field.
            return Play.Field<Stopwatch>(Play.Field<object>(game.Focused, "videoPlayer"), "clock");
        }

        static StorageDevice Device(TestGame game)
        {
            // The device is whatever the StorageDeviceManager service holds, and is null until a
            // selection has completed.
            return ((StorageDeviceManager)game.Services.GetService(typeof(StorageDeviceManager))).Device;
        }

        static long Brightness(TestGame game)
        {
            // Draws one frame first so the back buffer shows the current state; each pixel adds
            // R+G+B, at most 765, so the sum is kept in a long.
            game.Step();
            Color[] pixels = new Color[game.GraphicsDevice.PresentationParameters.BackBufferWidth * game.GraphicsDevice.PresentationParameters.BackBufferHeight];
            game.GraphicsDevice.GetBackBufferData(pixels);
            long sum = 0;
            foreach (Color pixel in pixels)
            {
                sum += pixel.R + pixel.G + pixel.B;
            }
            return sum;
        }

        [Fact]
        public void HighScoresListTheTableOrSayItIsEmpty()
        {
            GameRunner.Run(game =>
            {
                game.ToMainMenu();
                HighScoreComponent table = (HighScoreComponent)game.Services.GetService(typeof(HighScoreComponent));
                // Entry 2 is High Scores, per the order listed above Open.
                Open(game, 2);
                Assert.IsType<HighScoreScreen>(game.Focused);
                Assert.Empty(table.HighScores);
                game.Press(Keys.Escape);
                Assert.IsType<MainMenuScreen>(game.Focused);

                HighScore score = new HighScore("carol");
                score.Score = 1234;
                score.Level = 3;
                table.HighScores.Add(score);
                // Saving and then clearing the in-memory list means the single entry asserted
                // below can only have come back from the device when the screen reopens.
                table.SaveHighScores(Device(game));
                table.HighScores.Clear();
                // The cursor still rests on High Scores, so Enter alone reopens it.
                game.Press(Keys.Enter);
                game.Run(1);
                Assert.Equal("carol", Assert.Single(table.HighScores).GamerTag);
                game.Press(Buttons.B);
                Assert.IsType<MainMenuScreen>(game.Focused);
            });
        }

        [Fact]
        public void AwardsShowWhatTheSignedInGamerUnlocked()
        {
            GameRunner.Run(game =>
            {
                game.ToMainMenu();
                ImmunogenAwardComponent awards = (ImmunogenAwardComponent)game.Services.GetService(typeof(ImmunogenAwardComponent));
                awards.UnlockAward("AwardSurgeonAward");
                // Saved under Environment.UserName because that is the gamertag a local sign-in is
                // given.
                awards.SaveUnlockedAwards(Device(game), Environment.UserName);
                awards.LoadUnlockedAwards(null, "nobody");

                Open(game, 3);
                Assert.IsType<AwardScreen>(game.Focused);
                Assert.Equal(8, awards.Awards.Count);
                // Opening the Awards screen is expected to bring the saved unlock back, since the
                // in-memory set was reset just above.
                Assert.True(awards.IsAwardUnlocked(awards.Awards["AwardSurgeonAward"]));
                Assert.False(awards.IsAwardUnlocked(awards.Awards["AwardTheHorizonAward"]));

                // Drawn, the unlocked award is brighter than the same award locked (alpha 50).
                long unlocked = Brightness(game);
                awards.LoadUnlockedAwards(null, "nobody");
                // The 10000 margin keeps small drawing differences from passing as the
                // locked/unlocked contrast.
                Assert.True(unlocked > Brightness(game) + 10000);
                game.Press(Buttons.Back);
                Assert.IsType<MainMenuScreen>(game.Focused);
            });
        }

        [Fact]
        public void TheTutorialShowsTheControlsThenTheHelpPage()
        {
            GameRunner.Run(game =>
            {
                game.ToMainMenu();
                // Entry 1 is Tutorial.
                Open(game, 1);
                TutorialScreen tutorial = Assert.IsType<TutorialScreen>(game.Focused);
                TextComponent title = Play.Field<TextComponent>(tutorial, "titleText");
                Assert.True(title.Visible);

                // Escape does nothing on the controls page; Enter turns to the help page.
                game.Press(Keys.Escape);
                Assert.Same(tutorial, game.Focused);
                game.Press(Keys.Enter);
                Assert.True(Play.Field<bool>(tutorial, "tutorialVisible"));
                Assert.False(title.Visible);
                game.Press(Keys.Escape);
                Assert.IsType<MainMenuScreen>(game.Focused);
            });
        }

        [Fact]
        public void TheCreditsPlayOverTheStoppedMusicAndCanBeSkippedAfterTwoSeconds()
        {
            GameRunner.Run(game =>
            {
                game.ToMainMenu();
                AudioManager audio = (AudioManager)game.Services.GetService(typeof(AudioManager));

                // Played to its end, the video gives the menu and its music back. The video
                // stand-in counts real time, so its clock is held while the test steps game time,
                // however slowly this machine draws the frames.
                Open(game, 4, hold: true);
                Assert.IsType<CreditScreen>(game.Focused);
                // The credits stop the menu music, so no cue is held while they play.
                Assert.Null(Play.Field<Cue>(audio, "musicCue"));
                VideoClock(game).Start();
                Stopwatch clock = Stopwatch.StartNew();
                // Waits in real time for the video to run out, bounded by one minute; the 10 ms
                // sleep lets the real-time clock move between steps.
                while (game.Find<CreditScreen>() != null)
                {
                    Assert.True(clock.Elapsed < TimeSpan.FromMinutes(1), "the credits never ended");
                    game.Step();
                    Thread.Sleep(10);
                }
                game.Step();
                Assert.IsType<MainMenuScreen>(game.Focused);
                Assert.Equal("BloodCloth", Play.Field<Cue>(audio, "musicCue").Name);

                // Skipped: not in the first two seconds, then with Enter.
                Open(game, 0, hold: true);
                game.Press(Keys.Enter);
                Assert.IsType<CreditScreen>(game.Focused);
                // Open already ran one second, so 1 + 1.1 = 2.1 seconds of game time puts the next
                // Enter past the two-second lock.
                game.Run(1.1);
                game.Press(Keys.Enter);
                game.Run(0.1);
                Assert.IsType<MainMenuScreen>(game.Focused);
                Assert.NotNull(Play.Field<Cue>(audio, "musicCue"));
            });
        }

        [Fact]
        public void BuyNowOpensTheMarketplaceOrQuitsAndABoughtGameMovesOn()
        {
            GameRunner.Run(game =>
            {
                bool exited = false;
                game.Exiting += (sender, e) => exited = true;
                game.ToStartMenu();

                // Leaving the trial from the start menu shows the buy-now screen instead.
                game.Press(Keys.Escape);
                // The half second lets the confirmation appear before Enter accepts it.
                game.Run(0.5);
                game.Press(Keys.Enter);
                game.Run(1);
                Assert.IsType<BuyNowScreen>(game.Focused);

                // The marketplace sells nothing here: still a trial, still on the screen.
                game.Press(Keys.Enter);
                Assert.True(Guide.IsTrialMode);
                Assert.IsType<BuyNowScreen>(game.Focused);

                // B quits.
                game.Press(Buttons.B);
                // One more frame is needed before the Exiting event is seen.
                game.RunOneFrame();
                Assert.True(exited);
            });

            GameRunner.Run(game =>
            {
                game.ToMainMenu();

                // Once bought, Buy Now leaves the main menu: up from the top wraps to Credits.
                Guide.IsTrialMode = false;
                game.Step();
                // With Buy Now gone, Credits is the last entry, so wrapping up from the top lands
                // on it.
                game.Press(Keys.Up);
                game.Press(Keys.Enter);
                Assert.IsType<CreditScreen>(game.Focused);

                // A buy-now screen raises GamePurchased.
                BuyNowScreen buyNow = new BuyNowScreen(game);
                bool purchased = false;
                buyNow.GamePurchased += (sender, e) => purchased = true;
                game.Screens.AddScreen(buyNow, PlayerIndex.One);
                // A buy-now screen opened outside trial mode raises GamePurchased within its first
                // update.
                game.Step();
                Assert.True(purchased);
            });
        }

        /// <summary>
        /// Matches SDL_PushEvent as called here: a pointer to a raw event buffer in, an int result
        /// out.
        /// </summary>
        delegate int PushEvent(byte[] sdlEvent);

        /// <summary>
        /// Puts a key event into SDL's queue, as the window system would.
        /// </summary>
        static void PushKey(bool down, int keycode)
        {
            // The SDL library handle is read from a static field of MonoGame's internal Sdl type,
            // since the game does not expose it.
            IntPtr sdl = (IntPtr)typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary").GetValue(null);
            PushEvent push = Marshal.GetDelegateForFunctionPointer<PushEvent>(NativeLibrary.GetExport(sdl, "SDL_PushEvent"));
            // The buffer is filled by hand: its type and pressed state follow down, and the key
            // code is written twice, once cut to its low 16 bits and once whole.
            byte[] keyEvent = new byte[56];
            BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(keyEvent, 0);
            keyEvent[12] = (byte)(down ? 1 : 0);
            BitConverter.GetBytes(keycode & 0xffff).CopyTo(keyEvent, 16);
            BitConverter.GetBytes(keycode).CopyTo(keyEvent, 20);
            push(keyEvent);
        }

        [Fact]
        public void F5TogglesFullScreenOncePerPress()
        {
            GameRunner.Run(game =>
            {
                // F5's SDL keycode.
                const int F5 = 0x4000003E;
                game.RunOneFrame();
                // The game starts full screen, so a single toggle must end windowed.
                Assert.True(game.IsFullScreen);

                // The game's loop reads the window system's events before each frame; a second
                // game in one process cannot run that loop, so the frames here read them the same
                // way. F5 is held for twenty frames.
                object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
                MethodInfo readEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
                int toggles = 0;
                bool fullScreen = true;
                // Pressed at frame 10 and released at frame 30, so F5 is held for twenty frames;
                // toggling on every frame it is down would count up to twenty changes instead of
                // one.
                for (int frame = 0; frame < 40; frame++)
                {
                    if (frame == 10 || frame == 30)
                    {
                        PushKey(frame == 10, F5);
                    }
                    readEvents.Invoke(platform, null);
                    game.Step();
                    if (game.IsFullScreen != fullScreen)
                    {
                        toggles++;
                        fullScreen = game.IsFullScreen;
                    }
                }
                Assert.Equal(1, toggles);
                Assert.False(game.IsFullScreen);
            });
        }
    }
}
