/*
 * A menu item that shows a value pushed to it by engine messages. Its text is a composite format
 * string, and the latest value is passed as argument {0}. Initialize needs a font, a format string
 * and a message description, and also accepts an alignment and a color. Message stores the
 * argument at the description's ordinal when a message matches. Draw renders that value at the
 * screen position SetPosition computed.
 */
using AbyssMatchFever.Engine.EventArgs;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AbyssMatchFever.Engine.Menus
{
    public class TextWatcherMenuItem<T> : GameObject, IMenuItem
    {
        /// <summary>
        /// Holds default(T) until a matching message arrives, so an int item first shows 0.
        /// </summary>
        private T _displayValue;

        private SpriteFont _font = null;
        private string _text = null;
        private float _fontScale = 1;

        private int _x = 0;
        private int _y = 0;

        private Vector2 _position = Vector2.Zero;
        private MenuHorAlignment _align = MenuHorAlignment.Left;
        private MessageDescription _msgDesc = null;
        private Color _color = Color.Black;

        public TextWatcherMenuItem(IMatchFeverEngine engine) : base(engine)
        {
        }

        public override void Initialize(params object[] args)
        {
            if (args == null)
                throw new ArgumentNullException("A spritefont and string must be passed to a text menu item");


            foreach (var arg in args)
            {
                if (arg is SpriteFont)
                {
                    _font = arg as SpriteFont;
                }
                else if (arg is string)
                {
                    _text = arg as string;
                }
                else if (arg is MenuHorAlignment)
                {
                    _align = (MenuHorAlignment)arg;
                }
                else if(arg is Color)
                {
                    _color = (Color)arg;
                }
                else if(arg is MessageDescription)
                {
                    // Only one description is kept; a later MessageDescription argument replaces
                    // an earlier one.
                    _msgDesc = arg as MessageDescription;
                }
            }

            // Unlike TextMenuItem, this item also needs a message description, because Message
            // reads _msgDesc without a null check.
            if (_text == null || _font == null || _msgDesc == null)
                throw new ArgumentNullException("A spritefont, string, and message decription must be passed to a text watcher menu item");

            _fontScale = (float)_engine.TileSize / _engine.NativeTileWidth;
        }

        public override void Draw(DrawArgs drawArgs)
        {
            // The text is formatted on every Draw; a text of "Score {0}" with a value of 42 draws
            // "Score 42".
            drawArgs.SpriteBatch.DrawString(_font, String.Format(_text, _displayValue),
                new Vector2(_x, _y),
                _color,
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
            return (int)_font.MeasureString(_text).X;
        }

        public void SetPosition(int x, int y, int availableWidth)
        {
            // This item converts its coordinates before storing them, and Draw uses them as they
            // are.
            _y = _engine.ConvertVerticalNativePixelToScreen(y);

            var lineWidth = GetWidth();

            switch (_align)
            {
                case MenuHorAlignment.Center:
                    // The alignment math runs in native pixels and only the result is converted; x
                    // 100, availableWidth 300 and width 120 convert the native value 190.
                    _x = _engine.ConvertHorizontalNativePixelToScreen(x + (availableWidth - lineWidth) / 2);
                    break;
                case MenuHorAlignment.Left:
                    _x = _engine.ConvertHorizontalNativePixelToScreen(x);
                    break;
                case MenuHorAlignment.Right:
                    _x = _engine.ConvertHorizontalNativePixelToScreen(x + (availableWidth - lineWidth));
                    break;
                default:
                    break;
            }

            _position = new Vector2(_x, _y);
        }



        public override void Message(MessagesArgs msgArgs)
        {
            // Guards the index. An ordinal of 2 needs at least three arguments, and shorter
            // messages are ignored.
            if (msgArgs == null || msgArgs.Args == null || msgArgs.Args.Length < _msgDesc.Ordinal + 1) return;

            // A null From, To or Title in the description matches any value, so a description with
            // all three null accepts every message.
            if(_msgDesc.From == null || _msgDesc.From == msgArgs.From)
                if(_msgDesc.To == null || _msgDesc.To == msgArgs.To)
                    if(_msgDesc.Title == null || _msgDesc.Title == msgArgs.Title)
            {
                // An object is unboxed here, so a boxed value must be exactly of type T, or an
                // InvalidCastException is thrown.
                _displayValue = (T)msgArgs.Args[_msgDesc.Ordinal];
            }
        }
    }
}
