using System;

namespace Bleed_II
{
    /// <summary>
    /// Entry point: the launch arguments go to Game1, which reads them in LoadContent (window,
    /// novsync, vartimestep, replays, nofun, viewreplay).
    /// </summary>
    public static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            using (Game1 game = new Game1(args))
            {
                game.Run();
            }
        }
    }
}
