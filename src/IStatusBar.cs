namespace AbyssMatchFever.Engine
{
    /// <summary>
    /// The bottom bar showing level, time and score.
    /// </summary>
    public interface IStatusBar
    {
    }
}
