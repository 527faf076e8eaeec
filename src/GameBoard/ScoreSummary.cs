/*
 * Empty class with only a parameterless constructor and no state.
 */
namespace AbyssMatchFever.Engine.GameBoard
{
    public class ScoreSummary
    {
        public ScoreSummary()
        {

        }
    }
}
