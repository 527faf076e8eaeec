/*
 * Gravity map that gives each board column its own direction, indexed by the truncated X
 * coordinate; columns outside the array get NONE.
 */
using Microsoft.Xna.Framework;

namespace AbyssMatchFever.Engine.GameBoard
{
    public class GravityMapColumnDirection : IGravityMap
    {
        GravityDirection[] _directions;

        public GravityMapColumnDirection(GravityDirection[] directions)
        {
            _directions = directions;
        }

        public GravityDirection GetDirection(Vector2 position)
        {
            var x = (int)position.X;

            return (x >= 0 && x < _directions.Length) ? _directions[x] : GravityDirection.NONE;
        }
    }
}
