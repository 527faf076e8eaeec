/*
 * Short-lived board object that draws a one-tile poof image and marks itself complete once game
 * time passes its creation time plus PoofDuration milliseconds. It implements ITile with inert
 * selection members, so it can sit where a tile can. It exposes IsPoofComplete through IPoof for
 * code that polls it. Initialize must receive the creation TimeSpan as its first argument.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AbyssMatchFever.Engine.GameBoard
{
    public class Poof : GameObject, ITile, IPoof
    {
        TimeSpan _timeCreated;
        TimeSpan _timeComplete;
        Texture2D _poofTexture;
        public bool IsPoofComplete { get; protected set; }
        public const int PoofDuration = 150;
        public const string TextureName = "Poof";
        int _tileSize;

        public Poof(IMatchFeverEngine engine, TimeSpan gameTimeCreated)
            : base(engine)
        {
            _poofTexture = engine.GetTexture(TextureName);
        }

        public override void Initialize(object[] args)
        {
            if (args.Length != 0 && args[0] is TimeSpan)
            {
                _timeCreated = (TimeSpan)args[0];
                // Adds 150 ms through the milliseconds component, and the TimeSpan constructor
                // carries the overflow; e.g. a creation time of 1.900 s gives completion at 2.050
                // s. Sub-millisecond ticks are dropped.
                _timeComplete = new TimeSpan(_timeCreated.Days,
                                             _timeCreated.Hours,
                                             _timeCreated.Minutes,
                                             _timeCreated.Seconds,
                                             _timeCreated.Milliseconds + PoofDuration);

                IsPoofComplete = false;
                _tileSize = _engine.TileSize;
            }
            else
            {
                throw new ArgumentException("TimeSpan not supplied as first arg to Poof.");
            }
        }

        public bool JustSelected
        {
            get { return false; }
        }

        public Vector2 Position { get; set; }

        public bool Selected
        {
            get { return false; }
        }

        public string TileType
        {
            get { return TextureName; }
        }

        //  ITile use only.
        public TimeSpan WhenSelected
        {
            get { return new TimeSpan(); }
        }

        public override void Draw(DrawArgs drawArgs)
        {
            // Position is used as pixels, matching what TileSlot.SetTile assigns.
            drawArgs.SpriteBatch.Draw(
                _poofTexture,
                new Rectangle(
                    (int)Position.X,
                    (int)Position.Y,
                    _tileSize,
                    _tileSize
                ),
                Color.White
            );
        }

        public override void Update(GameTime gameTime)
        {
            if (!IsPoofComplete)
            {
                // The comparison is strict, so completion is seen on the first update after the
                // deadline; the flag then stays set until Destroy.
                if (gameTime.TotalGameTime > _timeComplete)
                    IsPoofComplete = true;
            }
        }

        //  ITile use only.
        public void DeSelect() { }
        //  ITile use only.
        public void Select() { } 

        public override void Destroy()
        {
            IsPoofComplete = false;
            base.Destroy();
        }
    }
}
