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
            show(player.screen());
            string line;
            while (!player.quit && (line = Console.ReadLine()) != null)
            {
                show(player.execute(line));
            }
            if (!player.quit)
            {
                player.execute("quit");
            }
        }

        /// <summary>
        /// Each answer ends with an empty line.
        /// </summary>
        private static void show(string text)
        {
            Console.WriteLine(text.TrimEnd());
            Console.WriteLine();
        }
    }
}
