/*
 * One board cell at a grid position that may hold a tile and carries its own gravity direction.
 */
using System;

using Microsoft.Xna.Framework;

namespace AbyssMatchFever.Engine.GameBoard
{
    public class TileSlot : ITileSlot
    {
        float _tileSize;
        float _vertOffset;
        float _horOffset;

        public ITile Tile { get; set; } = null;

        public bool HasTile
        {
            get
            {
                return Tile != null;
            }
        }

        public Vector2 Position { get; }

        // Gravity direction of this slot
        public GravityDirection Gravity { get; set; }

        public TileSlot(IMatchFeverEngine engine, Vector2 pos)
        {
            Position = pos;
            _tileSize = engine.TileSize;
            _vertOffset = engine.VerticalOffset;
            _horOffset = engine.HorizontalOffset;
        }

        public void SetTile(ITile tile)
        {
            if (tile == null)
                throw new ArgumentNullException("tile argument cannot be null");

            Tile = tile;
            // Converts grid units to pixels; e.g. slot (3, 2) with 64-pixel tiles and offsets of
            // 10 horizontal and 20 vertical places the tile at (202, 148).
            Tile.Position = new Vector2(
                (Position.X * _tileSize) + _horOffset,
                (Position.Y * _tileSize) + _vertOffset);
        }

        public void Clear() 
        {
            // Only drops the reference; the tile keeps its last position and is not destroyed.
            Tile = null;
        }
    }
}
