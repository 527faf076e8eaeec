/*
 * Board cell contract: an optional tile, a grid position, a gravity direction, and tile placement.
 */
using Microsoft.Xna.Framework;

namespace AbyssMatchFever.Engine
{
    public interface ITileSlot
    {
        ITile Tile { get; set; }
        Vector2 Position { get; }
        GravityDirection Gravity { get; set; }

        bool HasTile { get; }

        void SetTile(ITile tile);
        void Clear();
    }
}
