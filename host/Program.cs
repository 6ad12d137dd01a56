using System;

namespace TalsaTo.Host
{
    /// <summary>
    /// Starts the game and plays it from commands on standard input, one a line, showing the screen after each.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Player player = Player.start();
            Console.WriteLine(player.screen());
            string line;
            while (!player.quit && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine(player.execute(line));
            }
            if (!player.quit)
            {
                player.execute("quit");
            }
        }
    }
}
