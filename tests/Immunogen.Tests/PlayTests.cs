/*
 * Drives the whole game through TestGame to check behaviour end to end: the menus, loading, the
 * level and memory screens, playing the board with the pad, the bonus capsule and syringes, the
 * end of a level, game over and the pause menu. Most tests begin with a Play, which walks to a
 * running board. Private board state is read or set by field name through Play.Field and
 * Play.SetField, so those names must match the board's fields. Time passes in seconds through
 * game.Run and in single frames through game.Step. Press gives one key or button press to the
 * focused screen.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using SolleRex.Animation;
using SolleRex.Component;
using SolleRex.Particle;
using Immunogen.Actors;
using Immunogen.Components;
using Immunogen.Layers;
using Immunogen.Particle;
using Immunogen.Screens;
using Xunit;

namespace Immunogen.Tests
{
    public class PlayTests
    {
        [Fact]
        public void ADifficultyLeadsThroughLoadingAndTheLevelScreensToTheBoard()
        {
            GameRunner.Run(game =>
            {
                game.ToMainMenu();
                game.Press(Keys.Enter);
                game.Run(1);
                // Two steps down the difficulty menu pick Hard, which the assertion on the board's
                // difficulty confirms.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                // Right after the choice the loading screen holds the focus. Within 1.5 s it gives
                // way to the game screen.
                Assert.IsType<LoadingScreen>(game.Focused);
                game.Run(1.5);

                // Assert.Single requires every other screen, title background included, to be gone
                // by now.
                ImmunogenGameScreen screen = Assert.IsType<ImmunogenGameScreen>(Assert.Single(game.Screens.GetScreens()));
                GameBoard board = screen.Components.OfType<GameBoard>().Single();
                Assert.Equal(GameDifficulty.Hard, board.Difficulty);
                Assert.Equal(1, board.Level);

                // "Level 1", then the memory screen until Enter, then "ready", then play.
                TextComponent levelScreenText = Play.Field<TextComponent>(board, "levelScreenText");
                Assert.Equal("Level 1", levelScreenText.Text);
                MemoryScreen memory = Play.Field<MemoryScreen>(board, "memoryScreen");
                // After 2.1 s the level text is done and the memory screen shows. Three seconds
                // more prove it waits for Enter and not for time.
                game.Run(2.1);
                Assert.True(memory.Visible);
                game.Run(3);
                Assert.True(memory.Visible);
                game.Press(Keys.Enter);
                Assert.False(memory.Visible);
                // The "Ready!" text is in place one frame after the memory screen closes.
                game.Step();
                Assert.Equal("Ready!", levelScreenText.Text);
                Assert.True(board.IsLevelScreenVisible);
                game.Run(2.1);
                Assert.False(board.IsLevelScreenVisible);
            });
        }

        [Fact]
        public void TheBoardIsPlayedWithThePad()
        {
            GameRunner.Run(game =>
            {
                Play play = new Play(game, GameDifficulty.Easy);

                // Viruses spawn at the top and fall.
                Virus virus = play.Virus(300, 100);
                game.Run(0.5);
                Assert.True(virus.Position.Y > 100);

                // The pointer moves with the D-pad and the left stick.
                Vector2 start = play.Pointer.Position;
                // One frame with the D-pad's right newly pressed moves the pointer 20 to the
                // right.
                play.Pad(new Buttons[0], Buttons.DPadRight);
                Assert.Equal(start.X + 20, play.Pointer.Position.X);
                game.Focused.HandleInput(TestGame.Pad(PlayerIndex.One));
                SolleRex.Input.InputState stick = new SolleRex.Input.InputState();
                // The stick's Y of 1 is up on the pad but lowers the pointer's Y by 20, because
                // screen Y grows downward.
                stick.CurrentGamePadStates[0] = new GamePadState(new Vector2(0, 1), Vector2.Zero, 0, 0, new Buttons[0]);
                game.Focused.HandleInput(stick);
                Assert.Equal(start.Y - 20, play.Pointer.Position.Y);

                // Its own capsule kills a virus, scoring by height: at y 300, 300 - 300 / 3.
                virus = play.Virus(300, 300);
                play.Kill(virus);
                Assert.True(virus.IsDead);
                Assert.DoesNotContain(virus, play.ActiveViruses);
                Assert.Equal(200, play.Board.Score);
                // The floating text shows the points of the kill just made.
                Assert.Equal("200", Play.Field<TextComponent>(play.Board, "floatingScoreText").Text);

                // Another capsule splits it in two.
                virus = play.Virus(300, 300);
                int count = play.ActiveViruses.Count;
                // Dropping a capsule whose number differs from the virus's adds one virus. The new
                // one, last in the list, carries the same capsule and virus numbers.
                play.Drop(play.OtherCapsule(virus), virus);
                Assert.Equal(count + 1, play.ActiveViruses.Count);
                Virus copy = play.ActiveViruses.Last();
                Assert.Equal(virus.CapsuleNumber, copy.CapsuleNumber);
                Assert.Equal(virus.VirusNumber, copy.VirusNumber);

                // A virus that gets out at the bottom costs a syringe.
                play.LetThrough(play.Virus());
                // The game starts with three syringes, so one virus getting through leaves two.
                Assert.Equal(2, play.LifeGauge.SyringeCount);
            });
        }

        [Fact]
        public void OnEvenLevelsABonusCapsuleGivesASyringeBackAndTheLastOneBeats()
        {
            GameRunner.Run(game =>
            {
                Play play = new Play(game, GameDifficulty.Easy);
                // The bonus capsule is there from the start. The board shows it only when every
                // condition below holds.
                Capsule bonus = Play.Field<Capsule>(play.Board, "bonusCapsule");

                // Not with all three syringes, nor on an odd level, nor before 20 seconds.
                play.Board.Level = 2;
                Play.SetField(play.Board, "elapsedBonusWaitTime", 25f);
                game.Step();
                Assert.False(bonus.Visible);
                // One syringe is now gone, but level 3 is odd, so the wait time still set to 25 s
                // is not enough.
                play.Board.Level = 3;
                play.LetThrough(play.Virus());
                game.Step();
                Assert.False(bonus.Visible);
                play.Board.Level = 2;
                // At 19.9 s nothing shows. A further 0.2 s crosses 20 s, and the capsule appears.
                Play.SetField(play.Board, "elapsedBonusWaitTime", 19.9f);
                game.Step();
                Assert.False(bonus.Visible);
                game.Run(0.2);
                Assert.True(bonus.Visible);

                game.Run(1.5);
                // The pointer is put 20 to the right of the capsule's position. A new press of A
                // there picks the capsule, hides it and refills the gauge to three.
                play.Pointer.Position = bonus.Position + new Vector2(20, 0);
                game.Step();
                play.Pad(new Buttons[0], Buttons.A);
                Assert.False(bonus.Visible);
                Assert.Equal(3, play.LifeGauge.SyringeCount);

                // The syringe animation plays up to its last frame, then stops.
                AnimatedSprite animation = Play.Field<AnimatedSprite>(play.Board, "bonus");
                int lastFrame = 0;
                // Stops after 120 frames at most. The frame last seen while playing must be the
                // final frame, so the animation neither stops early nor wraps around.
                for (int i = 0; i < 120 && animation.State == AnimationState.Playing; i++)
                {
                    lastFrame = Play.Field<int>(animation, "frame");
                    game.Step();
                }
                Assert.Equal(AnimationState.Stopped, animation.State);
                Assert.Equal(animation.FrameCount - 1, lastFrame);

                // Down to one syringe: the music gives way to the heartbeat.
                play.Pad(new[] { Buttons.A });
                // Two viruses through take three syringes down to one.
                play.LetThrough(play.Virus());
                play.LetThrough(play.Virus());
                Assert.Equal(1, play.LifeGauge.SyringeCount);
                Cue heartbeat = Play.Field<Cue>(play.Board, "heartbeatCue");
                Assert.True(heartbeat.IsPlaying);
                Assert.False(Play.Field<Cue>(play.Board, "backgroundMusicCue").IsPlaying);

                // Paused and resumed, the heartbeat goes on alone.
                game.Press(Keys.Escape);
                game.Press(Keys.Enter);
                Assert.False(play.Board.IsPaused);
                Assert.True(heartbeat.IsPlaying);
                Assert.False(Play.Field<Cue>(play.Board, "backgroundMusicCue").IsPlaying);
            });
        }

        [Fact]
        public void BloodCellsRiseFromTheWholeBottomEdge()
        {
            GameRunner.Run(game =>
            {
                Play play = new Play(game, GameDifficulty.Easy);
                BackgroundBloodParticleSystem blood = Play.Field<BackgroundBloodParticleSystem>(play.Board, "redBloodSystem");
                // The particle array is read from the system's private field, so every cell,
                // living or dead, can be checked.
                AnimatedParticle[] cells = Play.Field<AnimatedParticle[]>(blood, "particles");

                // A cell moves one frame a frame, and its sprite is drawn where it is.
                AnimatedParticle cell = cells.First(c => c.IsAlive && c.Position.Y > blood.TopLeft.Y + 100);
                float age = cell.Age;
                game.Step();
                // Age grows by exactly one frame's time, compared to 4 decimal places.
                Assert.Equal(age + (float)TestGame.Frame, cell.Age, 4);
                Assert.Equal(cell.Position, cell.Sprite.Position);

                // New cells come up anywhere along the bottom edge, the right quarter too.
                foreach (AnimatedParticle each in cells)
                {
                    // Every cell is killed and the active count zeroed. From here on, a living
                    // cell with age 0 is one spawned in that very frame.
                    each.IsAlive = false;
                }
                Play.SetField(blood, "activeParticles", 0);
                List<float> spawned = new List<float>();
                for (int i = 0; i < 300; i++)
                {
                    game.Step();
                    spawned.AddRange(cells.Where(c => c.IsAlive && c.Age == 0).Select(c => c.Position.X));
                }
                // 300 frames must produce at least 50 spawns. All of them must lie within the
                // system's horizontal bounds, and at least one must fall in the rightmost quarter
                // of its width.
                Assert.True(spawned.Count >= 50);
                Assert.All(spawned, x => Assert.InRange(x, blood.TopLeft.X, blood.BottomRight.X));
                Assert.Contains(spawned, x => x > blood.BottomRight.X - (blood.BottomRight.X - blood.TopLeft.X) / 4);
            });
        }

        [Fact]
        public void EnoughKillsEndTheLevel()
        {
            GameRunner.Run(game =>
            {
                Play play = new Play(game, GameDifficulty.Easy);

                // Level 1 on Easy needs ten kills.
                for (int i = 0; i < 9; i++)
                {
                    play.Kill(play.Virus());
                }
                // Nine kills out of ten leave the game screen focused.
                Assert.Same(play.Screen, game.Focused);
                play.Kill(play.Virus());

                // A trial ends there: the buy-now screen replaces the game.
                Assert.IsType<BuyNowScreen>(game.Focused);
                // A second later the game screen is hidden under the buy-now screen. The level has
                // not advanced yet.
                game.Run(1);
                Assert.Equal(SolleRex.Screen.GameScreenState.Hidden, play.Screen.ScreenState);
                Assert.Equal(1, play.Board.Level);

                // Bought, the game comes back paused and goes on with the next level and new music.
                Cue music = Play.Field<Cue>(play.Board, "backgroundMusicCue");
                // Leaving trial mode returns to the game within 0.1 s, with the pause menu
                // focused. Escape then resumes the game.
                Guide.IsTrialMode = false;
                game.Run(0.1);
                Assert.IsType<PauseMenuScreen>(game.Focused);
                game.Press(Keys.Escape);
                Assert.Equal(2, play.Board.Level);
                Assert.True(play.Board.IsLevelScreenVisible);
                Assert.NotSame(music, Play.Field<Cue>(play.Board, "backgroundMusicCue"));
            });
        }

        [Fact]
        public void LaterLevelsBringMoreCapsulesAndViruses()
        {
            GameRunner.Run(game =>
            {
                // Trial mode is off here, so ending a level goes straight to the next one without
                // the buy-now screen.
                Guide.IsTrialMode = false;
                Play play = new Play(game, GameDifficulty.Easy);
                play.Board.Level = 4;
                // The kill target was set for level 1 on Easy, which is ten. With nine kills
                // counted, one more ends level 4 and level 5 begins with five pairs.
                Play.SetField(play.Board, "virusesKilledInLevel", 9);
                play.Kill(play.Virus());

                Assert.Equal(5, play.Board.Level);
                Assert.Equal(5, play.Board.Capsules.Count);
                Assert.Equal(5, play.Board.Viruses.Count);
                play.PastLevelScreen();
                // The kill count starts again at zero for the new level.
                Assert.Equal(0, Play.Field<int>(play.Board, "virusesKilledInLevel"));
            });
        }

        [Fact]
        public void NoSyringesLeftEndTheGameAndTheScoreIsKept()
        {
            // This test makes its own games one after another, so the second starts with nothing
            // left over in memory from the first.
            GameRunner.Run(() =>
            {
                using (TestGame game = new TestGame())
                {
                    Play play = new Play(game, GameDifficulty.Normal);
                    // A kill at y 600 scores 300 - 600 / 3 = 100, the amount the high score table
                    // must keep.
                    play.Kill(play.Virus(300, 600));
                    // Three viruses through use up all three syringes and end the game.
                    for (int i = 0; i < 3; i++)
                    {
                        play.LetThrough(play.Virus());
                    }
                    Assert.True(play.Board.IsGameOver);
                    Assert.IsType<GameOverScreen>(game.Focused);

                    game.Press(Keys.Enter);
                    game.Run(1.5);
                    Assert.NotNull(game.Find<TitleBackgroundScreen>());
                    Assert.IsType<MainMenuScreen>(game.Focused);
                }

                // After a restart the high score table and the awards still have the game.
                using (TestGame game = new TestGame())
                {
                    game.ToMainMenu();
                    // Two steps down the main menu open the high score screen.
                    game.Press(Keys.Down);
                    game.Press(Keys.Down);
                    game.Press(Keys.Enter);
                    Assert.IsType<HighScoreScreen>(game.Focused);
                    // The table holds exactly one entry: this machine's user name with the 100
                    // points.
                    HighScore score = Assert.Single(((HighScoreComponent)game.Services.GetService(typeof(HighScoreComponent))).HighScores);
                    Assert.Equal(System.Environment.UserName, score.GamerTag);
                    Assert.Equal(100, score.Score);

                    game.Press(Keys.Escape);
                    // Escape returns to the main menu with the high scores entry still selected.
                    // One step down from there opens the awards.
                    game.Press(Keys.Down);
                    game.Press(Keys.Enter);
                    Assert.IsType<AwardScreen>(game.Focused);
                    ImmunogenAwardComponent awards = (ImmunogenAwardComponent)game.Services.GetService(typeof(ImmunogenAwardComponent));
                    // After that game one award is unlocked and the other is not.
                    Assert.True(awards.IsAwardUnlocked(awards.Awards["AwardIntoTheBoardAward"]));
                    Assert.False(awards.IsAwardUnlocked(awards.Awards["AwardOneForTheTeamAward"]));
                }
            });
        }

        [Fact]
        public void ThePauseMenuResumesShowsKillsAndControlsAndQuits()
        {
            GameRunner.Run(game =>
            {
                Play play = new Play(game, GameDifficulty.Easy);

                game.Press(Keys.Escape);
                Assert.IsType<PauseMenuScreen>(game.Focused);
                Assert.True(play.Board.IsPaused);
                game.Press(Keys.Enter);
                Assert.Same(play.Screen, game.Focused);
                Assert.False(play.Board.IsPaused);

                // So does a pad that was connected and is gone.
                SolleRex.Input.InputState unplugged = new SolleRex.Input.InputState();
                unplugged.GamePadWasConnected[0] = true;
                game.Focused.HandleInput(unplugged);
                Assert.IsType<PauseMenuScreen>(game.Focused);
                game.Press(Keys.Escape);
                Assert.Same(play.Screen, game.Focused);

                // Start pauses too; Kills shows the memory screen, continue goes back.
                game.Press(Buttons.Start);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                MemoryScreen memory = Assert.IsType<MemoryScreen>(game.Focused);
                Assert.True(memory.Visible);
                game.Press(Keys.Enter);
                Assert.IsType<PauseMenuScreen>(game.Focused);

                // Controls, and back.
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.IsType<ControlsScreen>(game.Focused);
                game.Press(Keys.Space);
                Assert.IsType<PauseMenuScreen>(game.Focused);

                // Quit, confirmed: back to the title and the main menu.
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.IsType<ConfirmMessageBox>(game.Focused);
                game.Run(0.5);
                game.Press(Keys.Enter);
                game.Run(1.5);
                // Quitting removes the game screen and brings the title background and main menu
                // back.
                Assert.Null(game.Find<ImmunogenGameScreen>());
                Assert.NotNull(game.Find<TitleBackgroundScreen>());
                Assert.IsType<MainMenuScreen>(game.Focused);
            });
        }
    }
}
