/*
 * Game run states and the two possible game-over outcomes.
 */
namespace AbyssMatchFever.Engine
{
    public enum GameState { ACTIVE, PAUSED, OVER };
    public enum GameOverState { WIN, LOSE };
}
