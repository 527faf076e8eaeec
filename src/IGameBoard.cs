/*
 * Board contract: reset with a gravity map, tile names and a time limit, reshuffle, and update.
 */
using Microsoft.Xna.Framework;

namespace AbyssMatchFever.Engine
{
    public interface IGameBoard
    {
        void ResetGameBoard(IGravityMap gravityMap, string[] tileNames, int timeLimit);

        void ReShuffle();

        void Update(GameTime gameTime);
    }
}
