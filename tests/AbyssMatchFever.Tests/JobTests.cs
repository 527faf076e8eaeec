/*
 * Runs each player-facing job end to end on the one shared game: starting a game, matching,
 * gravity after a match, automatic and manual reshuffle, pausing, losing on time, winning levels
 * in turn, and sounds. Each test first calls NewGame, then shapes the board with Layout and drives
 * input with Click and Step at chosen game times. It checks outcomes through sent messages,
 * private fields read by reflection, and pixels of a redrawn frame.
 */
using AbyssMatchFever.Engine;
using AbyssMatchFever.Engine.Menus;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace AbyssMatchFever.Tests
{
    /// <summary>
    /// One test a job, each through the engine that the game class created.
    /// </summary>
    [Collection("game")]
    public class JobTests
    {
        /// <summary>
        /// Texture names in the form the game gives loaded content: the path under Content, with no
        /// extension and with backslash separators.
        /// </summary>
        const string Red = "Tiles\\Red", Blue = "Tiles\\Blue", Green = "Tiles\\Green";
        /// <summary>
        /// The colour the test expects at a board pixel when no tile is drawn there, as while the
        /// game is paused.
        /// </summary>
        static readonly Color Background = new Color(20, 30, 60);

        readonly GameFixture game;

        public JobTests(GameFixture game) => this.game = game;

        /// <summary>
        /// The first argument, as an int, of the last message sent with this title; it throws if
        /// none has been sent since Messages was last cleared.
        /// </summary>
        int Last(string title) => (int)game.Sent(title).Last()[0];

        /// <summary>
        /// Reads a menu's private item list and returns the current value of each int text watcher
        /// in it, in list order, which is the order the expected arrays below follow.
        /// </summary>
        int[] Shown(string menu) => GameFixture.Field<List<IMenuItem>>(GameFixture.Field<object>(game.Engine, menu), "_menuItems")
            .OfType<TextWatcherMenuItem<int>>().Select(item => GameFixture.Field<int>(item, "_displayValue")).ToArray();

        [Fact]
        public void PlayStartsANewGameAtLevelOne()
        {
            game.NewGame();

            var level = game.Levels[0];
            // NewGame clears Messages before it presses play, so exactly one startnewgame and one
            // levelstarted must follow that press.
            Assert.Single(game.Sent("startnewgame"));
            Assert.Equal(1, Last("levelchanged"));
            Assert.Equal(level.TilePoints, Last("tilepointschanged"));
            Assert.Equal(level.TimeBonus, Last("timebonuschanged"));
            Assert.Equal(level.TimeLimit, Last("timechanged"));
            // Every slot must hold a tile, because the grouping below reads each slot's tile type.
            Assert.Equal(66, game.Slots.Values.Count(s => s.HasTile));
            // Each tile type, with its Tiles\ prefix cut and lowered, must be one of the level's
            // face tiles (Tiles\Red becomes red), and it must appear an even number of times so
            // that every tile has a partner.
            Assert.All(game.Slots.Values.GroupBy(s => s.Tile.TileType), type =>
            {
                Assert.Contains(type.Key.Substring("Tiles\\".Length).ToLower(), level.FaceTiles);
                Assert.Equal(0, type.Count() % 2);
            });
            Assert.Equal(GameState.ACTIVE, game.State);
            Assert.Equal(GameState.ACTIVE, (GameState)game.Sent("gamestatechanged").Last()[0]);
            Assert.Single(game.Sent("levelstarted"));

            // The status bar's own private fields must show the new game too: level 1, the full
            // time limit and no score.
            var bar = GameFixture.Field<object>(game.Engine, "_statusBar");
            Assert.Equal(1, GameFixture.Field<int>(bar, "_gameLvl"));
            Assert.Equal(level.TimeLimit, GameFixture.Field<int>(bar, "_timeRemaining"));
            Assert.Equal(0, GameFixture.Field<int>(bar, "_score"));
        }

        [Fact]
        public void TwoTilesOfOneTypeJoinedByAPathMatch()
        {
            game.NewGame();
            // The reds at (1,1) and (4,1) share row 1 with empty cells between them; blue and
            // green sit side by side at (1,3) and (2,3), with their partners far off at (8,4) and
            // (9,4).
            game.Layout((1, 1, Red), (4, 1, Red), (1, 3, Blue), (2, 3, Green), (8, 4, Blue), (9, 4, Green));

            // Selecting two tiles of different types must not match them: the first selection is
            // dropped, and only the second tile stays selected.
            game.ClickTile(1, 3);
            game.ClickTile(2, 3);
            game.Step();
            Assert.False(game.TileAt(1, 3).Selected);
            Assert.True(game.TileAt(2, 3).Selected);

            game.ClickTile(1, 1);
            game.Step();
            game.ClickTile(4, 1);
            game.Step();
            // The match turns both reds into puffs that stand in their slots, sends one
            // tilesmatched message and scores the level's tile points.
            Assert.IsAssignableFrom<IPoof>(game.TileAt(1, 1));
            Assert.IsAssignableFrom<IPoof>(game.TileAt(4, 1));
            Assert.Single(game.Sent("tilesmatched"));
            Assert.Equal(game.Levels[0].TilePoints, Last("scoreupdated"));
            // With 64-pixel tiles offset by 16, pixel (200,112) lies in cell (2,1), between the
            // reds: (200−16)/64 ≈ 2.9 and (112−16)/64 = 1.5. The frame is drawn over white, so
            // white means nothing is drawn there.
            Assert.Equal(Color.White, game.Pixel(200, 112));
            Assert.True(game.Slots[new Vector2(2, 3)].HasTile);

            // A puff is still there after a further 0.15 s of game time, and it is gone once
            // another 0.11 s (0.01 and 0.1) has passed.
            game.Step(0.15);
            Assert.IsAssignableFrom<IPoof>(game.TileAt(1, 1));
            game.Step(0.01);
            game.Step();
            Assert.False(game.Slots[new Vector2(1, 1)].HasTile);
            Assert.False(game.Slots[new Vector2(4, 1)].HasTile);
        }

        [Fact]
        public void TilesSlideIntoEmptyCellsByEachLevelsGravityMap()
        {
            game.NewGame();
            for (int level = 2; level <= game.Levels.Length; level++)
            {
                game.WinLevel();
                game.Click(GameFixture.PlayButton);
                var map = game.Levels[level - 1].GetGravityMap();
                // Every slot's gravity must be the direction that the level's map gives for its
                // position.
                Assert.All(game.Slots.Values, s => Assert.Equal(map.GetDirection(s.Position), s.Gravity));

                // Deal a pair into (2,2) and (3,2), where each map has tiles that fall into the gap.
                var partner = game.Slots.Values.First(s => s.Position != new Vector2(2, 2) && s.Tile.TileType == game.TileAt(2, 2).TileType);
                // Swapping this partner's tile with the one at (3,2) puts a pair of one type at
                // (2,2) and (3,2) and keeps the count of each type unchanged.
                var partnerTile = partner.Tile;
                partner.SetTile(game.TileAt(3, 2));
                game.Slots[new Vector2(3, 2)].SetTile(partnerTile);
                game.Match(2, 2, 3, 2);

                // The test expects 64 tiles left, two fewer than the 66 that level one deals.
                Assert.Equal(64, game.Slots.Values.Count(s => s.HasTile));
                Assert.All(game.Slots.Values.Where(s => s.HasTile), s =>
                {
                    // No tile may rest with an empty board cell in its gravity direction: a tile
                    // at (3,1) whose slot falls DOWN needs (3,2) filled. A cell off the board
                    // counts as a wall, and NONE gives a zero step, so the tile's own filled cell
                    // is checked and passes.
                    var to = s.Position + (s.Gravity switch
                    {
                        GravityDirection.UP => new Vector2(0, -1),
                        GravityDirection.RIGHT => new Vector2(1, 0),
                        GravityDirection.DOWN => new Vector2(0, 1),
                        GravityDirection.LEFT => new Vector2(-1, 0),
                        _ => Vector2.Zero
                    });
                    Assert.True(!game.Slots.ContainsKey(to) || game.Slots[to].HasTile);
                });
            }
        }

        [Fact]
        public void TheBoardReshufflesUntilAPairCanBeMatched()
        {
            game.NewGame();
            // Two red tiles, each walled in by tiles of kinds that have no partner.
            game.Layout((0, 0, Blue), (1, 0, Blue),
                (5, 2, Red), (4, 2, "SupriseTiles\\Redb"), (6, 2, "SupriseTiles\\Greenb"), (5, 1, "SupriseTiles\\Blueb"), (5, 3, "SupriseTiles\\Yellowb"),
                (8, 3, Red), (7, 3, "SupriseTiles\\Purpleb"), (9, 3, "SupriseTiles\\Orangeb"), (8, 2, Green), (8, 4, "Tiles\\Yellow"));
            game.Messages.Clear();

            // Matching the blue pair leaves two reds, each walled in on all four sides by tiles
            // whose types have no partner, so no pair can be joined and the board must reshuffle
            // itself.
            game.Match(0, 0, 1, 0);

            Assert.NotEmpty(game.Messages.Where(m => m.From == "gameboard" && m.Title == "reshuffle"));
            // The private CheckForValidMoves, called by reflection, must find a matchable pair on
            // the reshuffled board.
            Assert.True((bool)game.Board.GetType().GetMethod("CheckForValidMoves", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(game.Board, null));
        }

        [Fact]
        public void ReshuffleDealsTheSameTilesIntoTheSameCellsUntilItIsTurnedOff()
        {
            game.NewGame();
            game.Layout((0, 0, Red), (5, 3, Red), (2, 4, Blue), (10, 5, Blue), (7, 1, Green), (3, 3, Green));
            // The occupied slots, with their tiles kept in a separate list, because a reshuffle
            // may put different tiles into the same slot objects.
            var before = game.Slots.Values.Where(s => s.HasTile).ToList();
            var tiles = before.Select(s => s.Tile).ToList();
            game.Messages.Clear();

            game.Click(GameFixture.ReshuffleButton);
            Assert.Single(game.Sent("reshuffle"));
            // A reshuffle keeps the same slots occupied, in the same order, and the same set of
            // tiles on the board; sorting by hash code compares which tiles are there, not where
            // they are.
            Assert.Equal(before, game.Slots.Values.Where(s => s.HasTile));
            Assert.Equal(tiles.OrderBy(t => t.GetHashCode()), before.Select(s => s.Tile).OrderBy(t => t.GetHashCode()));
            // Each tile is placed at its slot position times 64 plus 16 on both axes, so slot
            // (5,3) gives (336,208).
            Assert.All(before, s => Assert.Equal(s.Position * 64 + new Vector2(16), s.Tile.Position));

            // Six presses in one game send only five reshuffle messages.
            for (int i = 0; i < 5; i++)
                game.Click(GameFixture.ReshuffleButton);
            Assert.Equal(5, game.Sent("reshuffle").Count());

            // In a new game the first press sends a reshuffle again, but after a match in that
            // game the button sends none.
            game.NewGame();
            game.Click(GameFixture.ReshuffleButton);
            Assert.Single(game.Sent("reshuffle"));

            game.Layout((0, 0, Red), (1, 0, Red), (5, 3, Blue), (6, 3, Blue));
            game.Match(0, 0, 1, 0);
            game.Messages.Clear();
            game.Click(GameFixture.ReshuffleButton);
            Assert.Empty(game.Sent("reshuffle"));
        }

        [Fact]
        public void PauseHidesTheTilesAndStopsTheClock()
        {
            game.NewGame();
            // A second of play passes so that the tiles are drawn; pixel (48,48) lies in cell
            // (0,0), since (48−16)/64 = 0.5.
            game.Step();
            game.Step(1);
            Assert.NotEqual(Background, game.Pixel(48, 48));

            // Pressing play during a game pauses it; the button pixel at (768,32) must show one
            // colour at once and another after five seconds.
            game.Click(GameFixture.PlayButton);
            Assert.Equal(GameState.PAUSED, game.State);
            Assert.Equal(new Color(20, 100, 30), game.Pixel(768, 32));
            var elapsed = GameFixture.Field<TimeSpan?>(game.Board, "_timeElapsed");
            // While the game is paused, five seconds must leave the board's elapsed time unchanged
            // and the tiles hidden.
            game.Step(5);
            Assert.Equal(elapsed, GameFixture.Field<TimeSpan?>(game.Board, "_timeElapsed"));
            Assert.Equal(Background, game.Pixel(48, 48));
            Assert.Equal(new Color(40, 160, 60), game.Pixel(768, 32));

            game.Click(GameFixture.PlayButton);
            Assert.Equal(GameState.ACTIVE, game.State);
            Assert.NotEqual(Background, game.Pixel(48, 48));
            // After the game resumes, a one-second step adds exactly one second to the elapsed
            // time.
            game.Step(1);
            Assert.Equal(elapsed + TimeSpan.FromSeconds(1), GameFixture.Field<TimeSpan?>(game.Board, "_timeElapsed"));
        }

        [Fact]
        public void RunningOutOfTimeEndsTheGame()
        {
            game.NewGame();
            var limit = game.Levels[0].TimeLimit;
            // One matched pair earns the level's tile points before the clock runs out.
            game.Layout((0, 0, Red), (1, 0, Red), (5, 3, Blue), (6, 3, Blue));
            game.Match(0, 0, 1, 0);
            for (int i = 0; i < 6; i++)
                game.Step(0.5);
            // The time messages count down in whole seconds: the starting limit, then three more
            // across these steps.
            Assert.Equal(new[] { limit, limit - 1, limit - 2, limit - 3 }, game.Sent("timechanged").Select(a => (int)a[0]));

            // A step as long as the whole limit ends the game as a loss and shows the end-game
            // menu.
            game.Step(limit);
            Assert.Equal(GameState.OVER, game.State);
            Assert.Equal(GameOverState.LOSE, ((GameOverArgs)game.Sent("gameover").Single()[0]).GameOverState);
            Assert.True(GameFixture.Field<GameObject>(game.Engine, "_endGameMenu").Visible);
            var points = game.Levels[0].TilePoints;
            // The end-game menu's four watched values, in order, must be the match's tile points,
            // zero, and the tile points twice.
            Assert.Equal(new[] { points, 0, points, points }, Shown("_endGameMenu"));

            game.Messages.Clear();
            // Play after a loss starts a new game at level 1 with a score of 0 and hides the
            // end-game menu.
            game.Click(GameFixture.PlayButton);
            Assert.Single(game.Sent("startnewgame"));
            Assert.Equal(1, Last("levelchanged"));
            Assert.Equal(0, (int)game.Sent("scoreupdated").Single()[0]);
            Assert.False(GameFixture.Field<GameObject>(game.Engine, "_endGameMenu").Visible);
        }

        [Fact]
        public void AnEmptyBoardWinsTheLevelAndPlayStartsTheNext()
        {
            game.NewGame();
            game.Step();
            // 20.2 s of play pass before level one is won, so its bonus is less than a full one.
            game.Step(20.2);
            var total = 0;
            for (int level = 1; level <= game.Levels.Length; level++)
            {
                var options = game.Levels[level - 1];
                // A null elapsed time counts as zero.
                var elapsed = GameFixture.Field<TimeSpan?>(game.Board, "_timeElapsed") ?? TimeSpan.Zero;
                // The bonus is the level's time bonus for each whole second left, counting 0.3 s
                // more than the elapsed time read here. With a 60 s limit, 20.2 s elapsed and a
                // bonus of 10, that is 10 × (int)(60 − 20.5) = 390.
                var bonus = options.TimeBonus * (int)(options.TimeLimit - (elapsed.TotalSeconds + 0.3));
                total += options.TilePoints + bonus;

                game.WinLevel();

                Assert.Equal(GameOverState.WIN, ((GameOverArgs)game.Sent("gameover").Last()[0]).GameOverState);
                Assert.True(GameFixture.Field<GameObject>(game.Engine, "_endLevelMenu").Visible);
                // The end-level menu shows the level, the tile points of its one match, the bonus,
                // their sum and the running total.
                Assert.Equal(new[] { level, options.TilePoints, bonus, options.TilePoints + bonus, total }, Shown("_endLevelMenu"));

                game.Click(GameFixture.PlayButton);
                // Play after a win moves to the next level and wraps after the last: with 3
                // levels, 3 % 3 + 1 = 1.
                Assert.Equal(level % game.Levels.Length + 1, Last("levelchanged"));
                Assert.False(GameFixture.Field<GameObject>(game.Engine, "_endLevelMenu").Visible);
            }
            // The status bar's score must equal the sum of every level's points and bonus.
            Assert.Equal(total, GameFixture.Field<int>(GameFixture.Field<object>(game.Engine, "_statusBar"), "_score"));
        }

        [Fact]
        public void EachSoundPlaysByNameFromTheContent()
        {
            game.NewGame();
            // SoundsPlayed returns the sounds that start during its action; the pause, play and
            // reshuffle presses each start the button sound.
            Assert.Equal(new[] { "Sounds\\Btn01" }, game.SoundsPlayed(() => game.Click(GameFixture.PlayButton)));
            Assert.Equal(new[] { "Sounds\\Btn01" }, game.SoundsPlayed(() => game.Click(GameFixture.PlayButton)));
            Assert.Equal(new[] { "Sounds\\Btn01" }, game.SoundsPlayed(() => game.Click(GameFixture.ReshuffleButton)));
            // Winning starts the match sound, then the win sound.
            Assert.Equal(new[] { "Sounds\\Match01", "Sounds\\Win01" }, game.SoundsPlayed(game.WinLevel));
            game.Click(GameFixture.PlayButton);
            game.Step();
            // Play has started the next level, and one long step runs its time out, which starts
            // the lose sound.
            Assert.Equal(new[] { "Sounds\\Lose01" }, game.SoundsPlayed(() => game.Step(1000)));
        }
    }
}
