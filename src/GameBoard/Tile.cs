/*
 * Board tile that draws its texture at a pixel position and tracks selection. A touch inside its
 * one-tile square selects it and stamps WhenSelected. JustSelected stays true only until the next
 * update with a later game time, which gives other code a one-frame notice. Tiles draw only while
 * the gameboard's last reported state is ACTIVE; a selected tile shows its alternate image, or its
 * normal texture tinted red when there is no alternate.
 */
using AbyssMatchFever.Engine.EventArgs;
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;

namespace AbyssMatchFever.Engine.GameBoard
{
    public class Tile : GameObject, ITile
    {
        Texture2D _texture;
        Texture2D _suprise;
        GameState _curGameState = GameState.OVER;
        int _tileSize;
        int _vertOffset;
        int _horOffset;

        public Vector2 Position { get; set; }
        public bool Selected { get; protected set; }

        public string TileType
        {
            get 
            {
                // Null when there is no texture; otherwise the texture's content name, so tiles
                // sharing a texture report the same type.
                return this._texture?.Name;
            }
        }
        public bool JustSelected { get; protected set; }
        public TimeSpan WhenSelected { get; protected set; }

        public Tile(IMatchFeverEngine engine, Texture2D texture) : base(engine)
        {
            _texture = texture;
            _vertOffset = _engine.VerticalOffset;
            _horOffset = engine.HorizontalOffset;
            _tileSize = _engine.TileSize;

            // Builds the alternate texture name from the last backslash-separated part plus a
            // trailing b, e.g. Tiles\Star becomes SupriseTiles\Starb; a name without a backslash
            // leaves the lookup name empty.
            var parts = _texture.Name.Split('\\');
            string supriseName = "";

            if( parts.Length > 1)
                supriseName = $"SupriseTiles\\{parts[parts.Length-1]}b";

            _suprise = engine.GetTexture(supriseName);
        }

        public override void Draw(DrawArgs drawArgs)
        {
            // Nothing is drawn in PAUSED or OVER, so every tile is hidden while the game is not
            // running.
            if (_curGameState == GameState.ACTIVE)
            {
                if (Selected)
                {
                    if(_suprise != null)
                        drawArgs.SpriteBatch.Draw(
                            _suprise,
                            new Rectangle(
                                (int)Position.X,
                                (int)Position.Y,
                                _tileSize,
                                _tileSize),
                            Color.White
                        );
                    else
                        drawArgs.SpriteBatch.Draw(
                            _texture,
                            new Rectangle(
                                (int)Position.X,
                                (int)Position.Y,
                                _tileSize,
                                _tileSize),
                            Color.Red
                        );
                }
                else
                { 
                    drawArgs.SpriteBatch.Draw(
                        _texture,
                        new Rectangle(
                            (int)Position.X,
                            (int)Position.Y,
                            _tileSize,
                            _tileSize),
                        Color.White
                    );
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            //  uncheck the JustSelected event.
            if (gameTime.TotalGameTime > WhenSelected)
            {
                // WhenSelected equals the touch's own game time, so the flag survives that frame
                // and clears on the next update with a later time.
                JustSelected = false;
            }
        }

        public override void Click(TouchEvent eventArgs)
        {
            var boundry = new Rectangle(
                  (int)Position.X,
                  (int)Position.Y,
                  _tileSize,
                  _tileSize
                  );

            // Only an unselected tile can be selected by touch, and any touch state counts;
            // deselection happens only through DeSelect or Destroy.
            if (!Selected && boundry.Contains(eventArgs.Location))
            {
                Selected = true;
                JustSelected = true;
                WhenSelected = eventArgs.GameTime.TotalGameTime;
            }
        }

        public override void Message(MessagesArgs msgArgs)
        {
            if (msgArgs == null)
                return;

            if (msgArgs.Args == null || msgArgs.Args.Length == 0)
                return;

            // Args[0] is expected to hold a GameState.
            if(msgArgs.From == "gameboard" && msgArgs.Title == "gamestatechanged")
                _curGameState = ((GameState?)msgArgs.Args[0]).Value;
        }

        public void Select()
        {
            // Unlike a touch, this leaves JustSelected and WhenSelected unchanged.
            Selected = true;
        }

        public void DeSelect()
        {
            Selected = false;
            JustSelected = false;
        }

        public override void Destroy()
        {
            // Clears selection and position before base cleanup, so the tile keeps no selection or
            // position afterwards.
            Selected = false;
            JustSelected = false;
            Position = Vector2.Zero;

            base.Destroy();
        }
    }
}
