namespace AbyssMatchFever.Engine
{
    /// <summary>
    /// Holds only a static Engine property. Nothing sets it.
    /// </summary>
    public class MatchFeverEngine
    {
        public static AbyssMatchFeverEngine Engine { get; protected set; } = null;

        public MatchFeverEngine()
        {
        }
    }
}
