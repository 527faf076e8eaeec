/*
 * Gravity map that returns one fixed direction for every position, including positions off the
 * board.
 */
using Microsoft.Xna.Framework;

namespace AbyssMatchFever.Engine.GameBoard
{
    public class GravityMapSingleDirection : IGravityMap
    {
        GravityDirection _direction;

        public GravityMapSingleDirection(GravityDirection dir)
        {
            _direction = dir;
        }

        public GravityDirection GetDirection(Vector2 position)
        {
            return _direction;
        }
    }
}
