/*
 * Entry point: creates MyGame, runs it, and disposes it on exit.
 */
namespace TorqueCombat
{
    static class Program
    {
        static void Main()
        {
            using (MyGame game = new MyGame())
            {
                game.Run();
            }
        }
    }
}
