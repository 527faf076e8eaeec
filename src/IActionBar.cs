namespace AbyssMatchFever.Engine
{
    /// <summary>
    /// The side bar holding the play/pause and reshuffle buttons.
    /// </summary>
    public interface IActionBar
    {
    }
}
