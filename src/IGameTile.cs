/*
 * An empty class with only a parameterless constructor and no members.
 */
namespace AbyssMatchFever.Engine
{
	public class IGameTile
	{
		public IGameTile()
		{
		}
	}
}
