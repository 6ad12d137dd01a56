using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TalsaTo.Host;

namespace TalsaTo.Tests
{
    /// <summary>
    /// The game started in this process from the host's scene, so that its singletons exist as GameManager makes
    /// them. It is shared, so its users take turns.
    /// </summary>
    public static class InProcess
    {
        private static readonly object m_gate = new object();
        private static Player m_player;

        /// <summary>
        /// Runs the action on the shared game, alone: tests that use it run one at a time.
        /// </summary>
        public static void run(Action<Player> action)
        {
            lock (m_gate)
            {
                if (m_player == null)
                {
                    string folder = HostRun.newFolder();
                    Environment.SetEnvironmentVariable(UnityEngine.Application.PERSISTENT_DATA_PATH_VARIABLE, folder);
                    Environment.SetEnvironmentVariable(UnityEngine.SystemInfo.POWER_SUPPLY_PATH_VARIABLE, folder);
                    m_player = Player.start();
                }
                action(m_player);
            }
        }
    }

    /// <summary>
    /// A known board for the host to restore at start, written as the game saves a player: through its own
    /// LocalStorage under "playerModel". Cards are written like "10H"; lower case is face down ("10h").
    /// </summary>
    public class SavedGame
    {
        public string[] foundations = { "", "", "", "" };
        public string talon = "";
        public string stock = "";
        public string[] tableau = { "", "", "", "", "", "", "" };
        public string stage = "playing";
        public string operations = "[]";
        public float gameTime;
        public int score;
        public int move;

        public string json
        {
            get
            {
                List<string> cards = foundations.Concat(tableau).Concat(new[] { talon, stock })
                    .SelectMany(pile => pile.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Select(name => name.ToUpperInvariant()).ToList();
                if (cards.Count != 52 || cards.Distinct().Count() != 52)
                {
                    throw new InvalidOperationException("a saved game holds the 52 cards once each");
                }
                string board = "{\"foundations\":" + piles(foundations) + ",\"talon\":" + pile(talon) + ",\"stock\":" + pile(stock)
                    + ",\"tableau\":" + piles(tableau) + ",\"operations\":" + operations + ",\"stage\":\"" + stage + "\"}";
                return "{\"gameBoard\":" + board + ",\"gameTime\":" + gameTime.ToString(System.Globalization.CultureInfo.InvariantCulture)
                    + ",\"score\":" + score + ",\"move\":" + move + ",\"originalBoard\":" + board + "}";
            }
        }

        /// <summary>
        /// A new data folder holding this game.
        /// </summary>
        public string write()
        {
            string folder = HostRun.newFolder();
            InProcess.run(player =>
            {
                string variable = UnityEngine.Application.PERSISTENT_DATA_PATH_VARIABLE;
                string previous = Environment.GetEnvironmentVariable(variable);
                Environment.SetEnvironmentVariable(variable, folder);
                LocalStorage.instance.setString("playerModel", json);
                LocalStorage.instance.save();
                Environment.SetEnvironmentVariable(variable, previous);
            });
            return folder;
        }

        /// <summary>
        /// Plays the commands in the host on this game.
        /// </summary>
        public HostRun play(params string[] commands)
        {
            return HostRun.play(write(), commands);
        }

        public static string card(string name)
        {
            bool faceUp = name != name.ToLowerInvariant();
            string upper = name.ToUpperInvariant();
            string[] ranks = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
            CardRank.CardRankEnum rank = (CardRank.CardRankEnum)Array.IndexOf(ranks, upper.Substring(0, upper.Length - 1));
            CardType.CardTypeEnum type = (CardType.CardTypeEnum)"SHCD".IndexOf(upper[upper.Length - 1]);
            return "{\"type\":\"" + type + "\",\"rank\":\"" + rank + "\",\"faceUp\":" + (faceUp ? "true" : "false") + "}";
        }

        private static string pile(string cards)
        {
            return "[" + string.Join(",", cards.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(card)) + "]";
        }

        private static string piles(string[] cards)
        {
            return "[" + string.Join(",", cards.Select(pile)) + "]";
        }

        /// <summary>
        /// Every card not named on the board, face down at the bottom of the stock, so that the deck is whole.
        /// </summary>
        public SavedGame withRestInStock()
        {
            stock = string.Join(" ", rest().Select(name => name.ToLowerInvariant()).Concat(new[] { stock })).Trim();
            return this;
        }

        /// <summary>
        /// Every card not named on the board, face up at the bottom of the talon.
        /// </summary>
        public SavedGame withRestInTalon()
        {
            talon = string.Join(" ", rest().Concat(new[] { talon })).Trim();
            return this;
        }

        private List<string> rest()
        {
            HashSet<string> used = new HashSet<string>(foundations.Concat(tableau).Concat(new[] { talon, stock })
                .SelectMany(cards => cards.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Select(name => name.ToUpperInvariant()));
            List<string> rest = new List<string>();
            foreach (string suit in new[] { "S", "H", "C", "D" })
            {
                foreach (string rank in new[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" })
                {
                    if (!used.Contains(rank + suit))
                    {
                        rest.Add(rank + suit);
                    }
                }
            }
            return rest;
        }
    }
}
