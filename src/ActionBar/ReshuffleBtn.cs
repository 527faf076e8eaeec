/*
 * Reshuffle button that broadcasts reshuffleclicked when touched while enabled. It uses the same
 * 0.25-second press debounce and pressed-state timeout as the play/pause button. Gameboard
 * messages decide whether it is enabled: a new level re-enables it and zeroes the count, any match
 * disables it for the rest of the level, and the fifth reshuffle reported in a level also disables
 * it.
 */
using AbyssMatchFever.Engine.EventArgs;
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;

namespace AbyssMatchFever.Engine.ActionBar
{
    public class ReshuffleBtn : GameObject
    {
        Texture2D _btnTexture;
        Texture2D _btnTexturePress;

        GameState _curGameState = GameState.OVER;

        int _x;
        int _y;

        int _tileSize;

        Rectangle _clickArea;

        TimeSpan _lastClick;
        double _clickDuration = 0.25;
        bool _btnDown = false;
        /// <summary>
        /// Cleared by a tile match or by the fifth counted reshuffle; only levelstarted sets it
        /// again.
        /// </summary>
        bool _enabled = true;
        int _shuffleCount = 0;

        public ReshuffleBtn(IMatchFeverEngine engine) : base(engine)
        {
            _btnTexture = _engine.GetTexture("shuffle_btn");
            _btnTexturePress = _engine.GetTexture("shuffle_btn_press");
        }

        public override void Initialize(object[] args)
        {
            Vector2? vec = null;
            _tileSize = _engine.TileSize;

            foreach (var o in args)
            {
                if (o is Vector2)
                {
                    vec = o as Vector2?;
                    _x = (int)vec.Value.X;
                    _y = (int)vec.Value.Y;

                    _clickArea = new Rectangle(_x, _y, _tileSize, _tileSize);
                }
            }

            if (!vec.HasValue)
                throw new ArgumentException("No position (Vector2) was provided");
        }

        public override void Draw(DrawArgs drawArgs)
        {
            // Drawn gray while pressed or disabled, otherwise white.
            var clr = ((!_btnDown) && _enabled) ? Color.White : Color.Gray;
            drawArgs.SpriteBatch.Draw(_btnTexture,
                    new Rectangle(
                        _x,
                        _y,
                        _tileSize,
                        _tileSize),
                    clr);

        }

        public override void Update(GameTime gameTime)
        {
            if (_btnDown && _lastClick.TotalSeconds + _clickDuration < gameTime.TotalGameTime.TotalSeconds)
            {
                _btnDown = false;
            }
        }

        public override void Click(TouchEvent eventArgs)
        {
            // A disabled button ignores touches entirely, so no event is sent and _lastClick stays
            // unchanged.
            if (_enabled)
            {
                if (eventArgs.TouchState == TouchLocationState.Pressed && _clickArea.Contains((eventArgs.Location)))
                {
                    if (_lastClick.TotalSeconds + _clickDuration < eventArgs.GameTime.TotalGameTime.TotalSeconds)
                    {
                        _btnDown = true;
                        _lastClick = eventArgs.GameTime.TotalGameTime;
                        _engine.DispatchEvent("reshuffle", "all", "reshuffleclicked", null);
                    }
                }
            }
        }

        public override void Message(MessagesArgs msgArgs)
        {
            // None of the handled titles read Args, so only a null message is rejected.
            if (msgArgs == null)
                return;

            if(msgArgs.From == "gameboard" && msgArgs.Title == "levelstarted")
            {
                _enabled = true;
                _shuffleCount = 0;
            }
            
            if(msgArgs.From == "gameboard" && msgArgs.Title == "tilesmatched")
                _enabled = false;
            
            if (msgArgs.From == "gameboard" && msgArgs.Title == "reshuffle")
            {
                // Counts the gameboard's reshuffle reports, not clicks; e.g. after the fifth
                // report in a level _shuffleCount is 5 and the button stays disabled until the
                // next levelstarted.
                _shuffleCount++;
                if (_shuffleCount >= 5)
                    _enabled = false;
            }
        }
    }
}
