/*
 * Checks that awards unlock during play. The first test plays one Easy game, putting private board
 * counters just below each threshold with Play.SetField. It then makes the kill or loss that
 * crosses the threshold and checks that the award is unlocked and queued for announcement. The
 * second test builds bare boards at each difficulty and checks the kill thresholds with one
 * HandleCollisions call.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using SolleRex.Component;
using Immunogen.Components;
using Immunogen.Layers;
using Xunit;

namespace Immunogen.Tests
{
    public class AwardTests
    {
        /// <summary>
        /// An award counts as announced when it is unlocked and waiting in the component's
        /// recentlyUnlocked queue. The key is passed as the assertion message, so a failure names
        /// the award.
        /// </summary>
        static void AssertAnnounced(ImmunogenAwardComponent awards, string key)
        {
            Award award = awards.Awards[key];
            Assert.True(awards.IsAwardUnlocked(award), key);
            Assert.Contains(award, Play.Field<Queue<Award>>(awards, "recentlyUnlocked"));
        }

        [Fact]
        public void AwardsUnlockDuringPlayAndAreAnnounced()
        {
            GameRunner.Run(game =>
            {
                Guide.IsTrialMode = false;
                Play play = new Play(game, GameDifficulty.Easy);
                ImmunogenAwardComponent awards = (ImmunogenAwardComponent)game.Services.GetService(typeof(ImmunogenAwardComponent));

                // Master Physician: the 50th kill with no syringe lost.
                Play.SetField(play.Board, "virusesKilledInTotal", 48);
                // 48 plus this kill gives 49, below the threshold, so the award stays locked until
                // the next kill makes 50.
                play.Kill(play.Virus());
                Assert.False(awards.IsAwardUnlocked(awards.Awards["AwardMasterPhysicianAward"]));
                play.Kill(play.Virus());
                AssertAnnounced(awards, "AwardMasterPhysicianAward");
                // The unlock alone does not set showAnnouncement; it is only checked after a
                // further frame has run.
                game.Step();
                Assert.True(Play.Field<bool>(awards, "showAnnouncement"));

                // Student Nurse: 140 kills on Easy.
                Play.SetField(play.Board, "virusesKilledInTotal", 139);
                play.Kill(play.Virus());
                AssertAnnounced(awards, "AwardStudentNurseAward");

                // The Horizon: reaching level 45.
                play.Board.Level = 44;
                // With one kill left in level 44, the next kill completes the level and lifts
                // Level to 45.
                Play.SetField(play.Board, "virusesKilledInLevel", Play.Field<int>(play.Board, "virusesNeededToKillInLevel") - 1);
                play.Kill(play.Virus());
                Assert.Equal(45, play.Board.Level);
                AssertAnnounced(awards, "AwardTheHorizonAward");
                play.PastLevelScreen();

                // One for the Team: a game lost without a kill; with 60000 points the game also
                // tops the high score table (Tough Cookie) and gets onto it (Into the Board).
                Play.SetField(play.Board, "virusesKilledInTotal", 0);
                play.Board.Score = 60000;
                for (int i = 0; i < 3; i++)
                {
                    play.LetThrough(play.Virus());
                }
                AssertAnnounced(awards, "AwardOneForTheTeamAward");
                // Tough Cookie is still locked at the loss itself. It and Into the Board are only
                // checked after Enter is pressed and 1.5 seconds have run.
                Assert.False(awards.IsAwardUnlocked(awards.Awards["AwardToughCookieAward"]));
                game.Press(Keys.Enter);
                game.Run(1.5);
                AssertAnnounced(awards, "AwardToughCookieAward");
                AssertAnnounced(awards, "AwardIntoTheBoardAward");
            });
        }

        [Fact]
        public void NurseAndSurgeonAwardsGoByDifficulty()
        {
            GameRunner.Run(game =>
            {
                game.RunOneFrame();
                ImmunogenAwardComponent awards = (ImmunogenAwardComponent)game.Services.GetService(typeof(ImmunogenAwardComponent));

                bool UnlocksAt(GameDifficulty difficulty, int kills, string key)
                {
                    // Each case must start with its award locked: the true result at Normal 75 is
                    // followed by a false one at Hard 75 for the same award.
                    awards.LoadUnlockedAwards(null, "nobody");
                    GameBoard board = new GameBoard(game, 1, 0);
                    board.Difficulty = difficulty;
                    board.Initialize();
                    Play.SetField(board, "isLevelScreenVisible", false);
                    Play.SetField(board, "virusesKilledInTotal", kills);
                    board.HandleCollisions(new GameTime());
                    return awards.IsAwardUnlocked(awards.Awards[key]);
                }

                // Registered Nurse unlocks at 75 kills on Normal but not on Hard, Surgeon at 35 on
                // Hard, and Student Nurse neither at 139 on Easy nor at 140 on Normal.
                Assert.False(UnlocksAt(GameDifficulty.Normal, 74, "AwardRegisteredNurseAward"));
                Assert.True(UnlocksAt(GameDifficulty.Normal, 75, "AwardRegisteredNurseAward"));
                Assert.False(UnlocksAt(GameDifficulty.Hard, 75, "AwardRegisteredNurseAward"));
                Assert.False(UnlocksAt(GameDifficulty.Hard, 34, "AwardSurgeonAward"));
                Assert.True(UnlocksAt(GameDifficulty.Hard, 35, "AwardSurgeonAward"));
                Assert.False(UnlocksAt(GameDifficulty.Easy, 139, "AwardStudentNurseAward"));
                Assert.False(UnlocksAt(GameDifficulty.Normal, 140, "AwardStudentNurseAward"));
            });
        }
    }
}
