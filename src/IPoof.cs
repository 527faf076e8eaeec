/*
 * Lets holders of a poof ask whether its display time has elapsed.
 */
namespace AbyssMatchFever.Engine
{
    public interface IPoof
    {
        bool IsPoofComplete { get; }

    }
}
