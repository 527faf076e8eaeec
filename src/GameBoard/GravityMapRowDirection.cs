/*
 * Gravity map that gives each board row its own direction, indexed by the truncated Y coordinate;
 * rows outside the array get NONE.
 */
using Microsoft.Xna.Framework;

namespace AbyssMatchFever.Engine.GameBoard
{
    public class GravityMapRowDirection : IGravityMap
    {
        GravityDirection[] _directions;

        public GravityMapRowDirection(GravityDirection[] directions)
        {
            _directions = directions;
        }

        public GravityDirection GetDirection(Vector2 position)
        {
            var y = (int)position.Y;

            return (y >= 0 && y < _directions.Length) ? _directions[y] : GravityDirection.NONE;
        }
    }
}
