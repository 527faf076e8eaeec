/*
 * Checks the Full Screen checkbox in two ways. On the shared game, a click at a screen point must
 * send fullscreenoff or fullscreenon from fullscreenToggle and switch the graphics manager to
 * match. On a bare engine laid out for 1600x960, a checkbox built directly must take a click on
 * its text at doubled coordinates. It uses the font it reads from the shared engine.
 */
using AbyssMatchFever.Engine;
using AbyssMatchFever.Engine.EventArgs;
using AbyssMatchFever.Engine.Menus;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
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
            // Clearing the shared list keeps messages from earlier tests out of the lookups below.
            game.Messages.Clear();

            // The game starts full screen, so the first click at (20,135) turns it off and the
            // next one turns it back on.
            game.Click(new Point(20, 135));
            Assert.Equal("fullscreenoff", game.Messages.Last(m => m.From == "fullscreenToggle").Title);
            Assert.False(graphics.IsFullScreen);

            game.Step(0.3);
            game.Click(new Point(20, 135));
            Assert.Equal("fullscreenon", game.Messages.Last(m => m.From == "fullscreenToggle").Title);
            Assert.True(graphics.IsFullScreen);
            // Leaving full screen and returning to it keeps the back buffer 800 pixels wide.
            Assert.Equal(800, game.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
        }

        [Fact]
        public void TheCheckboxTakesClicksOnItsTextAsDrawnOnAScaledScreen()
        {
            var engine = GameFixture.EngineFor(1600, 960);
            var titles = new List<string>();
            engine.OnMessage += m => titles.Add(m.Title);
            var checkbox = new TextCheckbox(engine);
            checkbox.Initialize("Full Screen", GameFixture.Field<SpriteFont>(game.Engine, "_font"), true,
                new MessageDescription { Title = "fullscreenon" }, new MessageDescription { Title = "fullscreenoff" });
            checkbox.SetPosition(15, 128, 128);

            // Tiles are 128 pixels at 1600x960 against 64 at 800x480, so (40,270) is the native
            // (20,135) doubled. The checkbox was set up with true, so this one click must send
            // only its off message.
            checkbox.Click(new TouchEvent { Location = new Vector2(40, 270), GameTime = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.Zero) });

            Assert.Equal(new[] { "fullscreenoff" }, titles);
        }
    }
}
