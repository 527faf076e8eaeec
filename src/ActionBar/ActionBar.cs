/*
 * Lays out a control strip one tile wide along the right edge of the viewport at full height, and
 * places the play/pause and reshuffle buttons in its top two tile cells. ActionBar itself draws
 * only the background. Each button gets its top-left pixel position as a Vector2 in Initialize,
 * after SystemSetup, and carries its own Draw, Update and Click handling.
 */
using AbyssMatchFever.Engine.EventArgs;
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;

namespace AbyssMatchFever.Engine.ActionBar
{
    public class ActionBar : GameObject, IActionBar
    {
        Texture2D _background;

        int _x;
        int _y;
        int _width;
        int _height;

        int _playX;
        int _playY;
        int _shufX;
        int _shufY;

        GameObject _playBtn;
        GameObject _shufBtn;

        public ActionBar(IMatchFeverEngine engine) : base(engine)
        {
            _background = _engine.GetTexture("MenuBar");
        }

        public override void Initialize(object[] args)
        {
            // The bar covers the last tile-wide column at full height; e.g. an 800-pixel viewport
            // with 64-pixel tiles puts it at x = 736.
            _x = _engine.ViewPortWidth - _engine.TileSize;
            _y = 0;
            _width = _engine.TileSize;
            _height = _engine.ViewPortHeight;

            // Play/pause sits in the top cell and reshuffle one tile below it, both in the bar's
            // column.
            _playY = 0;
            _playX = _engine.ViewPortWidth - _engine.TileSize;
            _shufY = _engine.TileSize;
            _shufX = _engine.ViewPortWidth - _engine.TileSize;

            _playBtn = new PlayPause(_engine);
            // SystemSetup runs before Initialize, which needs the position Vector2 or throws
            // ArgumentException.
            _playBtn.SystemSetup();
            _playBtn.Initialize(new object[] { new Vector2(_playX, _playY) });

            _shufBtn = new ReshuffleBtn(_engine);
            _shufBtn.SystemSetup();
            _shufBtn.Initialize(new object[] { new Vector2(_shufX, _shufY) });
        }

        public override void Draw(DrawArgs drawArgs)
        {
            drawArgs.SpriteBatch.Draw(_background, 
                new Rectangle(
                    _x,
                    _y,
                    _width,
                    _height),
                Color.White);
        }

        public override void Message(MessagesArgs msgArgs)
        {
            if (msgArgs?.Args == null && msgArgs?.Args?.Length > 0)
            {   
                return; 
            }
        }
    }
}
