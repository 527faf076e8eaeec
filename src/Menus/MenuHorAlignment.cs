/*
 * Horizontal alignment choices for menu layout: left, center or right.
 */
namespace AbyssMatchFever.Engine.Menus
{
    public enum MenuHorAlignment {  Left, Center, Right };
}
