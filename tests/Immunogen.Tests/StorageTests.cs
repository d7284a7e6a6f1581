/*
 * Checks that high scores and unlocked awards written to a storage device come back intact, and
 * that the storage device manager asks again for a device after a cancelled choice or a lost
 * device. Each test runs on GameRunner's game thread with a fresh game and its own storage folder,
 * which XDG_DATA_HOME points at.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using SolleRex.Component;
using Xunit;

namespace Immunogen.Tests
{
    public class StorageTests
    {
        static StorageDevice SelectDevice()
        {
            // Ends the selector right on the result of its Begin call, with no callback or state,
            // so the test gets a device for player one in a single step.
            return Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(PlayerIndex.One, null, null));
        }

        static HighScore Score(string gamerTag, int score)
        {
            HighScore highScore = new HighScore(gamerTag);
            highScore.Score = score;
            // Level is the thousands part of the score: 12000 gives level 12, which the assert on
            // the loaded top score checks, and 40 gives 0.
            highScore.Level = score / 1000;
            return highScore;
        }

        [Fact]
        public void HighScoresAndAwardsAreKeptOnTheDevice()
        {
            GameRunner.Run(game =>
            {
                StorageDevice device = SelectDevice();

                HighScoreComponent saved = new HighScoreComponent(game, "Immunogen");
                // Seven scores go in, but the asserts after loading expect only the best five
                // back, highest first, with 100 and 40 gone.
                foreach (int score in new[] { 300, 7000, 100, 5000, 900, 12000, 40 })
                {
                    saved.HighScores.Add(Score("alice", score));
                }
                saved.SaveHighScores(device);
                // GameRunner set XDG_DATA_HOME to StorageFolder, so the device's files land under
                // that per-test folder.
                Assert.True(File.Exists(Path.Combine(GameRunner.StorageFolder, "SavedGames", "Immunogen", "HighScores", "highscores.lst")));

                HighScoreComponent loaded = new HighScoreComponent(game, "Immunogen");
                loaded.LoadHighScores(device);
                Assert.Equal(new[] { 12000, 7000, 5000, 900, 300 }, loaded.HighScores.Select(h => h.Score));
                Assert.Equal(12, loaded.HighScores[0].Level);

                AwardComponent awards = new AwardComponent(game, "Immunogen");
                awards.Awards.Add(new Award(null) { Key = "First" });
                awards.Awards.Add(new Award(null) { Key = "Second" });
                // The key is passed in lower case while the award's key is "First", and the
                // asserts below expect "First" to count as unlocked.
                awards.UnlockAward("first");
                awards.SaveUnlockedAwards(device, "alice");

                // Nothing was saved for "bob", so after this load "First" must be locked, showing
                // that unlocked awards are kept per gamer tag.
                awards.LoadUnlockedAwards(device, "bob");
                Assert.False(awards.IsAwardUnlocked(awards.Awards["First"]));
                awards.LoadUnlockedAwards(device, "alice");
                Assert.True(awards.IsAwardUnlocked(awards.Awards["First"]));
                Assert.False(awards.IsAwardUnlocked(awards.Awards["Second"]));
            });
        }

        [Fact]
        public void TheManagerAsksAgainAfterACancelledChoiceOrALostDevice()
        {
            GameRunner.Run(game =>
            {
                // The game answers both events with TryAgain.
                game.RunOneFrame();
                // The frame run above brings the game up, and only then is the manager there to
                // fetch from the services.
                StorageDeviceManager manager = (StorageDeviceManager)game.Services.GetService(typeof(StorageDeviceManager));
                int cancelled = 0, disconnected = 0;
                manager.DeviceSelectorCanceled += (sender, e) => cancelled++;
                manager.DeviceDisconnected += (sender, e) => disconnected++;
                GameTime time = new GameTime();

                // With nowhere to keep a device folder there is no device: the choice is cancelled,
                // and the player is asked again on each update until a device can be had.
                string blocked = Path.Combine(GameRunner.StorageFolder, "blocked");
                // A plain file sits where the data folder should be, so no device folder can be
                // made under it.
                File.WriteAllText(blocked, "");
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", blocked);
                manager.PromptForDevice();
                manager.Update(time);
                Assert.Null(manager.Device);
                Assert.Equal(1, cancelled);
                manager.Update(time);
                // Because the game answers with TryAgain, each update cancels once more while the
                // folder stays blocked.
                Assert.Equal(2, cancelled);

                Environment.SetEnvironmentVariable("XDG_DATA_HOME", GameRunner.StorageFolder);
                // With the real folder back, this single update gets a connected device and raises
                // no further cancel.
                manager.Update(time);
                Assert.True(manager.Device.IsConnected);
                Assert.Equal(2, cancelled);

                // The device goes away: DeviceDisconnected, and the player is asked for a new one.
                StorageDevice lost = manager.Device;
                // Removing the saved-games folder is what makes the current device count as
                // disconnected on the next update.
                Directory.Delete(Path.Combine(GameRunner.StorageFolder, "SavedGames"), true);
                manager.Update(time);
                Assert.Equal(1, disconnected);
                Assert.NotSame(lost, manager.Device);
                Assert.True(manager.Device.IsConnected);

                // Left at None, a cancelled choice is not asked again.
                StorageDeviceManager quiet = new StorageDeviceManager(game);
                int quietCancelled = 0;
                quiet.DeviceSelectorCanceled += (sender, e) => quietCancelled++;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", blocked);
                quiet.PromptForDevice();
                quiet.Update(time);
                quiet.Update(time);
                // Two updates still give one cancel, because nothing asks the player again.
                Assert.Equal(1, quietCancelled);
            });
        }
    }
}
