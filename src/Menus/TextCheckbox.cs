/*
 * A menu item showing a line of text that flips between an on and an off state when clicked, drawn
 * in one of two colors. Initialize reads the font, text, colors, two message descriptions and an
 * optional starting state from its argument list. SetPosition then fixes the screen position and
 * the click area. Each accepted click flips the state and dispatches the matching message through
 * the engine. It then blocks further clicks until Update sees that the lockout time has passed.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AbyssMatchFever.Engine.EventArgs;

namespace AbyssMatchFever.Engine.Menus
{
    public class TextCheckbox : GameObject, IMenuItem
    {
        private string _text = null;        
        private Color? _onColor = null;
        private Color? _offColor = null;
        private SpriteFont _font = null;
        private float _fontScale;

        private Vector2? _position = null;
        private Rectangle? _clickArea = null;
        private TimeSpan _lastClick;
        /// <summary>
        /// Seconds after an accepted click during which further clicks are ignored.
        /// </summary>
        private double _clickDuration = 0.25;
        private MessageDescription _msgOn = null;
        private MessageDescription _msgOff = null;
        private bool _pressed = false;

        private bool _active = false;

        public TextCheckbox(IMatchFeverEngine engine) : base(engine)
        {
            // Scales text drawn at native size up to the current tile size; for example, TileSize
            // 96 over NativeTileWidth 64 gives 1.5.
            _fontScale = (float)_engine.TileSize / _engine.NativeTileWidth;
        }

        public override void Initialize(params object[] args)
        {
            if(args != null)
            {
                foreach(var arg in args)
                {
                    if(arg is string)
                    {
                        _text = arg as string;
                    }
                    if(arg is SpriteFont)
                    {
                        _font = arg as SpriteFont;
                    }
                    // Colors are taken in argument order: the first becomes the on color and every
                    // later one overwrites the off color.
                    if(arg is Color)
                    {
                        if(!_onColor.HasValue)
                        {
                            _onColor = (Color)arg;
                        }
                        else
                        {
                            _offColor = (Color)arg;
                        }
                    }
                    else if(arg is MessageDescription)
                    {
                        // The first MessageDescription is sent when the box turns on, and any
                        // later one replaces the off message.
                        if (_msgOn == null)
                            _msgOn = arg as MessageDescription;
                        else
                            _msgOff = arg as MessageDescription;
                    }
                    else if(arg is Boolean)
                    {
                        // An optional bool sets the starting state; without one the box starts
                        // off.
                        _active = (bool)arg;
                    }
                }

                // These checks run only when args is not null.
                if (_text == null || _font == null)
                    throw new ArgumentNullException("A TextCheckbox must be given a string and a spritefont");
                if (_msgOff == null || _msgOn == null)
                    throw new ArgumentNullException("A TextCheckbox must be provided with a on and off message description");

                // Colors not supplied fall back to green for on and red for off.
                if (!_onColor.HasValue)
                    _onColor = Color.Green;
                if (!_offColor.HasValue)
                    _offColor = Color.Red;
            }
        }

        public override void Update(GameTime gameTime)
        {
            // clear the pressed state.
            if(_pressed && _lastClick.TotalSeconds + _clickDuration < gameTime.TotalGameTime.TotalSeconds)
            {
                // With a click accepted at 10.0 s, the flag clears on the first Update after 10.25
                // s, so Click ignores presses in between.
                _pressed = false;
            }
        }

        public override void Click(TouchEvent eventArgs)
        {
            // SetPosition must run before the first click, since the click area has no value until
            // then. The click point and the click area are both in screen pixels.
            if (!_pressed && _clickArea.Value.Contains(eventArgs.Location))
            {
                _pressed = true;
                // Taken from the event's GameTime, which the caller must set because
                // TouchEvent.Parse leaves it null.
                _lastClick = eventArgs.GameTime.TotalGameTime;

                // The state flips before the message is sent, and the message carries no
                // arguments.
                if (_active)
                {
                    _active = false;

                    _engine.DispatchEvent(_msgOff.From, _msgOff.To, _msgOff.Title, null);                    
                }
                else
                {
                    _active = true;
                    _engine.DispatchEvent(_msgOn.From, _msgOn.To, _msgOn.Title, null);
                }
            }
        }

        public override void Draw(DrawArgs drawArgs)
        {
            // Uses _position.Value, so SetPosition must have run before the first Draw.
            if (_active)
                drawArgs.SpriteBatch.DrawString(_font, _text, _position.Value, _onColor.Value, 0, Vector2.Zero, _fontScale, SpriteEffects.None, 1);
            else
                drawArgs.SpriteBatch.DrawString(_font, _text, _position.Value, _offColor.Value, 0, Vector2.Zero, _fontScale, SpriteEffects.None, 1);
        }

        public int GetHeight()
        {
            // Returns the unscaled font height; _fontScale is not applied here.
            return (int)_font.MeasureString(_text).Y;
        }

        public int GetWidth()
        {
            return (int)_font.MeasureString(_text).X;
        }

        public void SetPosition(int x, int y, int availableWidth)
        {
            _position = new Vector2(
                _engine.ConvertHorizontalNativePixelToScreen(x),
                _engine.ConvertVerticalNativePixelToScreen(y));
            // The click area covers the text as drawn: at the converted position, at the font scale.
            _clickArea = new Rectangle((int)_position.Value.X, (int)_position.Value.Y, (int)(_font.MeasureString(_text).X * _fontScale), (int)(_font.MeasureString(_text).Y * _fontScale));
        }
    }
}
