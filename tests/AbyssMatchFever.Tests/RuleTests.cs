/*
 * Checks the smaller rules beneath the jobs: which paths join a pair, how gravity maps answer and
 * how level options build them, and how the viewport scales. It also covers how menus draw, how
 * text watchers filter messages, what the board and slots refuse, which button presses count, and
 * how the tile factory reuses tiles. Some tests use the shared game; others build a bare engine
 * with GameFixture.EngineFor and borrow the shared engine's font and textures.
 */
using AbyssMatchFever.Engine;
using AbyssMatchFever.Engine.EventArgs;
using AbyssMatchFever.Engine.GameBoard;
using AbyssMatchFever.Engine.Menus;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;
using static AbyssMatchFever.Engine.GravityDirection;

namespace AbyssMatchFever.Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    [Collection("game")]
    public class RuleTests
    {
        readonly GameFixture game;

        public RuleTests(GameFixture game) => this.game = game;

        /// <summary>
        /// Two red tiles at the first two cells, other tiles ("G") in the way, and a free blue pair
        /// in a corner so that the board keeps a move.
        /// </summary>
        [Theory]
        [InlineData("1,1 5,1", true)]
        [InlineData("1,1 4,3", true)]
        [InlineData("1,1 4,3 G4,1 G1,3", true)]
        [InlineData("1,1 3,3 G2,1 G1,2 G2,3 G3,2", false)]
        [InlineData("1,2 5,2 G3,2 G1,1 G1,3 G5,1 G5,3", false)]
        [InlineData("2,0 8,0 G5,0 G2,1 G8,1", true)]
        public void APathTakesAtMostTwoTurnsThroughEmptyCells(string layout, bool matches)
        {
            // Each token is a cell "x,y", prefixed G for a green tile, so "G4,1" gives (4,1); the
            // first two tokens are the red pair that the test tries to match.
            var cells = layout.Split(' ').Select(c => c.TrimStart('G').Split(',').Select(int.Parse).ToArray()).ToArray();
            var tiles = layout.Split(' ').Select((c, i) => (cells[i][0], cells[i][1], c[0] == 'G' ? "Tiles\\Green" : "Tiles\\Red"));
            game.NewGame();
            game.Layout(tiles.Concat(new[] { (9, 5, "Tiles\\Blue"), (10, 5, "Tiles\\Blue") }).ToArray());

            // In "1,2 5,2 G3,2 …" the reds' only open sides are (0,2) and (6,2), which face away
            // from each other, so no two-turn route joins them. In "2,0 8,0 G5,0 G2,1 G8,1" the
            // only two-turn route runs along the row above the board, and the pair still matches.
            game.Match(cells[0][0], cells[0][1], cells[1][0], cells[1][1]);

            // A match empties the first red's cell, so an empty cell means the pair was joined.
            Assert.Equal(matches, !game.Slots[new Vector2(cells[0][0], cells[0][1])].HasTile);
        }

        [Fact]
        public void GravityMapsAnswerNoneOutsideTheirRange()
        {
            // A column map gives one direction per x, for any y; an x outside the array, whether
            // negative or past the end, gives NONE. A row map does the same per y.
            var columns = new GravityMapColumnDirection(new[] { UP, RIGHT });
            Assert.Equal(RIGHT, columns.GetDirection(new Vector2(1, 9)));
            Assert.Equal(NONE, columns.GetDirection(new Vector2(2, 0)));
            Assert.Equal(NONE, columns.GetDirection(new Vector2(-1, 0)));

            var rows = new GravityMapRowDirection(new[] { UP, LEFT });
            Assert.Equal(LEFT, rows.GetDirection(new Vector2(9, 1)));
            Assert.Equal(NONE, rows.GetDirection(new Vector2(0, 2)));

            // A full map's outer array is indexed by x and its inner arrays by y: (0,1) asks {UP}
            // for index 1, which is out of range, so NONE, while (1,1) reads LEFT.
            var cells = new GravityMapFullMap(new[] { new[] { UP }, new[] { DOWN, LEFT } });
            Assert.Equal(LEFT, cells.GetDirection(new Vector2(1, 1)));
            Assert.Equal(NONE, cells.GetDirection(new Vector2(0, 1)));
            Assert.Equal(NONE, cells.GetDirection(new Vector2(2, 0)));

            // A single-direction map gives its direction for any cell, even one off the board.
            Assert.Equal(DOWN, new GravityMapSingleDirection(DOWN).GetDirection(new Vector2(-5, 50)));
        }

        [Theory]
        [InlineData("gravitymapSingleDirection", "left", 3, 1, LEFT)]
        [InlineData("GravityMapColumnDirection", "[\"UP\",\"DOWN\"]", 1, 0, DOWN)]
        [InlineData("GRAVITYMAPROWDIRECTION", "[\"UP\",\"RIGHT\"]", 0, 1, RIGHT)]
        [InlineData("gravitymapfullmap", "[[\"UP\"],[\"UP\",\"LEFT\"]]", 1, 1, LEFT)]
        public void LevelOptionsReadEachGravityMapTypeInAnyCase(string type, string description, int x, int y, GravityDirection expected)
        {
            // Type names match in any case. A single direction is a bare name; the other maps take
            // JSON arrays of names, nested outer by x for the full map.
            var options = new LevelOptions { GravityMapType = type, GravityMapDescription = description };
            Assert.Equal(expected, options.GetGravityMap().GetDirection(new Vector2(x, y)));
        }

        [Fact]
        public void LevelOptionsRefuseAnUnknownGravityMapType()
        {
            var options = new LevelOptions { GravityMapType = "GravityMapDiagonal", GravityMapDescription = "UP" };
            // Assert.Throws wants the exact type, so an unknown type name must raise a plain
            // Exception.
            Assert.Throws<Exception>(() => options.GetGravityMap());
        }

        /// <summary>
        /// Tile size is 64 times the smaller of width/800 and height/480, and each offset is 16
        /// times that scale plus half the space left over. At 1600x480 the scale is 1, so the
        /// horizontal offset is 16 + (1600 − 800)/2 = 416.
        /// </summary>
        [Theory]
        [InlineData(800, 480, 64, 16, 16)]
        [InlineData(1600, 960, 128, 32, 32)]
        [InlineData(1600, 480, 64, 416, 16)]
        [InlineData(800, 960, 64, 16, 256)]
        public void TheViewportScalesByTheSmallerRatioAndCentresTheBoard(int width, int height, int tileSize, int horizontalOffset, int verticalOffset)
        {
            // EngineFor builds the engine without its constructor and runs only the private
            // CalculateViewPort.
            var engine = GameFixture.EngineFor(width, height);
            Assert.Equal(tileSize, engine.TileSize);
            Assert.Equal(horizontalOffset, engine.HorizontalOffset);
            Assert.Equal(verticalOffset, engine.VerticalOffset);
        }

        /// <summary>
        /// On a screen of half the native size, a menu with a margin draws its background around
        /// its items, and the items at screen pixels; a menu with no background draws too.
        /// </summary>
        [Fact]
        public void AMenuDrawsItsItemsOnItsBackgroundOnAScaledScreen()
        {
            // 400x240 is half of 800x480, so the tile size here is 32.
            var engine = GameFixture.EngineFor(400, 240);
            var item = new TextMenuItem(engine);
            var menu = new VerticalInGameMenu(engine);
            var bare = new VerticalInGameMenu(engine);
            foreach (var part in new GameObject[] { menu, bare, item })
                part.SystemSetup();
            item.Initialize(GameFixture.Field<SpriteFont>(game.Engine, "_font"), "Game Over");
            // The first menu gets a margin of 10, the Menu texture as its background and the one
            // text item; the bare menu gets only a width.
            menu.Initialize(new object[] { new Dictionary<string, object> { { "tileWidth", 4 }, { "margin", 10 }, { "backgroundTexture", game.Engine.GetTexture("Menu") }, { "items", new List<IMenuItem> { item } } } });
            bare.Initialize(new object[] { new Dictionary<string, object> { { "tileWidth", 4 } } });

            var frame = game.Frame(engine);

            // Ink is every pixel whose red channel is below 128, which both the white clear and
            // BlanchedAlmond stay above; pixel i lies at (i % 800, i / 800).
            var ink = Enumerable.Range(0, frame.Length).Where(i => frame[i].R < 128).Select(i => new Point(i % 800, i / 800)).ToList();
            // Pixels of exactly BlanchedAlmond are taken as the drawn menu background.
            var back = Enumerable.Range(0, frame.Length).Where(i => frame[i] == Color.BlanchedAlmond).Select(i => new Point(i % 800, i / 800)).ToList();
            // The box spans the extremes of the background pixels, but its size is their
            // difference, so Contains leaves out the last column and row.
            var drawn = new Rectangle(back.Min(p => p.X), back.Min(p => p.Y), back.Max(p => p.X) - back.Min(p => p.X), back.Max(p => p.Y) - back.Min(p => p.Y));
            Assert.NotEmpty(ink);
            // At least one dark pixel must exist, and every one must fall inside that box.
            Assert.All(ink, p => Assert.True(drawn.Contains(p), p + " lies outside " + drawn));
        }

        [Fact]
        public void ATextWatcherShowsOnlyTheMessageItWatches()
        {
            var item = new TextWatcherMenuItem<int>(game.Engine);
            // This watcher matches From a, To b and Title t, and it shows argument 1 of a matching
            // message, so Args {1, 2} gives 2.
            item.Initialize(GameFixture.Field<SpriteFont>(game.Engine, "_font"), "{0}", new MessageDescription { From = "a", To = "b", Title = "t", Ordinal = 1 });
            Func<int> shown = () => GameFixture.Field<int>(item, "_displayValue");

            item.Message(new MessagesArgs { From = "a", To = "b", Title = "t", Args = new object[] { 1, 2 } });
            Assert.Equal(2, shown());
            // A different sender, receiver or title is ignored, and so is a message too short to
            // have argument 1.
            item.Message(new MessagesArgs { From = "x", To = "b", Title = "t", Args = new object[] { 1, 3 } });
            item.Message(new MessagesArgs { From = "a", To = "x", Title = "t", Args = new object[] { 1, 3 } });
            item.Message(new MessagesArgs { From = "a", To = "b", Title = "x", Args = new object[] { 1, 3 } });
            item.Message(new MessagesArgs { From = "a", To = "b", Title = "t", Args = new object[] { 3 } });
            Assert.Equal(2, shown());

            var anyone = new TextWatcherMenuItem<int>(game.Engine);
            // With only Title set, a message from any sender to any receiver is shown, here its
            // single argument 4.
            anyone.Initialize(GameFixture.Field<SpriteFont>(game.Engine, "_font"), "{0}", new MessageDescription { Title = "t" });
            anyone.Message(new MessagesArgs { From = "x", To = "y", Title = "t", Args = new object[] { 4 } });
            Assert.Equal(4, GameFixture.Field<int>(anyone, "_displayValue"));
        }

        [Fact]
        public void TheBoardAndItsSlotsRefuseWhatTheyCannotHold()
        {
            var textures = new List<Texture2D> { game.Engine.GetTexture("Tiles\\Red") };
            // An 11 by 5 board with one texture and an 11 by 6 board with no textures are both
            // refused with ArgumentException, and a slot refuses a null tile.
            Assert.Throws<ArgumentException>(() => new GameBoard(game.Engine, 11, 5, textures));
            Assert.Throws<ArgumentException>(() => new GameBoard(game.Engine, 11, 6, new List<Texture2D>()));
            Assert.Throws<ArgumentNullException>(() => new TileSlot(game.Engine, Vector2.Zero).SetTile(null));
        }

        [Fact]
        public void ButtonsTakeANewPressOnlyAfterAQuarterSecond()
        {
            game.NewGame();
            game.Messages.Clear();

            // The presses come 0.3, 0.2, 0.1, 0.2 and 0.2 s of game time apart; only the first,
            // second and fourth must send a clicked message, and the first pauses the game that
            // NewGame started.
            game.Click(GameFixture.PlayButton);
            game.Click(GameFixture.PlayButton, 0.2);
            game.Click(GameFixture.PlayButton, 0.1);
            game.Click(GameFixture.ReshuffleButton, 0.2);
            game.Click(GameFixture.ReshuffleButton, 0.2);

            Assert.Equal(new[] { "pauseclicked", "playclicked", "reshuffleclicked" }, game.Messages.Where(m => m.Title.EndsWith("clicked")).Select(m => m.Title));
        }

        [Fact]
        public void TheTileFactoryReusesOnlyStoppedTilesOfTheSameTexture()
        {
            // A destroyed red tile is handed back for the next red request but not for a blue one,
            // and a second red asked for while it is in use is a new tile.
            var factory = new TileFactory(game.Engine);
            var red = factory.CreateTile("Tiles\\Red");
            red.Destroy();

            var blue = factory.CreateTile("Tiles\\Blue");
            var reused = factory.CreateTile("Tiles\\Red");
            var another = factory.CreateTile("Tiles\\Red");

            Assert.NotSame(red, blue);
            Assert.Same(red, reused);
            Assert.NotSame(red, another);
            foreach (var tile in new[] { blue, reused, another })
                tile.Destroy();
        }
    }
}
