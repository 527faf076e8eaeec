/*
 * A fixed menu item that draws one line of text in black at the engine's font scale. Initialize
 * takes the font, the text and an optional horizontal alignment from its argument list.
 * SetPosition aligns the line within the given width, and Draw uses the result.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace AbyssMatchFever.Engine.Menus
{
    public class TextMenuItem : GameObject, IMenuItem
    {
        private SpriteFont _font = null;
        private string _text = null;
        private float _fontScale = 1;

        int _x = 0;
        int _y = 0;

        private Vector2 _position = Vector2.Zero;
        /// <summary>
        /// Left unless Initialize receives a MenuHorAlignment.
        /// </summary>
        private MenuHorAlignment align = MenuHorAlignment.Left;
       


        public TextMenuItem(IMatchFeverEngine engine) : base(engine)
        {
        }

        public override void Initialize(params object[] args)
        {
            if(args == null)
                throw new ArgumentNullException("A spritefont and string must be passed to a text menu item");


            // Arguments of other types are skipped, and a later argument of the same type
            // overwrites an earlier one.
            foreach(var arg in args)
            {
                if(arg is SpriteFont)
                {
                    _font = arg as SpriteFont;
                }
                else if(arg is string)
                {
                    _text = arg as string;
                }
                else if(arg is MenuHorAlignment)
                {
                    align = (MenuHorAlignment)arg;
                }
            }

            if (_text == null || _font == null)
                throw new ArgumentNullException("A spritefont and string must be passed to a text menu item");

            // TileSize divided by NativeTileWidth, cast to float first so the division keeps its
            // fraction.
            _fontScale = (float)_engine.TileSize / _engine.NativeTileWidth;
        }

        public override void Draw(DrawArgs drawArgs)
        {
            drawArgs.SpriteBatch.DrawString(_font, _text,
                _position,
                Color.Black,
                0,
                Vector2.Zero,
                _fontScale,
                SpriteEffects.None,
                1);
        }



        public int GetHeight()
        {
            return (int)_font.MeasureString(_text).Y;
        }

        public int GetWidth()
        {
            // Measures the text at the font's own size, without _fontScale.
            return (int)_font.MeasureString(_text).X;
        }

        /// <summary>
        /// Aligns in native coordinates; Draw uses the aligned position converted to screen
        /// pixels.
        /// </summary>
        public void SetPosition(int x, int y, int availableWidth)
        {
            _y = y;
            
            // Compared with availableWidth to find the free space left beside the line.
            var lineWidth = GetWidth();

            switch (align)
            {
                case MenuHorAlignment.Center:
                    // For x 100, availableWidth 300 and lineWidth 120, _x is 100 + 180 / 2 = 190;
                    // integer division drops any odd half pixel.
                    _x = x + (availableWidth - lineWidth) / 2;
                    break;
                case MenuHorAlignment.Left:
                    _x = x;
                    break;
                case MenuHorAlignment.Right:
                    // With the same numbers, right alignment gives _x = 100 + 180 = 280.
                    _x = x + (availableWidth - lineWidth);
                    break;
                default:
                    // Any other alignment value keeps the _x from the previous call, which starts
                    // at 0.
                    break;
            }

            _position = new Vector2(
                _engine.ConvertHorizontalNativePixelToScreen(_x),
                _engine.ConvertVerticalNativePixelToScreen(_y)
            );
        }


    }
}
