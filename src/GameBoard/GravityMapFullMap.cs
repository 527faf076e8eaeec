/*
 * Gravity map with one direction per cell, indexed as [x][y] from the truncated position; rows may
 * differ in length, and any cell outside the jagged array yields NONE.
 */
using Microsoft.Xna.Framework;

namespace AbyssMatchFever.Engine.GameBoard
{
    public class GravityMapFullMap : IGravityMap
    {
        GravityDirection[][] _directions;

        public GravityMapFullMap(GravityDirection[][] directions)
        {
            _directions = directions;
        }

        public GravityDirection GetDirection(Vector2 position)
        {
            var x = (int)position.X;
            var y = (int)position.Y;

            if (x >= 0 && x < _directions.Length)
                if (y >= 0 && y < _directions[x].Length)
                    return _directions[x][y];

            return GravityDirection.NONE;
        }
    }
}
