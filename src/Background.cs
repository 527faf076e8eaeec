/*
 * Paints one named texture stretched over the whole viewport. The draw area is fixed from the
 * engine's viewport size at construction, and Initialize resolves the texture through GetTexture,
 * throwing if no string argument is given or no texture has that name.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace AbyssMatchFever.Engine
{
    public class Background : GameObject
    {
        private Texture2D _background;
        private Rectangle _drawArea;

        public Background(IMatchFeverEngine engine) : base(engine)
        {
            _drawArea = new Rectangle(0, 0, _engine.ViewPortWidth, _engine.ViewPortHeight);
        }

        public override void Initialize(object[] args)
        {
            string textureName = null;
            if (args != null)
                foreach (var item in args)
                    if (item is string)
                        textureName = item as string;
            if (textureName == null)
                throw new ArgumentException("No texture name was pass to initialize Background");
            _background = _engine.GetTexture(textureName);
            if (_background == null)
                throw new ArgumentException(string.Format("Could not find the texture {0}", textureName));
        }

        public override void Draw(DrawArgs drawArgs)
        {
            drawArgs.SpriteBatch.Draw(_background, _drawArea, Color.White);
        }
    }
}
