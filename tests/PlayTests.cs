/*
 * Drives the game through the host with text commands (tap, drag, press, undo, hint, wait and the
 * dialog buttons) and checks the text screens it answers with. Most tests start from a board built
 * with SavedGame, while some work on the live scene inside InProcess.run. A run yields one answer
 * per command plus the opening screen, so screen(0) is the board before any command and screen(k)
 * the board after the k-th. Commands joined by ';' count as one step, which lets a test send input
 * while a card is still moving. The helpers read the top bar ("Time mm:ss | Move: n | Score: n |")
 * and flatten the piles into one string, so two boards can be compared for equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalsaTo.Host;
using UnityEngine;
using Xunit;
using Position = TalsaTo.PositionInfo.Position;

namespace TalsaTo.Tests
{
    /// <summary>
    /// Playing a game from the host as a player does: one test per job of the issue, then the rules the jobs rest on.
    /// </summary>
    public class PlayTests
    {
        /// <summary>
        /// The thirteen piles in screen order; assertAllCollected picks the non-foundation ones by
        /// leaving out the names that start with "f".
        /// </summary>
        private static readonly string[] PILES = { "stock", "talon", "f1", "f2", "f3", "f4", "t1", "t2", "t3", "t4", "t5", "t6", "t7" };

        // ---------------------------------------------------------------- helpers

        /// <summary>
        /// Plays the commands on the game; every command must be answered with a screen and the game must log no error.
        /// </summary>
        private static HostRun play(SavedGame game, params string[] commands)
        {
            HostRun run = game.play(commands);
            // Any text in the error log fails the test and is quoted in its message.
            Assert.True(run.errors == "", "game errors:\n" + run.errors);
            // One answer per command plus the opening screen; every screen(k) index in the tests
            // relies on this count.
            Assert.Equal(commands.Length + 1, run.answers.Count);
            // Each answer must open with the top bar, which number and seconds also read from.
            Assert.All(run.answers, answer => Assert.StartsWith("Time", answer));
            return run;
        }

        /// <summary>
        /// The piles of a screen, one line each, to compare boards.
        /// </summary>
        private static string board(Screen screen)
        {
            // One "name: cards" line per pile in PILES order; time, moves and score are left out,
            // so equal strings mean equal boards even when the counters differ.
            return string.Join("\n", PILES.Select(pile => pile + ": " + screen.pile(pile)));
        }

        /// <summary>
        /// Reads the integer after "label:" in the top bar, up to the next space; for "Move: 3 |
        /// Score: 15 |" and "Move", the rest trims to "3 | Score..." and gives 3, so the bar's " |
        /// " separators must follow every number.
        /// </summary>
        private static int number(Screen screen, string label)
        {
            string rest = screen.top.Substring(screen.top.IndexOf(label + ":") + label.Length + 1).TrimStart();
            return int.Parse(rest.Substring(0, rest.IndexOf(' ')));
        }

        private static int moves(Screen screen) { return number(screen, "Move"); }

        private static int score(Screen screen) { return number(screen, "Score"); }

        private static int seconds(Screen screen)
        {
            // Takes the five characters after "Time " as mm:ss; "01:05" gives 1 * 60 + 5 = 65.
            string[] time = screen.top.Substring("Time ".Length, 5).Split(':');
            return int.Parse(time[0]) * 60 + int.Parse(time[1]);
        }

        private static string[] repeat(string command, int times)
        {
            return Enumerable.Repeat(command, times).ToArray();
        }

        private static string suit(string suit, int count)
        {
            // The first count ranks of one suit from the ace, so suit("D", 3) is "AD 2D 3D" and
            // suit(x, 13) is a full foundation.
            string[] ranks = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
            return string.Join(" ", ranks.Take(count).Select(rank => rank + suit));
        }

        /// <summary>
        /// Three suits up to the queen and diamonds up to 10 on the foundations. Tapping t7 plays JD up and turns KD, the
        /// last face-down card: QD in the talon and the black kings in the stock (KS on top) are left to collect.
        /// </summary>
        private static SavedGame nearlyCollected()
        {
            // Lowercase cards lie face down: kd shows up later as KD once JD leaves it.
            return new SavedGame
            {
                foundations = new[] { suit("S", 12), suit("H", 12), suit("C", 12), suit("D", 10) },
                tableau = new[] { "", "", "", "", "", "", "kd JD" },
                talon = "QD",
                stock = "kc kh ks",
            };
        }

        /// <summary>
        /// A screen shows a fresh deal: nothing played, 24 cards in the stock and pile N of the tableau holding N cards,
        /// only its top one face up; time, moves and score at zero.
        /// </summary>
        private static void assertNewDeal(Screen screen)
        {
            // 24 in the stock is 52 cards less the 1 + 2 + ... + 7 = 28 that are dealt to the
            // tableau.
            Assert.StartsWith("Time 00:00 | Move: 0 | Score: 0", screen.top);
            Assert.Equal(Enumerable.Repeat("##", 24), screen["stock"]);
            Assert.Empty(screen["talon"]);
            Assert.All(new[] { "f1", "f2", "f3", "f4" }, pile => Assert.Empty(screen[pile]));
            for (int i = 1; i <= 7; ++i)
            {
                List<string> cards = screen["t" + i];
                Assert.Equal(i, cards.Count);
                // "##" is how a screen shows a face-down card.
                Assert.All(cards.Take(i - 1), card => Assert.Equal("##", card));
                Assert.NotEqual("##", cards.Last());
            }
        }

        // ---------------------------------------------------------------- jobs

        [Fact]
        public void drawTurnsTheStockTopOntoTheThirdTalonSlotAndShiftsTheOthersBack()
        {
            // Works on the shared live game instead of a saved board, so the four draws are undone
            // at the end to leave that game as it was found.
            InProcess.run(player =>
            {
                GameBoardView view = player.scene.myGameBoardView;
                Assert.True(view.stock.Count >= 4, "the shared game needs cards in its stock");
                // The newest card lies on the third slot, the two before it on the second and first, older ones under the
                // first.
                Action slots = () =>
                {
                    List<CardView> talon = view.talon;
                    for (int i = 0; i < talon.Count; ++i)
                    {
                        // The last three talon cards take slots 0, 1 and 2, and older ones stay
                        // under slot 0; with 5 cards the offset is 2, so indices 0 to 2 map to
                        // slot 0, index 3 to 1 and index 4 to 2. With 2 cards they map to slots 1
                        // and 2, so the newest card is always on the third slot.
                        int slot = Math.Max(0, i - (talon.Count - 3));
                        Assert.Equal(Position.firstTalon + slot, talon[i].positionInfo.position);
                        // Both the logical position and the card's place in the scene must match
                        // the slot, within 0.001.
                        Assert.True((view.myTalon[slot].transform.position - talon[i].transform.position).magnitude < 0.001f,
                            Player.cardName(talon[i].model) + " is not on talon slot " + (slot + 1));
                    }
                };
                int talonBefore = view.talon.Count;
                int movesBefore = moves(new Screen(player.screen()));
                for (int draw = 1; draw <= 4; ++draw)
                {
                    // The stock's last card is its top one and must come out as the talon's last.
                    string top = Player.cardName(view.stock.Last().model);
                    int stock = view.stock.Count;
                    Screen screen = new Screen(player.execute("tap stock"));
                    Assert.Equal(stock - 1, screen["stock"].Count);
                    Assert.Equal(top, screen["talon"].Last());
                    // Every draw counts as one move.
                    Assert.Equal(movesBefore + draw, moves(screen));
                    slots();
                }
                // Left as found; the undos put the slots back too.
                for (int draw = 1; draw <= 4; ++draw)
                {
                    // After each undo the remaining cards must sit on their slots again.
                    player.execute("undo");
                    slots();
                }
                Assert.Equal(talonBefore, view.talon.Count);
            });
        }

        [Fact]
        public void recycleTurnsTheTalonBackIntoTheStockInItsOldOrderAndDoesNothingWhenBothAreEmpty()
        {
            // The stock is empty, so the first tap recycles the three talon cards; KD is the only
            // face-up tableau card.
            SavedGame game = new SavedGame
            {
                foundations = new[] { suit("S", 13), suit("H", 13), suit("C", 12), "" },
                tableau = new[] { "3d 4d 5d 6d 7d 8d 9d 10d jd qd KD", "", "", "", "", "", "" },
                talon = "2D KC AD",
            };
            // Screens: 1 recycle, 2 to 4 draw the three cards back, 5 to 7 play AD onto the empty
            // fourth foundation, KC onto the clubs' queen and 2D onto AD, and 8 taps an empty
            // stock.
            HostRun run = play(game, "tap stock", "tap stock", "tap stock", "tap stock",
                "tap talon", "tap talon", "tap talon", "tap stock");
            Screen recycled = run.screen(1);
            Assert.Equal("## ## ##", recycled.pile("stock"));
            Assert.Empty(recycled["talon"]);
            // A recycle counts one move and scores nothing.
            Assert.Equal(1, moves(recycled));
            Assert.Equal(0, score(recycled));
            // Drawn again, the cards come back in the order they had.
            Assert.Equal("2D KC AD", run.screen(4).pile("talon"));
            Assert.Empty(run.screen(4)["stock"]);
            // Stock and talon empty: the tap does nothing.
            Assert.Empty(run.screen(7)["talon"]);
            Assert.Equal(board(run.screen(7)), board(run.last));
            Assert.Equal(moves(run.screen(7)), moves(run.last));
        }

        /// <summary>
        /// AS 2S, AH and AC on the foundations, f3 empty; KS alone on t1; 9H 8S on a face-down 4C; 10C, 3H, JD and QC on
        /// the other piles (none empty); AD on top of the talon with 2D under it; the rest face down in the stock.
        /// </summary>
        private static SavedGame tapBoard()
        {
            // withRestInStock deals every card the board leaves out face down into the stock.
            return new SavedGame
            {
                foundations = new[] { "AS 2S", "AH", "", "AC" },
                tableau = new[] { "KS", "QC", "4c 9H 8S", "10C", "3H", "JD", "6c 7H" },
                talon = "2D AD",
            }.withRestInStock();
        }

        [Fact]
        public void tapToMoveFoundationFirstElseTableauTurnsTheUncoveredCardOrShakesInPlace()
        {
            // Trace: AD and then 2D go from the talon to f3; tapping 9H (t3, second card) carries
            // 8S onto 10C; tapping f1 moves 2S onto 3H; KS has no target.
            HostRun run = play(tapBoard(), "tap talon", "tap talon", "tap t3 2", "tap f1", "tap t1");
            Assert.Equal("AD", run.screen(1).pile("f3"));        // an ace onto an empty foundation
            Assert.Equal("AD 2D", run.screen(2).pile("f3"));     // then the same suit one rank up
            Assert.Empty(run.screen(2)["talon"]);
            Assert.Equal("10C 9H 8S", run.screen(3).pile("t4")); // the card with what lies on it, onto the other colour
            Assert.Equal("4C", run.screen(3).pile("t3"));        // and the uncovered card turns face up
            Assert.Equal("AS", run.screen(4).pile("f1"));        // a foundation's top card goes to the tableau
            Assert.Equal("3H 2S", run.screen(4).pile("t5"));
            // The shake counts no move, so five commands make four moves.
            Assert.Equal(board(run.screen(4)), board(run.screen(5))); // KS has no place: it stays
            Assert.Equal(4, moves(run.screen(5)));
        }

        [Fact]
        public void dragToMoveDropsOnAnAllowedPileElseTheCardGoesBack()
        {
            // 9H onto JD is refused; 9H 8S onto 10C is allowed; AD onto the empty f3 is allowed;
            // JD onto KS is refused because it is not one rank down. Two moves in all.
            HostRun run = play(tapBoard(), "drag t3 2 t6", "drag t3 2 t4", "drag talon f3", "drag t6 t1");
            Assert.Equal(board(run.screen(0)), board(run.screen(1)));
            Assert.Equal(0, moves(run.screen(1)));
            Assert.Equal("10C 9H 8S", run.screen(2).pile("t4"));
            Assert.Equal("4C", run.screen(2).pile("t3"));
            Assert.Equal("AD", run.screen(3).pile("f3"));
            Assert.Equal("2D", run.screen(3).pile("talon"));
            Assert.Equal(board(run.screen(3)), board(run.screen(4)));
            Assert.Equal(2, moves(run.screen(4)));

            // A card dropped on no pile goes back, also after a tap on a face-down card.
            InProcess.run(player =>
            {
                List<CardView>[] tableau = player.scene.myGameBoardView.tableau;
                // covered is a pile whose bottom card is face down; dragged is a pile whose top
                // card is face up.
                int covered = Array.FindIndex(tableau, pile => pile.Count > 1 && !pile[0].model.faceUp);
                int dragged = Array.FindIndex(tableau, pile => pile.Count > 0 && pile.Last().model.faceUp);
                Assert.True(covered >= 0 && dragged >= 0, "the shared game needs a face-down and a face-up tableau card");
                Vector3 place = tableau[dragged].Last().transform.position;
                // Tapping a face-down card first checks that this tap leaves no drag state that
                // would stop the card from going back.
                player.execute("tap t" + (covered + 1) + " 1");
                // The stock takes no card, so the drop must fail and the card return to where it
                // was.
                player.execute("drag t" + (dragged + 1) + " stock");
                Assert.True((tableau[dragged].Last().transform.position - place).magnitude < 0.001f, "the card did not go back");
            });
        }

        [Fact]
        public void scoreAndMovesEachMoveAddsItsPointsAndOneMoveToTheTopBar()
        {
            SavedGame game = new SavedGame
            {
                foundations = new[] { "AS", "AH", "", "" },
                tableau = new[] { "KS", "QH", "", "", "3s 2H", "", "10d 9C" },
                talon = "2S JC",
            }.withRestInStock();
            // Trace: JC onto QH +5, 2S onto AS +10 (15), 2H onto AH turning 3S +15 (30), 2H from
            // the foundation back onto 3S −15 (15).
            HostRun run = play(game, "tap talon", "tap talon", "tap t5", "tap f2");
            Assert.Equal("QH JC", run.screen(1).pile("t2"));
            Assert.Contains("Move: 1 | Score: 5 |", run.screen(1).top);   // talon to tableau
            Assert.Contains("Move: 2 | Score: 15 |", run.screen(2).top);  // talon to foundation
            Assert.Equal("3S", run.screen(3).pile("t5"));
            Assert.Contains("Move: 3 | Score: 30 |", run.screen(3).top);  // tableau to foundation, uncovering a card
            Assert.Equal("3S 2H", run.screen(4).pile("t5"));
            Assert.Contains("Move: 4 | Score: 15 |", run.screen(4).top);  // foundation to tableau
        }

        [Fact]
        public void undoTakesBackDrawRecycleAndUncoveringMovesInReverseOrderWithTheirPoints()
        {
            // One card in the stock and the rest in the talon: the first tap draws 5H and the
            // second, on an empty stock, recycles.
            SavedGame game = new SavedGame
            {
                foundations = new[] { "AS", "AH", "", "" },
                tableau = new[] { "KS", "", "", "", "3s 2H", "", "10d 9C" },
                stock = "5h",
            }.withRestInTalon();
            // Screens: 1 draw, 2 recycle, 3 2H to the foundation turning 3S, 4 to 6 undo those
            // three, 7 an undo with nothing left to take back.
            HostRun run = play(game, "tap stock", "tap stock", "tap t5", "undo", "undo", "undo", "undo");
            // The Undo button is shown disabled when the history is empty and enabled after any
            // move.
            Assert.Contains("[Undo (disabled)]", run.screen(0).text);
            Assert.Contains("[Undo]", run.screen(1).text);
            Assert.Empty(run.screen(2)["talon"]);
            Assert.Equal(15, score(run.screen(3)));
            Assert.Equal("## 2H", run.screen(4).pile("t5"));           // the uncovered card is face down again
            Assert.Equal(board(run.screen(2)), board(run.screen(4)));
            Assert.Equal(0, score(run.screen(4)));
            Assert.Equal(board(run.screen(1)), board(run.screen(5)));  // the recycle
            Assert.Equal(board(run.screen(0)), board(run.screen(6)));  // the draw
            Assert.Contains("[Undo (disabled)]", run.screen(6).text);
            // An undo with an empty history leaves the board as it is.
            Assert.Equal(board(run.screen(0)), board(run.screen(7)));
            Assert.Equal(0, score(run.last));
        }

        /// <summary>
        /// Legal moves: QH onto KS (t1), 2H from the talon onto AH; then the stock's top card (3H) if it holds any.
        /// </summary>
        private static SavedGame hintBoard(string stock)
        {
            return new SavedGame
            {
                foundations = new[] { "", "AH", "", "" },
                tableau = new[] { "KS", "2s QH", "3c 4c 6C", "", "", "", "" },
                talon = "2H",
                stock = stock,
            }.withRestInTalon();
        }

        /// <summary>
        /// The cards the hint halo went around, in turn, on the first screens of a run.
        /// </summary>
        private static List<string> hints(HostRun run, int screens)
        {
            List<string> shown = new List<string>();
            foreach (string answer in run.answers.Take(screens))
            {
                // Only the first "Hint halo around" line of each answer is read.
                string line = answer.Split('\n').FirstOrDefault(text => text.StartsWith("Hint halo around "));
                // 17 is the length of "Hint halo around ". A card is added only when it differs
                // from the last one added, so a halo that stays over several screens counts once;
                // a later return to an earlier card would be added again.
                if (line != null && (shown.Count == 0 || shown.Last() != line.Substring(17)))
                {
                    shown.Add(line.Substring(17));
                }
            }
            return shown;
        }

        [Fact]
        public void hintShowsEachLegalMoveThenTheDrawOrRecycleAndATapCancelsIt()
        {
            // Answers: 0 the opening screen, 1 the first hint, 2 to 41 the waits, 42 the second
            // hint, 43 the tap, 44 the final wait; hints reads answers 0 to 41.
            List<string> commands = new[] { "hint" }.Concat(repeat("wait 0.1", 40)).Concat(new[] { "hint", "tap t3", "wait 3" }).ToList();
            HostRun run = play(hintBoard("5h 3h"), commands.ToArray());
            // After the two legal moves the halo goes to the stock's face-down top card, shown as
            // "##".
            Assert.Equal(new[] { "QH", "2H", "##" }, hints(run, 42));
            // A new hint starts over at the first legal move.
            Assert.Contains("Hint halo around QH", run.screen(42).text);
            Assert.DoesNotContain("Hint halo", run.screen(43).text);
            Assert.DoesNotContain("Hint halo", run.last.text);
            // No answer changes the board: neither the hints nor the tap on 6C, which has nowhere
            // to go, moves a card.
            Assert.All(run.answers, answer => Assert.Equal(board(run.screen(0)), board(new Screen(answer))));
            Assert.Equal(0, moves(run.last));

            HostRun recycle = play(hintBoard(""), new[] { "hint" }.Concat(repeat("wait 0.1", 40)).ToArray());
            // With an empty stock the last hint goes around the stock pile itself, offering the
            // recycle.
            Assert.Equal(new[] { "QH", "2H", "Stock" }, hints(recycle, 42));
        }

        [Fact]
        public void pressHighlightHaloAroundTheCardAndTheCardsOnItFadesOnRelease()
        {
            SavedGame game = new SavedGame { tableau = new[] { "KS", "", "4c 9H 8S", "", "", "", "" } }.withRestInStock();
            // Pressing 9H, the second card of t3, also highlights 8S, which lies on it.
            HostRun run = play(game, "press t3 2", "release");
            Assert.Contains("Halo around 9H 8S", run.screen(1).text);
            Assert.DoesNotContain("Halo around", run.screen(2).text);
            Assert.Equal(board(run.screen(0)), board(run.screen(2)));
        }

        private static int[] foundationCounts(Screen screen)
        {
            return new[] { "f1", "f2", "f3", "f4" }.Select(pile => screen[pile].Count).ToArray();
        }

        private static void assertAllCollected(Screen screen)
        {
            // Every suit is complete from ace to king, the stock, talon and tableau are empty, and
            // the end dialog is open.
            Assert.Equal(new[] { suit("S", 13), suit("H", 13), suit("C", 13), suit("D", 13) },
                new[] { "f1", "f2", "f3", "f4" }.Select(screen.pile));
            Assert.All(PILES.Where(pile => !pile.StartsWith("f")), pile => Assert.Empty(screen[pile]));
            Assert.Contains("Dialog GameEndDialog", screen.text);
        }

        [Fact]
        public void collectionDialogOnceNoCardIsFaceDownAutomaticallyRankByRankWithPointsManuallyByHand()
        {
            // "automatically" is sent together with a short wait, then forty more 0.1 s waits
            // catch the collection on its way, and 5 s lets it finish.
            string[] automatic = new[] { "tap t7", "automatically;wait 0.1" }.Concat(repeat("wait 0.1", 40)).Concat(new[] { "wait 5" }).ToArray();
            HostRun run = play(nearlyCollected(), automatic);
            Assert.DoesNotContain("Dialog", run.screen(0).text);
            Assert.Equal("KD", run.screen(1).pile("t7"));
            Assert.Contains("Dialog CardCollectionDialog: Collect Cards [Automatically] [Manually]", run.screen(1).text);
            // Tapping t7 plays JD to the foundation (+10) and turns KD (+5); the dialog opens once
            // no card is face down.
            Assert.Equal(15, score(run.screen(1)));
            // Rank by rank: no suit gets a card while another still lacks the rank below it.
            for (int i = 2; i < run.answers.Count; ++i)
            {
                int[] counts = foundationCounts(run.screen(i));
                // At every screen the foundation counts differ by at most one, which is what rank
                // by rank means here.
                Assert.True(counts.Max() <= counts.Min() + 1, "screen " + i + ":\n" + run.screen(i).text);
            }
            // At least four distinct card totals across the screens show that the collection was
            // not done in a single step.
            Assert.True(run.answers.Skip(2).Select(answer => new Screen(answer)).Select(screen => foundationCounts(screen).Sum()).Distinct().Count() >= 4,
                "the collection was not seen on its way");
            assertAllCollected(run.last);
            // The automatic collection scores 10 for each of the five cards left: QD, KD and the
            // three kings from the stock.
            Assert.Equal(15 + 5 * 10, score(run.last));

            // By hand: QD and KD go up, then each king is drawn and played from the talon; screen
            // 9 has KC drawn but not yet played, so no dialog is open.
            HostRun manual = play(nearlyCollected(), "tap t7", "manually", "tap talon", "tap t7", "tap stock", "tap talon", "tap stock", "tap talon",
                "tap stock", "tap talon");
            Assert.DoesNotContain("Dialog", manual.screen(2).text);
            Assert.Equal("KD", manual.screen(2).pile("t7"));
            Assert.DoesNotContain("Dialog", manual.screen(9).text);
            assertAllCollected(manual.last);
        }

        [Fact]
        public void endDialogPlayAgainDealsTheSameGameFromTheStartNextGameDealsANewOne()
        {
            SavedGame game = nearlyCollected();
            // Non-zero counters in the save show that Play Again resets them instead of keeping
            // the saved ones.
            game.score = 100;
            game.move = 20;
            game.gameTime = 65;
            // Screens: 1 the collection dialog, 2 the end dialog, 3 Play Again, 4 and 5 the same
            // finish again, 6 Next Game.
            HostRun run = play(game, "tap t7", "automatically", "playAgain", "tap t7", "automatically", "nextGame");
            Assert.StartsWith("Time 01:05 | Move: 20 | Score: 100", run.screen(0).top);
            Assert.Contains("Dialog GameEndDialog: [Next Game] [Play Again]", run.screen(2).text);
            // Play Again brings back the board as it was when the game was loaded.
            Assert.Equal(board(run.screen(0)), board(run.screen(3)));
            Assert.StartsWith("Time 00:00 | Move: 0 | Score: 0", run.screen(3).top);
            Assert.DoesNotContain("Dialog", run.screen(3).text);
            Assert.Contains("Dialog GameEndDialog", run.screen(5).text);
            assertNewDeal(run.last);
            Assert.DoesNotContain("Dialog", run.last.text);
        }

        [Fact]
        public void pauseStopsTheTimeResumeGoesOnOutsideClosesPlayAgainAndNextGameDeal()
        {
            // Screens: 2 pause, 3 wait while paused, 4 resume, 5 wait, 6 pause, 7 tap outside, 8
            // draw, 9 and 10 Play Again, 11 draw, 12 and 13 Next Game.
            HostRun run = play(tapBoard(), "wait 3", "game", "wait 5", "resume", "wait 3", "game", "outside", "tap stock",
                "game", "playAgain", "tap stock", "game", "nextGame");
            Assert.Contains("Dialog GamePauseDialog: [Next Game] [Play Again] [Resume]", run.screen(2).text);
            // The clock stands still for the 5 s wait behind the pause dialog.
            Assert.Equal(seconds(run.screen(2)), seconds(run.screen(3)));
            Assert.DoesNotContain("Dialog", run.screen(4).text);
            // The 2 to 4 s ranges leave room for timing jitter around a 3 s wait.
            Assert.InRange(seconds(run.screen(5)) - seconds(run.screen(4)), 2, 4);
            Assert.Contains("Dialog GamePauseDialog", run.screen(6).text);
            Assert.DoesNotContain("Dialog", run.screen(7).text);
            Assert.Equal(1, moves(run.screen(8)));
            Assert.Equal(board(run.screen(0)), board(run.screen(10)));
            Assert.StartsWith("Time 00:00 | Move: 0 | Score: 0", run.screen(10).top);
            Assert.DoesNotContain("Dialog", run.screen(10).text);
            // After Play Again the stock is in the same order, so the same first draw gives the
            // same board as screen 8.
            Assert.Equal(board(run.screen(8)), board(run.screen(11)));  // the same stock: the same card is drawn
            assertNewDeal(run.last);
            Assert.DoesNotContain("Dialog", run.last.text);
        }

        [Fact]
        public void gameTimeCountsWhilePlayingStopsWhileADialogIsOpen()
        {
            // Screens: 1 wait while playing, 2 the collection dialog opens, 3 wait with the dialog
            // open, 4 dialog closed, 5 wait while playing.
            HostRun run = play(nearlyCollected(), "wait 5", "tap t7", "wait 5", "manually", "wait 3");
            Assert.InRange(seconds(run.screen(1)) - seconds(run.screen(0)), 4, 6);
            Assert.Contains("Dialog CardCollectionDialog", run.screen(2).text);
            Assert.Equal(seconds(run.screen(2)), seconds(run.screen(3)));
            Assert.InRange(seconds(run.screen(5)) - seconds(run.screen(4)), 2, 4);
        }

        [Fact]
        public void inputWhileCardsMoveOrDuringCollectionIsIgnored()
        {
            // In each step the second command arrives while the first one's card is still moving
            // and must be dropped: the second draw, the undo, the hint, the pause, and the drag of
            // 2S onto 3H.
            HostRun run = play(tapBoard(), "tap stock;tap stock", "tap stock;undo", "tap stock;hint", "tap stock;game", "tap t3 2;drag f1 t5");
            for (int i = 1; i <= 4; ++i)
            {
                // Each step draws exactly one card and counts exactly one move.
                Assert.Equal(run.screen(0)["stock"].Count - i, run.screen(i)["stock"].Count);
                Assert.Equal(i, moves(run.screen(i)));
            }
            Assert.DoesNotContain("Hint halo", run.screen(3).text);
            Assert.DoesNotContain("Dialog", run.screen(4).text);
            // The last step keeps only the tap: 9H 8S onto 10C, while 2S stays on f1.
            Assert.Equal("10C 9H 8S", run.last.pile("t4"));
            Assert.Equal("AS 2S", run.last.pile("f1"));
            Assert.Equal("3H", run.last.pile("t5"));
            Assert.Equal(5, moves(run.last));

            // Undo, pause, hint and a draw are sent while the automatic collection runs; the
            // result must equal an undisturbed collection, score included.
            HostRun collection = play(nearlyCollected(), "tap t7", "automatically;wait 0.7;undo;game;hint;tap stock");
            assertAllCollected(collection.last);
            Assert.DoesNotContain("GamePauseDialog", collection.last.text);
            Assert.Equal(15 + 5 * 10, score(collection.last));
        }

        // ---------------------------------------------------------------- rules

        [Fact]
        public void matchingFoundationBeforeTableauKingToEmptyOtherColourOneRankDownTalonTopOnlyRunOnlyToTableau()
        {
            SavedGame game = new SavedGame
            {
                foundations = new[] { "AS", "AH 2H 3H 4H", "", "" },
                tableau = new[] { "3D", "8d KC", "9H", "10D", "7c 5H 4S", "6C", "" },
                talon = "AD 2S",
            }.withRestInStock();
            // Trace: tapping AD, the talon's second card, does nothing; 2S goes to its foundation
            // before 3D; KC goes to the empty t7 and turns 8D; 9H stays because 10D is also red;
            // tapping 5H moves it with 4S onto 6C.
            HostRun run = play(game, "tap talon 1", "tap talon", "tap t2", "tap t3", "tap t5 2");
            Assert.Equal(board(run.screen(0)), board(run.screen(1)));  // AD lies under the talon's top card
            Assert.Equal("AS 2S", run.screen(2).pile("f1"));           // not onto 3D
            Assert.Equal("3D", run.screen(2).pile("t1"));
            Assert.Equal("KC", run.screen(3).pile("t7"));              // a king onto the empty pile
            Assert.Equal("8D", run.screen(3).pile("t2"));
            Assert.Equal(board(run.screen(3)), board(run.screen(4)));  // 9H: 10D is the same colour
            Assert.Equal("6C 5H 4S", run.screen(5).pile("t6"));        // under 4S, 5H goes with it and not onto 4H
            Assert.Equal("AH 2H 3H 4H", run.screen(5).pile("f2"));
            Assert.Equal("7C", run.screen(5).pile("t5"));
        }

        [Fact]
        public void scoreTablePointsOfEachMoveKindFlipBonusOnlyWhenTrue()
        {
            InProcess.run(player =>
            {
                // A face-up five of spades to build the operations from; the assertions vary only
                // the positions and flipOver.
                CardModel card = CardModel.create(CardType.CardTypeEnum.spade, CardRank.CardRankEnum.five, true);
                Func<Position, Position, bool?, int> points = (from, to, flipOver) => CardOperationModel.create(from, to, card, flipOver).score;
                // The flip bonus is added only on moves out of the tableau: talon to tableau stays
                // at 5 with flipOver true.
                Assert.Equal(5, points(Position.thirdTalon, Position.thirdPileInTableau, null));
                Assert.Equal(5, points(Position.thirdTalon, Position.thirdPileInTableau, true));
                Assert.Equal(10, points(Position.thirdTalon, Position.secondFoundation, null));
                Assert.Equal(0, points(Position.thirdTalon, Position.stock, null));
                Assert.Equal(0, points(Position.stock, Position.thirdTalon, null));
                Assert.Equal(10, points(Position.stock, Position.fourthFoundation, null));
                // Any move onto a foundation scores 10 (from talon, stock or tableau); only a true
                // flipOver adds 5, while null and false add nothing.
                Assert.Equal(10, points(Position.fifthPileInTableau, Position.firstFoundation, null));
                Assert.Equal(10, points(Position.fifthPileInTableau, Position.firstFoundation, false));
                Assert.Equal(15, points(Position.fifthPileInTableau, Position.firstFoundation, true));
                Assert.Equal(0, points(Position.firstPileInTableau, Position.seventhPileInTableau, null));
                Assert.Equal(0, points(Position.firstPileInTableau, Position.seventhPileInTableau, false));
                Assert.Equal(5, points(Position.firstPileInTableau, Position.seventhPileInTableau, true));
                // A card taken back from a foundation costs 15, and a move between foundations
                // scores nothing.
                Assert.Equal(-15, points(Position.thirdFoundation, Position.secondPileInTableau, null));
                Assert.Equal(0, points(Position.thirdFoundation, Position.firstFoundation, null));
            });
        }

        [Fact]
        public void undoOfEachMoveKindPutsTheBoardAndScoreBack()
        {
            SavedGame game = new SavedGame
            {
                foundations = new[] { "AS 2S", "AH", "", "" },
                tableau = new[] { "KS", "QH", "3D", "10C 9H 8S", "10S", "5c 7D", "jd QC" },
                talon = "2H JC",
            }.withRestInStock();
            // Each move is followed by its undo; the last pair checks two moves undone in reverse
            // order. 7D onto 8S in t4 turns 5C.
            HostRun run = play(game, "tap talon", "undo", "tap f1", "undo", "tap t4 2", "undo", "tap t6", "undo",
                "tap talon", "tap talon", "undo", "undo");
            Assert.Equal("QH JC", run.screen(1).pile("t2"));         // talon to tableau
            Assert.Equal("3D 2S", run.screen(3).pile("t3"));         // foundation to tableau
            Assert.Equal("10S 9H 8S", run.screen(5).pile("t5"));     // a run, tableau to tableau
            Assert.Equal("10C 9H 8S 7D", run.screen(7).pile("t4"));  // tableau to tableau, uncovering 5C
            Assert.Equal("5C", run.screen(7).pile("t6"));
            Assert.Equal("AH 2H", run.screen(10).pile("f2"));        // talon to foundation
            // Every single undo brings back the start board and a zero score.
            foreach (int undo in new[] { 2, 4, 6, 8, 12 })
            {
                Assert.Equal(board(run.screen(0)), board(run.screen(undo)));
                Assert.Equal(0, score(run.screen(undo)));
            }
            // Undoing the second of two moves returns to the board and score after the first.
            Assert.Equal(board(run.screen(9)), board(run.screen(11)));
            Assert.Equal(score(run.screen(9)), score(run.screen(11)));
        }

        [Fact]
        public void stagesDialogOnlyWhenNoCardIsFaceDownRestoredDialogStagesShowTheirDialogAgain()
        {
            // Two face-down cards remain (qs under JD, kd under QC) with spades and clubs up to
            // the jack.
            SavedGame twoDown = nearlyCollected();
            twoDown.foundations[0] = suit("S", 11);
            twoDown.foundations[2] = suit("C", 11);
            twoDown.tableau[5] = "qs JD";
            twoDown.tableau[6] = "kd QC";
            // JD goes to the diamonds and turns QS, but KD is still face down, so no dialog opens.
            HostRun run = play(twoDown, "tap t6");
            Assert.Equal("QS", run.last.pile("t6"));
            Assert.DoesNotContain("Dialog", run.last.text);           // KD is still face down

            SavedGame collectionDialog = nearlyCollected();
            // The saved stage alone makes the dialog show again when the game is loaded.
            collectionDialog.stage = "showingCardCollectionDialog";
            HostRun restored = play(collectionDialog, "manually", "tap t7");
            Assert.Contains("Dialog CardCollectionDialog", restored.screen(0).text);
            Assert.DoesNotContain("Dialog", restored.screen(1).text);
            Assert.Equal(suit("D", 11), restored.last.pile("f4"));     // and the game goes on by hand

            SavedGame endDialog = nearlyCollected();
            // A tap outside closes the pause dialog, but the end dialog must stay open.
            endDialog.stage = "showingGameEndDialog";
            HostRun ended = play(endDialog, "outside");
            Assert.Contains("Dialog GameEndDialog", ended.screen(0).text);
            Assert.Contains("Dialog GameEndDialog", ended.last.text);  // it does not close on touch
        }
    }
}
