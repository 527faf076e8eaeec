/*
 * Vertical alignment choices for menu layout: top, center or bottom.
 */
namespace AbyssMatchFever.Engine.Menus
{
    public enum MenuVertAlignment { Top, Center, Bottom };
}
