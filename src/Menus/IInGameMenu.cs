/*
 * Contract for an in-game menu that items can be added to.
 */
namespace AbyssMatchFever.Engine.Menus
{
    public interface IInGameMenu
    {
        void AddMenuItem(IMenuItem menuItem);
    }
}
