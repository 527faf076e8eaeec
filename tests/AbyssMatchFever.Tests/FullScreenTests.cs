using Microsoft.Xna.Framework;
using System.Linq;
using Xunit;

namespace AbyssMatchFever.Tests
{
    [Collection("game")]
    public class FullScreenTests
    {
        readonly GameFixture game;

        public FullScreenTests(GameFixture game) => this.game = game;

        [Fact]
        public void TheFullScreenCheckboxTogglesFullScreen()
        {
            var graphics = (GraphicsDeviceManager)game.Game.Services.GetService(typeof(IGraphicsDeviceManager));
            Assert.True(graphics.IsFullScreen);
            game.Messages.Clear();

            game.Click(new Point(20, 135));
            Assert.Equal("fullscreenoff", game.Messages.Last(m => m.From == "fullscreenToggle").Title);
            Assert.False(graphics.IsFullScreen);

            game.Step(0.3);
            game.Click(new Point(20, 135));
            Assert.Equal("fullscreenon", game.Messages.Last(m => m.From == "fullscreenToggle").Title);
            Assert.True(graphics.IsFullScreen);
            Assert.Equal(800, game.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
        }
    }
}
