/*
 * Common tile contract for real tiles and poofs: pixel position, selection state and timing, type
 * name, and destruction.
 */
using Microsoft.Xna.Framework;

namespace AbyssMatchFever.Engine
{
    public interface ITile
    {
        Vector2 Position { get; set; }
        bool Selected { get; }
        bool JustSelected { get; }
        System.TimeSpan WhenSelected { get; }
        string TileType { get; }

        void Select();
        void DeSelect();
        void Destroy();
    }
}
