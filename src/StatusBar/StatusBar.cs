/*
 * Draws a one-tile-high bar along the bottom of the view port, showing the level, the remaining
 * time and the score. The constructor loads the background texture. Initialize needs a SpriteFont
 * and works out every position once, in screen pixels, from the engine's size at that moment.
 * Message chooses the value to update by the message title and reads it from the first argument.
 */
using AbyssMatchFever.Engine.EventArgs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace AbyssMatchFever.Engine.StatusBar
{
    public class StatusBar : GameObject, IStatusBar
    {
        /// <summary>
        /// Game object values.
        /// </summary>
        private Texture2D _background;
        private SpriteFont _font = null;
        private float _fontScale = 1;

        // position values used when drawing
        const int TileSpaceBetweenText = 3;
        private int _x;
        private int _y;
        private int _height;
        private int _width;
        private int _xLvl;
        private int _yLvl;
        private int _heightLvl;
        private int _widthLvl;
        private int _xTime;
        private int _yTime;
        private int _heightTime;
        private int _widthTime;
        private int _xScore;
        private int _yScore;

        // game values to display
        private int _gameLvl = 0;
        private int _timeRemaining = 0;
        private int _score;

        public StatusBar(IMatchFeverEngine engine) : base(engine)
        {
            _background = _engine.GetTexture("MenuBar");
        }

        public override void Initialize(params object[] args)
        {
            // A null list throws ArgumentNullException, while a list without a SpriteFont throws
            // ArgumentException below.
            if(args == null) throw new ArgumentNullException("A Sprite font must be passed into the Status Bar");

            foreach(var arg in args)
            {
                if(arg is SpriteFont)
                {
                    _font = (SpriteFont)arg;
                }
            }

            if (_font == null)
                throw new ArgumentException("A SpriteFont must be passed into thr Status Bar in the objects array.");

            _x = 0;
            // The bar takes the bottom tile row; with ViewPortHeight 800 and TileSize 80, it
            // starts at y 720.
            _y = _engine.ViewPortHeight - _engine.TileSize;
            _height = _engine.TileSize;
            // The bar stops one tile short of the right edge of the view port.
            _width = _engine.ViewPortWidth - _engine.TileSize;

            _xLvl = _engine.HorizontalOffset;
            // The text sits a quarter tile below the bar's top; with TileSize 80, that is y 740.
            _yLvl = _y + (int)(_engine.TileSize * 0.25);

            // Labels are spaced three tiles apart from HorizontalOffset; with TileSize 80, time
            // starts 240 pixels in.
            _xTime = _engine.HorizontalOffset + (_engine.TileSize * TileSpaceBetweenText);
            _yTime = _y + (int)(_engine.TileSize * 0.25);

            // With TileSize 80, the score starts six tiles, or 480 pixels, past HorizontalOffset.
            _xScore = _engine.HorizontalOffset + (_engine.TileSize * TileSpaceBetweenText * 2);
            _yScore = _y + (int)(_engine.TileSize * 0.25);

            // The same TileSize over NativeTileWidth scale that the menu items use, so text size
            // follows the tile size.
            _fontScale = (float)_engine.TileSize / _engine.NativeTileWidth;
        }





        public override void Draw(DrawArgs drawArgs)
        {
            // draw the background
            drawArgs.SpriteBatch.Draw(_background, new Rectangle(_x, _y, _width, _height), Color.White);

            // draw the level
            drawArgs.SpriteBatch.DrawString(_font, string.Format("Level {0}",_gameLvl),
                new Vector2(_xLvl, _yLvl),
                Color.Black,
                0,
                Vector2.Zero,
                _fontScale,
                SpriteEffects.None,
                1);

            // draw the time
            drawArgs.SpriteBatch.DrawString(_font, string.Format("Time {0}", _timeRemaining),
                new Vector2(_xTime, _yTime),
                Color.Black,
                0,
                Vector2.Zero,
                _fontScale,
                SpriteEffects.None,
                1);

            // draw the score
            drawArgs.SpriteBatch.DrawString(_font, string.Format("Score {0}", _score),
                new Vector2(_xScore, _yScore),
                Color.Black,
                0,
                Vector2.Zero,
                _fontScale,
                SpriteEffects.None,
                1);

        }




        public override void Message(MessagesArgs msgArgs)
        {
            // Messages without at least one argument are dropped before the title is checked.
            if (msgArgs == null || msgArgs.Args == null || msgArgs.Args.Length == 0) return;

            // Titles are compared exactly, including case, and any other title is ignored.
            if (msgArgs.Title == "levelchanged")
            {
                // The argument must be a boxed int; any other type makes the unboxing cast throw.
                _gameLvl = (int)msgArgs.Args[0];
            }
            else if (msgArgs.Title == "timechanged")
            {
                _timeRemaining = (int)msgArgs.Args[0];
            }
            else if (msgArgs.Title == "scoreupdated")
            {
                _score = (int)msgArgs.Args[0];
            }
        }
    }
}
