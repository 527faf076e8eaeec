using AbyssMatchFever.Engine;
using AbyssMatchFever.Engine.EventArgs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;

namespace AbyssMatchFever
{
    /// <summary>
    /// Loads the content, creates the engine and drives its Update and Draw in the default 800x480
    /// back buffer, full screen as the engine's "Full Screen" checkbox starts.
    /// </summary>
    public class AbyssMatchFeverGame : Game
    {
        private GraphicsDeviceManager _graphics;
        private SpriteBatch _spriteBatch;

        public AbyssMatchFeverEngine Engine { get; private set; }

        public AbyssMatchFeverGame()
        {
            _graphics = new GraphicsDeviceManager(this);
            _graphics.IsFullScreen = true;
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        /// <summary>
        /// Textures and sounds are named as a content load names them: the path under Content,
        /// without its extension, with '\' separators ("Tiles\Red").
        /// </summary>
        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
            var root = Path.Combine(AppContext.BaseDirectory, Content.RootDirectory);
            Func<string, string> name = file => Path.ChangeExtension(Path.GetRelativePath(root, file), null).Replace('/', '\\');
            var files = Directory.GetFiles(root, "*", SearchOption.AllDirectories);
            var textures = files.Where(f => f.EndsWith(".png")).Select(f =>
            {
                var texture = Texture2D.FromFile(GraphicsDevice, f);
                texture.Name = name(f);
                return texture;
            }).ToList();
            var sounds = files.Where(f => f.EndsWith(".wav")).Select(f =>
            {
                var sound = SoundEffect.FromFile(f);
                sound.Name = name(f);
                return sound;
            }).ToList();
            var font = Content.Load<SpriteFont>("Font");
            var levels = JsonConvert.DeserializeObject<LevelOptions[]>(File.ReadAllText(Path.Combine(root, "levels.json")));
            Engine = new AbyssMatchFeverEngine(textures, sounds, GraphicsDevice, font, levels);
            Engine.OnMessage += Message;
        }

        /// <summary>
        /// The engine's "Full Screen" checkbox switches full screen on and off; the back buffer
        /// keeps its size, so the engine's layout stays right.
        /// </summary>
        private void Message(MessagesArgs msgArgs)
        {
            if (msgArgs.From == "fullscreenToggle" && (msgArgs.Title == "fullscreenon" || msgArgs.Title == "fullscreenoff"))
            {
                _graphics.IsFullScreen = msgArgs.Title == "fullscreenon";
                _graphics.ApplyChanges();
            }
        }

        protected override void Update(GameTime gameTime)
        {
            Engine.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            _spriteBatch.Begin();
            Engine.Draw(gameTime, _spriteBatch);
            _spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
