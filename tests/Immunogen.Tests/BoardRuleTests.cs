/*
 * Checks the board's level rules: how many kills a level needs and how fast viruses fall, for each
 * difficulty and level, how many capsule and virus pairs a level brings, and how a kill's score
 * depends on height. The first two tests build boards directly through Board. The score test plays
 * through the menus with Play.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Immunogen.Actors;
using Immunogen.Layers;
using Xunit;

namespace Immunogen.Tests
{
    public class BoardRuleTests
    {
        /// <summary>
        /// Builds a board outside any screen. Difficulty is set before Initialize because the kill
        /// target and speed read back below depend on it.
        /// </summary>
        static GameBoard Board(TestGame game, GameDifficulty difficulty, int level)
        {
            GameBoard board = new GameBoard(game, level, 0);
            board.Difficulty = difficulty;
            board.Initialize();
            return board;
        }

        [Fact]
        public void KillsNeededAndSpeedGoByDifficultyAndLevel()
        {
            GameRunner.Run(game =>
            {
                game.RunOneFrame();

                // (difficulty + 1) * 10 + (level - 1) kills, at most 100; speed 1 + difficulty.
                GameBoard easy = Board(game, GameDifficulty.Easy, 1);
                // Easy is 0, so level 1 needs (0 + 1) * 10 + 0 = 10.
                Assert.Equal(10, Play.Field<int>(easy, "virusesNeededToKillInLevel"));
                Assert.Equal(1f, Play.Field<float>(easy, "virusSpeed"));
                GameBoard normal = Board(game, GameDifficulty.Normal, 3);
                // Normal at level 3: (1 + 1) * 10 + 2 = 22.
                Assert.Equal(22, Play.Field<int>(normal, "virusesNeededToKillInLevel"));
                Assert.Equal(2f, Play.Field<float>(normal, "virusSpeed"));
                GameBoard hard = Board(game, GameDifficulty.Hard, 80);
                // Hard at level 80: (2 + 1) * 10 + 79 = 109, which the cap brings down to 100.
                Assert.Equal(100, Play.Field<int>(hard, "virusesNeededToKillInLevel"));
                Assert.Equal(3f, Play.Field<float>(hard, "virusSpeed"));
            });
        }

        [Fact]
        public void EachLevelBandAddsACapsuleAndAVirusPairedWithIt()
        {
            GameRunner.Run(game =>
            {
                game.RunOneFrame();
                // Each pair is a level and the capsule and virus count expected there: 4 at level
                // 4, 5 at level 5, 6 at level 14, 11 at level 39 and 12 at level 60.
                foreach (int[] levelAndCount in new[] { new[] { 4, 4 }, new[] { 5, 5 }, new[] { 14, 6 }, new[] { 39, 11 }, new[] { 60, 12 } })
                {
                    GameBoard board = Board(game, GameDifficulty.Easy, levelAndCount[0]);
                    Assert.Equal(levelAndCount[1], board.Capsules.Count);
                    Assert.Equal(levelAndCount[1], board.Viruses.Count);
                    // The sorted capsule numbers must equal the sorted virus numbers, so every
                    // virus has exactly one capsule it matches.
                    Assert.Equal(board.Capsules.Select(c => c.CapsuleNumber).OrderBy(n => n), board.Viruses.Select(v => v.CapsuleNumber).OrderBy(n => n));
                }
            });
        }

        [Fact]
        public void ScoreGoesByHeightBetween100And300()
        {
            GameRunner.Run(game =>
            {
                Play play = new Play(game, GameDifficulty.Easy);
                // Above the board a kill scores the 300 ceiling. Near the bottom it scores the 100
                // floor, which brings the total to 400.
                play.Kill(play.Virus(300, -80));
                Assert.Equal(300, play.Board.Score);
                play.Kill(play.Virus(300, 610));
                Assert.Equal(400, play.Board.Score);
            });
        }
    }
}
