/*
 * Menu item that reports its size and takes a position within the available width.
 */
namespace AbyssMatchFever.Engine.Menus
{
    public interface IMenuItem
    {
        int GetHeight();
        int GetWidth();
        void SetPosition(int x, int y, int availableWidth); 
    }
}
