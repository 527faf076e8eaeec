using Microsoft.Xna.Framework;

namespace AbyssMatchFever.Engine
{
    // Gravity directional map
    //      Used for determining gravity direction
    public interface IGravityMap
    {
        /// <summary>
        /// Returns NONE for positions the map does not cover.
        /// </summary>
        GravityDirection GetDirection(Vector2 position);
    }

    /// <summary>
    /// NONE marks no gravity and is the out-of-range answer of the maps.
    /// </summary>
    public enum GravityDirection { UP, RIGHT, DOWN, LEFT, NONE };
}
