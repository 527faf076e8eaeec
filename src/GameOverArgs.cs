/*
 * Payload of a 'gameover' message: the outcome, which the engine checks for LOSE, and the time
 * left.
 */
namespace AbyssMatchFever.Engine
{
	public class GameOverArgs
	{
		public GameOverState GameOverState { get; set; }

		public int TimeRemaining { get; set; }
	}
}
