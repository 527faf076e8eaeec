/*
 * Toggle button that shows a play or pause icon based on the last game state reported by the
 * gameboard, and broadcasts playclicked or pauseclicked when touched. Click accepts a press only
 * inside its one-tile area, and only if more than _clickDuration seconds have passed since the
 * last accepted press. Update then clears the pressed look once that same interval runs out.
 * Initialize must run first to set the position and click area.
 */
using AbyssMatchFever.Engine.EventArgs;
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;

namespace AbyssMatchFever.Engine.ActionBar
{
    public class PlayPause : GameObject
    {
        Texture2D _playTexture;
        Texture2D _playTexturePress;
        Texture2D _pauseTexture;
        Texture2D _pauseTexturePress;

        /// <summary>
        /// Starts as OVER, so the play icon shows until a gamestatechanged message arrives.
        /// </summary>
        GameState _curGameState = GameState.OVER;

        int _x;
        int _y;

        int _tileSize;

        Rectangle _clickArea;

        /// <summary>
        /// Game time of the last accepted press; because it starts at zero, the first press is
        /// accepted only after 0.25 s of game time.
        /// </summary>
        TimeSpan _lastClick;
        double _clickDuration = 0.25;
        bool _btnDown = false;

        public PlayPause(IMatchFeverEngine engine) : base(engine)
        {
            _playTexture = _engine.GetTexture("play_btn");
            _playTexturePress = _engine.GetTexture("play_btn_press");
            _pauseTexture = _engine.GetTexture("pause_btn");
            _pauseTexturePress = _engine.GetTexture("pause_btn_press");
        }

        public override void Initialize(object[] args)
        {
            Vector2? vec = null;
            _tileSize = _engine.TileSize;

            // If several Vector2 values are passed, the last one sets the position and click area.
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
            // Shows the pause icon while ACTIVE and the play icon for PAUSED and OVER; the _press
            // variant is used while _btnDown is set.
            if (_curGameState == GameState.ACTIVE)
            {
                if (_btnDown)
                    drawArgs.SpriteBatch.Draw(_pauseTexturePress,
                        new Rectangle(
                            _x,
                            _y,
                            _tileSize,
                            _tileSize),
                        Color.White);
                else
                    drawArgs.SpriteBatch.Draw(_pauseTexture,
                        new Rectangle(
                            _x,
                            _y,
                            _tileSize,
                            _tileSize),
                        Color.White);
            }
            else
            {
                if (_btnDown)
                    drawArgs.SpriteBatch.Draw(_playTexturePress,
                        new Rectangle(
                            _x,
                            _y,
                            _tileSize,
                            _tileSize),
                        Color.White);
                else
                    drawArgs.SpriteBatch.Draw(_playTexture,
                        new Rectangle(
                            _x,
                            _y,
                            _tileSize,
                            _tileSize),
                        Color.White);
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Example: a press at 3.00 s keeps the pressed image until the first update after 3.25
            // s.
            if (_btnDown && _lastClick.TotalSeconds + _clickDuration < gameTime.TotalGameTime.TotalSeconds)
            {
                _btnDown = false;
            }
        }

        public override void Click(TouchEvent eventArgs)
        {
            if (eventArgs.TouchState == TouchLocationState.Pressed && _clickArea.Contains((eventArgs.Location)))
            {
                // Presses within 0.25 s of the last accepted one are ignored, so a quick repeat
                // sends only one event.
                if (_lastClick.TotalSeconds + _clickDuration < eventArgs.GameTime.TotalGameTime.TotalSeconds)
                {
                    _btnDown = true;
                    _lastClick = eventArgs.GameTime.TotalGameTime;
                    // The event is picked from the current state and the state is not flipped
                    // here; the icon changes only when the gameboard reports the new state.
                    if (_curGameState != GameState.ACTIVE)
                        _engine.DispatchEvent("playpause", "all", "playclicked", null);
                    else
                        _engine.DispatchEvent("playpause", "all", "pauseclicked", null);
                }
            }
        }

        public override void Message(MessagesArgs msgArgs)
        {
            if (msgArgs == null || msgArgs.Args == null || msgArgs.Args.Length < 1)
                return;

            // Args[0] is expected to hold a GameState.
            if (msgArgs.From == "gameboard" && msgArgs.Title == "gamestatechanged")
                _curGameState = ((GameState?)msgArgs.Args[0]).Value;
        }
    }
}
