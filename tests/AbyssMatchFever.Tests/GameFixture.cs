using AbyssMatchFever.Engine;
using AbyssMatchFever.Engine.EventArgs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

namespace AbyssMatchFever.Tests
{
    /// <summary>
    /// One game for all tests (MonoGame's audio does not come back for a second game in a
    /// process), started for one frame, then driven through its engine with chosen game times.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public static readonly Point PlayButton = new Point(768, 32);
        public static readonly Point ReshuffleButton = new Point(768, 96);

        RenderTarget2D _target;
        SpriteBatch _batch;

        public AbyssMatchFeverGame Game { get; } = new AbyssMatchFeverGame();
        public AbyssMatchFeverEngine Engine => Game.Engine;
        public List<MessagesArgs> Messages { get; } = new List<MessagesArgs>();
        TimeSpan Now { get; set; }

        public GameFixture()
        {
            Game.RunOneFrame();
            Engine.OnMessage += Messages.Add;
        }

        public static T Field<T>(object obj, string name)
        {
            for (var type = obj.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                    return (T)field.GetValue(obj);
            }
            throw new MissingFieldException(obj.GetType().Name, name);
        }

        public object Board => Field<object>(Engine, "_gameBoard");
        public Dictionary<Vector2, ITileSlot> Slots => Field<Dictionary<Vector2, ITileSlot>>(Board, "_tileSlots");
        public ITile TileAt(int x, int y) => Slots[new Vector2(x, y)].Tile;
        public GameState State => Field<GameState>(Board, "_curGameState");
        public LevelOptions[] Levels => Field<LevelOptions[]>(Engine, "_levels");

        public IEnumerable<object[]> Sent(string title) => Messages.Where(m => m.Title == title).Select(m => m.Args);

        public void Step(double seconds = 0.1)
        {
            Now += TimeSpan.FromSeconds(seconds);
            Engine.Update(new GameTime(Now, TimeSpan.FromSeconds(seconds)));
        }

        /// <summary>
        /// A press at a screen point, raised through the engine's click event as a mouse press is,
        /// a chosen time after the previous one.
        /// </summary>
        public void Click(Point at, double after = 0.3)
        {
            Now += TimeSpan.FromSeconds(after);
            var click = typeof(AbyssMatchFeverEngine).GetField("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Engine) as ClickEvent;
            click(new TouchEvent { Location = at.ToVector2(), NativeLocation = at.ToVector2(), TouchState = TouchLocationState.Pressed, Presure = 1, GameTime = new GameTime(Now, TimeSpan.Zero) });
        }

        public void ClickTile(int x, int y) => Click(new Point(Engine.HorizontalOffset + x * Engine.TileSize + 40, Engine.VerticalOffset + y * Engine.TileSize + 40));

        /// <summary>
        /// Loses any game under way by running out its time, then presses play for a new one.
        /// </summary>
        public void NewGame()
        {
            while (Field<bool>(Engine, "_gameStarted"))
            {
                if (State != GameState.ACTIVE)
                    Click(PlayButton);
                Step();
                Step(10000);
            }
            Messages.Clear();
            Click(PlayButton);
        }

        /// <summary>
        /// Empties the board, then deals the given tiles into their cells.
        /// </summary>
        public void Layout(params (int x, int y, string texture)[] tiles)
        {
            foreach (var slot in Slots.Values.Where(s => s.HasTile))
            {
                slot.Tile.Destroy();
                slot.Clear();
            }
            foreach (var (x, y, texture) in tiles)
                Slots[new Vector2(x, y)].SetTile((ITile)Engine.TileFactory.CreateTile(texture));
        }

        /// <summary>
        /// Selects two tiles and runs the frames until their puffs, if any, have cleared.
        /// </summary>
        public void Match(int x1, int y1, int x2, int y2)
        {
            ClickTile(x1, y1);
            ClickTile(x2, y2);
            Step();
            Step(0.2);
            Step();
        }

        /// <summary>
        /// Wins the level under way by leaving one pair on the board and matching it.
        /// </summary>
        public void WinLevel()
        {
            Layout((0, 0, "Tiles\\Red"), (1, 0, "Tiles\\Red"));
            Match(0, 0, 1, 0);
        }

        public Color Pixel(int x, int y) => Frame(Engine)[y * 800 + x];

        /// <summary>
        /// The 800x480 picture that an engine draws over white, row by row.
        /// </summary>
        public Color[] Frame(AbyssMatchFeverEngine engine)
        {
            var device = Game.GraphicsDevice;
            _target ??= new RenderTarget2D(device, 800, 480);
            _batch ??= new SpriteBatch(device);
            device.SetRenderTarget(_target);
            device.Clear(Color.White);
            _batch.Begin();
            engine.Draw(new GameTime(Now, TimeSpan.Zero), _batch);
            _batch.End();
            device.SetRenderTarget(null);
            var data = new Color[800 * 480];
            _target.GetData(data);
            return data;
        }

        /// <summary>
        /// An engine laid out for a screen of the given size, with no game objects of its own.
        /// </summary>
        public static AbyssMatchFeverEngine EngineFor(int width, int height)
        {
            var engine = (AbyssMatchFeverEngine)RuntimeHelpers.GetUninitializedObject(typeof(AbyssMatchFeverEngine));
            typeof(AbyssMatchFeverEngine).GetMethod("CalculateViewPort", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(engine, new object[] { width, height });
            return engine;
        }

        /// <summary>
        /// The names of the sound effects that start playing while the action runs.
        /// </summary>
        public List<string> SoundsPlayed(Action action)
        {
            var pool = typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool");
            var playing = (List<SoundEffectInstance>)pool.GetField("_playingInstances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var before = playing.ToList();
            action();
            return playing.Except(before).Select(i => Field<SoundEffect>(i, "_effect").Name).ToList();
        }

        public void Dispose() => Game.Dispose();
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
