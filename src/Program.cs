/*
 * Creates the game, runs it until it exits, and then disposes it.
 */
namespace AbyssMatchFever
{
    public static class Program
    {
        public static void Main()
        {
            using (var game = new AbyssMatchFeverGame())
                game.Run();
        }
    }
}
