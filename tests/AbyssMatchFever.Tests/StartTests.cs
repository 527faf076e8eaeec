/*
 * Smoke test that checks the shared game fixture loaded five levels, a tile and a "b" surprise
 * tile texture for each of six colours, and a font, then samples two pixels of the drawn frame.
 */
using AbyssMatchFever.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace AbyssMatchFever.Tests
{
    /// <summary>
    /// xUnit runs tests in the same named collection one at a time rather than in parallel.
    /// </summary>
    [Collection("game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture game) => this.game = game;

        [Fact]
        public void TheGameStartsWithItsContentAndDrawsAFrame()
        {
            Assert.Equal(5, game.Levels.Length);
            Assert.Equal("GravityMapFullMap", game.Levels[4].GravityMapType);
            foreach (var colour in new[] { "Red", "Green", "Blue", "Yellow", "Purple", "Orange" })
            {
                Assert.NotNull(game.Engine.GetTexture("Tiles\\" + colour));
                Assert.NotNull(game.Engine.GetTexture("SupriseTiles\\" + colour + "b"));
            }
            Assert.NotNull(GameFixture.Field<SpriteFont>(game.Engine, "_font"));

            // Pixel (4, 4) must be RGB 20, 30, 60, and (700, 470) must be dark gray.
            Assert.Equal(new Color(20, 30, 60), game.Pixel(4, 4));
            Assert.Equal(Color.DarkGray, game.Pixel(700, 470));
        }
    }
}
