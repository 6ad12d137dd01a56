/*
 * Tests the game around its board: saving and restoring, the top bar, labels, loading, ads and
 * logging. Some tests run the game as a separate host process with HostRun.play, given a save
 * folder, environment variables and commands, and read back one text screen for each command.
 * Others run inside the test process with InProcess.run, where Engine.step advances time frame by
 * frame. Environment variables set the machine's time zone, language, power-supply folder and
 * which ad units find no ad. In-process tests change shared singletons, the environment and the
 * scene, so each one puts them back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using GoogleMobileAds.Api;
using LitJson;
using TalsaTo.Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using L = TalsaTo.I18n.I18nEnum;

namespace TalsaTo.Tests
{
    /// <summary>
    /// Around the game: saving and restoring, the top bar's clock and battery, labels in four languages, loading, ads
    /// and logging. One test a job as its player meets it, then the rules these rest on.
    /// </summary>
    public class AroundTests
    {
        /// <summary>
        /// Ad unit ids in these tests are this prefix plus a number: banners 9 and 10,
        /// interstitials 3, 4 and 5.
        /// </summary>
        private const string UNIT = "ADMOB_AD_UNIT_ID_PLACEHOLDER_";
        /// <summary>
        /// Names the environment variable that tells the game which ad unit finds no ad, as in
        /// env(NO_FILL, UNIT + "9").
        /// </summary>
        private const string NO_FILL = MobileAds.NO_FILL_VARIABLE;
        /// <summary>
        /// Names the environment variable that points at a folder of power supplies; powerSupply
        /// builds one with a battery, and an empty new folder means no battery at all.
        /// </summary>
        private const string POWER = SystemInfo.POWER_SUPPLY_PATH_VARIABLE;
        /// <summary>
        /// One frame's time; the waiting loops step by it and their tolerances are counted in
        /// frames.
        /// </summary>
        private const float FRAME = Player.FRAME_TIME;

        // ---------------- Jobs, as a player meets them ----------------

        [Fact]
        public void aGameLeftByQuittingComesBackAsItWas()
        {
            // The seventh pile holds the 7c with the ace on it; withRestInTalon puts the rest of
            // the deck in the talon, and write returns the save folder.
            string folder = new SavedGame { tableau = new[] { "KS", "QH", "JC", "10D", "9S", "8H", "7c AS" }, stock = "3h 2s 4h" }
                .withRestInTalon().write();
            // A card drawn, two seconds played, the ace sent home: the last card turns and the collection dialog opens.
            HostRun first = HostRun.play(folder, "tap stock", "wait 2", "tap t7", "quit");
            // The screen after "quit" is the state that was saved.
            Screen left = first.last;
            Assert.True(left.has("Time 00:02 | Move: 2 |") && left.has("Dialog CardCollectionDialog"), left.text);
            // Keys go into PlayerPrefs encrypted (see Security.instance.encrypt below), so the
            // plain key names must never appear in the prefs file on disk.
            string prefs = File.ReadAllText(Path.Combine(folder, "playerprefs.json"));
            Assert.DoesNotContain("playerModel", prefs);
            Assert.DoesNotContain("gameBoard", prefs);

            // Restores from the same folder: "manually" answers the collection dialog, then the
            // two undos take back the ace's move and then the draw.
            HostRun again = HostRun.play(folder, "manually", "undo", "undo");
            // Board, time, score, moves, the undo button and the stage's dialog, all as they were left.
            Assert.Equal(withoutClock(left.text), withoutClock(again.screen(0).text));
            // screen(2) follows the first undo: the ace is back on the seventh pile and the first
            // foundation is empty.
            Assert.Equal("## AS", again.screen(2).pile("t7"));
            Assert.Equal("", again.screen(2).pile("f1"));
            // After the second undo the three stock cards are face down in the stock again, and
            // with no move left undo is disabled.
            Assert.Equal("## ## ##", again.screen(3).pile("stock"));
            Assert.True(again.screen(3).has("[Undo (disabled)]"), again.screen(3).text);
            // Both runs' error output together must be empty.
            Assert.Equal("", first.errors + again.errors);
        }

        [Fact]
        public void theTopBarShowsTheMachineClockAndBattery()
        {
            // "Etc/GMT-3" is three hours ahead of UTC because POSIX zone names invert the sign.
            // The minute taken before and after the run bounds what the clock can show.
            string before = DateTime.UtcNow.AddHours(3).ToString("HH:mm", CultureInfo.InvariantCulture);
            Screen charged = HostRun.play(HostRun.newFolder(), env("TZ", "Etc/GMT-3", POWER, powerSupply(80))).screen(0);
            // No time zone is set here, so only the clock's form is checked. The empty folder
            // holds no battery.
            Screen none = HostRun.play(HostRun.newFolder(), env(POWER, HostRun.newFolder())).screen(0);
            string after = DateTime.UtcNow.AddHours(3).ToString("HH:mm", CultureInfo.InvariantCulture);

            // With a battery the top bar ends with the clock and then the battery percent.
            Assert.Matches(@"\| Clock (" + before + "|" + after + @") \| Battery 80%$", charged.top);
            // Without a battery the top bar ends with the clock.
            Assert.Matches(@"\| Clock \d\d:\d\d$", none.top);
        }

        [Fact]
        public void labelsAreInTheMachineLanguage()
        {
            // Each locale maps to the I18nItem field that should supply its labels.
            I18n table = new I18n();
            Dictionary<string, Func<I18n.I18nItem, string>> languages = new Dictionary<string, Func<I18n.I18nItem, string>>
            {
                { "en_GB.UTF-8", item => item.english },
                { "zh_CN.UTF-8", item => item.chineseSimplified },
                { "zh_TW.UTF-8", item => item.chineseTraditional },
                { "it_IT.UTF-8", item => item.italian },
            };
            foreach (KeyValuePair<string, Func<I18n.I18nItem, string>> language in languages)
            {
                // t looks up a label's text in the language under test.
                Func<L, string> t = name => language.Value(table.getItemByEnum(name));
                // A game saved at the collection dialog, so that every label comes on screen.
                SavedGame game = new SavedGame { tableau = new[] { "KS", "QH", "JC", "10D", "9S", "8H", "7C" }, stage = "showingCardCollectionDialog" };
                // "manually" closes the saved collection dialog and "game" opens the pause dialog,
                // which screen(2) shows.
                HostRun run = HostRun.play(game.withRestInStock().write(), env("LC_ALL", language.Key), "manually", "game");

                Screen start = run.screen(0);
                Assert.Contains(t(L.move) + " 0 | " + t(L.score) + " 0 |", start.top);
                Assert.Contains("[" + t(L.hint) + "] [" + t(L.game) + "] [" + t(L.undo) + " (disabled)]", start.text);
                Assert.Contains("Dialog CardCollectionDialog: " + t(L.collectCards) + " [" + t(L.automatically) + "] [" + t(L.manually) + "]", start.text);
                Assert.Contains("Dialog GamePauseDialog: [" + t(L.nextGame) + "] [" + t(L.playAgain) + "] [" + t(L.resume) + "]", run.screen(2).text);
            }
        }

        [Fact]
        public void theLoadingBarFillsOverItsTimeAndThenGoes()
        {
            // The loading view is stretched over the canvas, the parent of the game view.
            InProcess.run(player =>
            {
                RectTransform view = rect("LoadingView", player.scene.myGameView.transform.parent, 0, 0, 1, 1);
                GameObject gameObject = view.gameObject;
                try
                {
                    LoadingView loading = view.gameObject.AddComponent<LoadingView>();
                    // A total of 0.5 s takes exactly four steps of 0.125 s to fill.
                    loading.myTotalLoadingTime = 0.5f;
                    loading.myProgress = rect("Progress", view, 0.1f, 0.45f, 0.9f, 0.55f).gameObject.AddComponent<Slider>();
                    List<float> values = new List<float>();
                    for (int i = 0; i < 4; ++i)
                    {
                        Engine.step(0.125f);
                        values.Add(loading.myProgress.value);
                    }
                    Assert.Equal(0.5f, loading.myProgress.maxValue);
                    // The value grows by the elapsed time each frame, and the maximum is the total
                    // time, so 0.125, 0.25, 0.375 and then 0.5.
                    Assert.Equal(new[] { 0.125f, 0.25f, 0.375f, 0.5f }, values);
                    // Destroyed Unity objects compare equal to null, so this shows the view still
                    // exists after the frame that filled the bar.
                    Assert.True(gameObject != null, "the full bar is drawn once before the view goes");
                    Engine.step(0.125f);
                    Assert.True(gameObject == null, "the loading view is gone");
                }
                finally
                {
                    // destroy does nothing for null, so this only removes the view when an
                    // assertion stopped the test before the view removed itself.
                    destroy(gameObject);
                }
            });
        }

        [Fact]
        public void theBannerPushesTheTopBarAndTheBoardDownByItsHeight()
        {
            InProcess.run(player =>
            {
                // The banner shown in process is unit 9 and is 100 px tall.
                Assert.Equal(UNIT + "9", BannerView.shown.adUnitId);
                Assert.Equal(100, BannerView.shown.GetHeightInPixels());
                // Laid out to the screen's top (1280) and the board under the 80 px top bar; both 100 px lower now.
                Assert.Equal(1180, top(player.scene.myTopView.rectTransform), 1);
                Assert.Equal(1100, top(player.scene.myGameBoardView.rectTransform), 1);
                // Compared to one decimal place, as are the two lines above.
                Assert.Equal(100, top((RectTransform)player.scene.myBottomView.transform), 1);
            });
        }

        [Fact]
        public void anInterstitialComesBetweenTheChoiceAndItsGame()
        {
            // One move from the stock, then the pause dialog, then play again. The 40 waits of
            // 0.02 s give the interstitial time to show and close.
            List<string> commands = new List<string> { "tap stock", "game", "playAgain; wait 0.02" };
            commands.AddRange(Enumerable.Repeat("wait 0.02", 40));
            HostRun run = HostRun.play(HostRun.newFolder(), commands.ToArray());

            // The answers line up with the screens. The interstitial must be reported after index
            // 3, not among the first answers.
            int shown = run.answers.FindIndex(answer => answer.Contains("Interstitial " + UNIT + "3 was shown"));
            Assert.True(shown > 3, string.Join("\n\n", run.answers));
            // On the frame the ad shows the dialog has gone but the game is still the one played; once it closes,
            // the game starts again.
            Assert.False(run.screen(shown).has("Dialog"));
            Assert.Contains("Move: 1 |", run.screen(shown).top);
            Assert.Contains("Move: 0 |", run.screen(shown + 1).top);
            // Playing again deals the same stock and talon that the game began with.
            Assert.Equal(run.screen(0).pile("stock"), run.screen(shown + 1).pile("stock"));
            Assert.Equal(run.screen(0).pile("talon"), run.screen(shown + 1).pile("talon"));
        }

        [Fact]
        public void logEntriesGoToTheConsoleAndToLoggly()
        {
            // http_proxy points the game's HTTP requests at the local proxy, which records them.
            using (Proxy proxy = new Proxy())
            {
                StringWriter output = new StringWriter();
                InProcess.run(player =>
                {
                    // The proxy and the console are swapped on the player's side and restored in
                    // the finally block even when logging throws.
                    string previousProxy = Environment.GetEnvironmentVariable("http_proxy");
                    TextWriter console = Console.Out;
                    Environment.SetEnvironmentVariable("http_proxy", proxy.url);
                    Console.SetOut(output);
                    try
                    {
                        writeLogs();
                    }
                    finally
                    {
                        Console.SetOut(console);
                        Environment.SetEnvironmentVariable("http_proxy", previousProxy);
                    }
                });
                // Each entry is prefixed with the calling method's full name in brackets;
                // writeLogs is kept out of inlining so that it stays the caller.
                const string PREFIX = "[TalsaTo.Tests.AroundTests.writeLogs]: ";
                // The console gets the log entries and the tracked event as JSON, but none of the
                // asserts.
                Assert.Equal(new[] { PREFIX + "plain entry", PREFIX + "format 1 of two", "{\"event\":\"won\",\"moves\":\"120\"}" },
                    output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line => line.TrimEnd('\r')));

                // Five requests are expected: two logs, the two failed asserts and one track.
                List<string> requests = proxy.wait(5);
                // The logging endpoint is taken from the solitaire entry of ClientParams.
                string logglyUrl = new ClientParams().getItemByEnum(ClientParams.ClientParamsEnum.solitaire).logglyUrl;
                Assert.All(requests, request => Assert.StartsWith("POST " + logglyUrl + " HTTP/", request));
                // Each stored request is its request line, then the body after the first newline,
                // and the body is parsed as a form.
                List<NameValueCollection> forms = requests.Select(request => System.Web.HttpUtility.ParseQueryString(request.Substring(request.IndexOf('\n') + 1))).ToList();
                Assert.All(forms, form => Assert.Equal(SystemInfo.deviceModel, form["deviceModel"]));
                // Shows each form as its type, followed by log, message, or event and moves.
                Func<NameValueCollection, string> entry = form => form["type"] + ": " + (form["log"] ?? form["message"] ?? form["event"] + " " + form["moves"]);
                // Sorted with an ordinal comparison because the proxy serves each request on its
                // own task, so they can arrive in any order.
                Assert.Equal(new[] { "assert: " + PREFIX + "format assert 3", "assert: " + PREFIX + "plain assert", "log: " + PREFIX + "format 1 of two",
                    "log: " + PREFIX + "plain entry", "track: won 120" }, forms.Select(entry).OrderBy(text => text, StringComparer.Ordinal));
            }
        }

        /// <summary>
        /// Without NoInlining the method could vanish into its caller, and the log prefix would
        /// name another method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void writeLogs()
        {
            LogManager log = LogManager.instance;
            log.log("plain entry");
            log.log("format {0} of {1}", 1, "two");
            // Asserts whose condition holds send and print nothing; only the two false ones reach
            // the proxy.
            log.assert(true, "never sent");
            log.assert(true, "never {0}", "sent");
            log.assert(false, "plain assert");
            log.assert(false, "format assert {0}", 3);
            log.track(new Dictionary<string, string> { { "event", "won" }, { "moves", "120" } });
        }

        // ---------------- Saving: the timer and the dirty flags ----------------

        [Fact]
        public void thePlayerIsSavedWhenChangedOnTheTimerAndOnLeavingTheApp()
        {
            InProcess.run(player =>
            {
                // The player is stored under an encrypted key in PlayerPrefs, and PlayerPrefs is
                // written to this file under persistentDataPath.
                string key = Security.instance.encrypt("playerModel");
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                // The game time is kept so that it can be put back in the finally block.
                float time = GameData.instance.gameTime;
                // The pause dialog stops the game time, so nothing changes while it is open.
                Assert.Contains("Dialog GamePauseDialog", player.execute("game"));
                try
                {
                    // The first 1.1 s let any pending save finish. The key is then deleted, and
                    // three quiet seconds must not write it again.
                    player.run(1.1f);
                    PlayerPrefs.DeleteKey(key);
                    player.run(3);
                    Assert.False(PlayerPrefs.HasKey(key), "nothing changed, so nothing is rewritten");

                    // A change is written at the next timer tick, so the wait must fall between
                    // half a frame and one second plus one and a half frames.
                    GameData.instance.setGameTime(1000);
                    float waited = 0;
                    while (!PlayerPrefs.HasKey(key) && waited < 3)
                    {
                        Engine.step(FRAME);
                        waited += FRAME;
                    }
                    Assert.InRange(waited, FRAME / 2, 1 + FRAME * 1.5f);
                    // The stored value is decrypted and parsed to check that it holds the new
                    // time.
                    Assert.Equal(1000, savedGameTime(PlayerPrefs.GetString(key)));

                    // Losing the focus, and going to the background, each save the change and write it to disk at once.
                    Action<bool>[] leavings = { stay => Engine.focus(stay), stay => Engine.pause(!stay) };
                    for (int i = 0; i < leavings.Length; ++i)
                    {
                        // The file is deleted first, so it can only exist if leaving wrote it. A
                        // missing file reads as "{}", and the assertion then fails with the
                        // contents.
                        File.Delete(file);
                        GameData.instance.setGameTime(2000 + i);
                        leavings[i](false);
                        // Read before coming back, to prove the write happened on leaving.
                        string onDisk = File.Exists(file) ? File.ReadAllText(file) : "{}";
                        leavings[i](true);
                        Dictionary<string, string> written = JsonSerializer.Deserialize<Dictionary<string, string>>(onDisk);
                        Assert.True(written.ContainsKey(key), "leaving " + i + ": " + onDisk);
                        Assert.Equal(2000 + i, savedGameTime(written[key]));
                    }
                }
                finally
                {
                    // Restores the time, closes the pause dialog, lets the timer save and then
                    // saves explicitly, so later tests start from a consistent store.
                    GameData.instance.setGameTime(time);
                    player.execute("resume");
                    player.run(1.1f);
                    LocalStorage.instance.save();
                }
            });
        }

        // ---------------- Ads: the loading schedule, banner priority, interstitial units ----------------

        [Fact]
        public void adsLoadOneAtATimeInOrderAndEachCycleRetriesWhatIsNotLoaded()
        {
            InProcess.run(player =>
            {
                float now = 0;
                FakeAd first = new FakeAd(() => now), second = new FakeAd(() => now), third = new FakeAd(() => now);
                // Traced here: loads start at 1 s and come 2 s apart, and the next cycle begins 10
                // s after the first load.
                LoadingAd<FakeAd> loading = new LoadingAd<FakeAd>(new List<FakeAd> { first, second, third }, 1, 10, 2);
                for (int frame = 1; frame <= 56; ++frame)
                {
                    Engine.step(0.25f);
                    // now is set after the step, so each load records the frame's time, frame ×
                    // 0.25 s.
                    now = frame * 0.25f;
                    loading.update();
                    // The first unit finds no ad at first, the second loads and the third never answers.
                    if (first.loading) first.answer(first.loads.Count > 1);
                    if (second.loading) second.answer(true);
                }
                // Only the failed unit is retried at 11 s. The second is already loaded and the
                // third, still waiting for its answer, is not asked again by 14 s.
                Assert.Equal(new[] { 1f, 11f }, first.loads);
                Assert.Equal(new[] { 3f }, second.loads);
                Assert.Equal(new[] { 5f }, third.loads);
            });
        }

        [Fact]
        public void aHigherPriorityBannerTakesThePlaceOnceItLoads()
        {
            // Unit 9 is named as finding no ad, so after 4 s unit 10 shows and still shows after
            // 54 s. After 66 s unit 9 has taken its place.
            HostRun run = HostRun.play(HostRun.newFolder(), env(NO_FILL, UNIT + "9"), "wait 4", "wait 50", "wait 12");

            Assert.False(run.screen(0).has("Banner"), run.screen(0).text);
            Assert.True(run.screen(1).has("Banner " + UNIT + "10 (100 px)"), run.screen(1).text);
            Assert.True(run.screen(2).has("Banner " + UNIT + "10 (100 px)"), run.screen(2).text);
            Assert.True(run.screen(3).has("Banner " + UNIT + "9 (100 px)"), run.screen(3).text);
        }

        [Fact]
        public void theBannerAppearsOnlyOnceTheSlideIsDone()
        {
            InProcess.run(player =>
            {
                RectTransform topBar = player.scene.myTopView.rectTransform, board = player.scene.myGameBoardView.rectTransform;
                Vector3 topAt = topBar.position, boardAt = board.position;
                // The world-space offset of 100 screen pixels, the banner's height.
                Vector3 banner = Camera.main.ScreenToWorldPoint(new Vector3(0, 100, 0)) - Camera.main.ScreenToWorldPoint(Vector3.zero);
                try
                {
                    // Back to the layout without a banner, then the banner asked for again.
                    BannerManager.instance.hide();
                    topBar.position = topAt + banner;
                    board.position = boardAt + banner;
                    float unshifted = top(topBar);
                    BannerManager.instance.show();
                    List<float> path = new List<float>();
                    float time = 0;
                    // Steps until the banner is shown, recording the top bar's top edge each
                    // frame. The one-second limit keeps the loop from running forever.
                    while (BannerView.shown == null && time < 1)
                    {
                        Engine.step(FRAME);
                        time += FRAME;
                        path.Add(top(topBar));
                    }
                    // The slide takes about 0.3 s. Midway the bar is partly down, and at the end
                    // it is exactly 100 px lower.
                    Assert.InRange(time, 0.3f - FRAME / 2, 0.3f + FRAME * 1.5f);
                    Assert.Equal(UNIT + "9", BannerView.shown.adUnitId);
                    Assert.InRange(path[path.Count / 2], unshifted - 90, unshifted - 10);
                    Assert.Equal(unshifted - 100, path.Last(), 1);
                    // The board moves down by the same height, back to its laid-out position.
                    Assert.Equal(boardAt.y, board.position.y, 3);
                }
                finally
                {
                    // settle lets the banner layout finish before the positions are restored.
                    player.settle();
                    topBar.position = topAt;
                    board.position = boardAt;
                }
            });
        }

        [Fact]
        public void interstitialsGoInPriorityAndShownUnitsLoadAgainNextCycle()
        {
            // The screens are numbered from 0 for the start. Screen 4 follows "nextGame", 7
            // follows the first "resume" and 10 follows "playAgain". The waits fill screens 11 to
            // 40, and the last five commands give screens 41 to 45.
            List<string> commands = new List<string> { "wait 5", "tap stock", "game", "nextGame", "tap stock", "game", "resume", "wait 2",
                "game", "playAgain; wait 0.02" };
            commands.AddRange(Enumerable.Repeat("wait 0.02", 30));
            commands.AddRange(new[] { "wait 60", "game", "resume", "game", "resume" });
            HostRun run = HostRun.play(HostRun.newFolder(), env(NO_FILL, UNIT + "3"), commands.ToArray());

            // The first unit finds no ad: the second and third serve a new game and a resume.
            Assert.True(run.screen(4).has("Interstitial " + UNIT + "4 was shown") && run.screen(4).has("Move: 0 |"), run.screen(4).text);
            Assert.True(run.screen(7).has("Interstitial " + UNIT + "5 was shown"), run.screen(7).text);
            // The first ten characters are the game time, which runs on during the 2 s after
            // resuming.
            Assert.NotEqual(run.screen(6).top.Substring(0, 10), run.screen(8).top.Substring(0, 10));
            // None left: playing again follows at once, on the frame the dialog goes.
            int gone = Enumerable.Range(11, 30).First(index => !run.screen(index).has("Dialog"));
            Assert.DoesNotContain("Interstitial", run.screen(gone).text);
            Assert.Contains("Move: 0 |", run.screen(gone).top);
            // The next cycle loads the units again: the failed first, then the shown second.
            Assert.True(run.screen(commands.Count - 2).has("Interstitial " + UNIT + "3 was shown"), run.screen(commands.Count - 2).text);
            Assert.True(run.screen(commands.Count).has("Interstitial " + UNIT + "4 was shown"), run.screen(commands.Count).text);
        }

        // ---------------- The top bar follows the machine ----------------

        [Fact]
        public void theTopBarFollowsTheMachineAndWithoutBatteryStretchesOverItsPlace()
        {
            InProcess.run(player =>
            {
                // The battery folder and time zone are kept so that the finally block can restore
                // them.
                string power = Environment.GetEnvironmentVariable(POWER), zone = Environment.GetEnvironmentVariable("TZ");
                string supply = powerSupply(50);
                Transform canvas = player.scene.myGameView.transform.parent;
                TopView bare = null, charged = null;
                try
                {
                    // An empty folder means no battery, so the first bar is built without one and
                    // laid out for a frame.
                    Environment.SetEnvironmentVariable(POWER, HostRun.newFolder());
                    bare = topView(canvas);
                    Engine.step(FRAME);
                    Environment.SetEnvironmentVariable(POWER, supply);
                    charged = topView(canvas);
                    Engine.step(FRAME);

                    Assert.False(bare.myBattery.activeSelf);
                    RectTransform[] panels = { bare.myTimePanel, bare.myMovePanel, bare.myScorePanel, bare.myClockPanel };
                    // Without a battery the four panels split the width into quarters, rounded
                    // here to four decimals.
                    Assert.Equal(new[] { 0, 0.25f, 0.25f, 0.5f, 0.5f, 0.75f, 0.75f, 1 },
                        panels.SelectMany(panel => new[] { panel.anchorMin.x, panel.anchorMax.x }).Select(x => (float)Math.Round(x, 4)));
                    Assert.True(charged.myBattery.activeSelf);
                    // With a battery the clock panel keeps its laid-out right edge at 0.9.
                    Assert.Equal(0.9f, charged.myClockPanel.anchorMax.x);

                    // The battery level reaches the bar within 15 s and a frame, as its fill
                    // scale: 50% gives 0.5, and after the file changes 20% gives 0.2.
                    player.run(15 + FRAME);
                    Assert.Equal(0.5f, charged.myBatteryPanel.localScale.x, 3);
                    File.WriteAllText(Path.Combine(supply, "BAT0", "capacity"), "20\n");
                    player.run(15 + FRAME);
                    Assert.Equal(0.2f, charged.myBatteryPanel.localScale.x, 3);

                    // The clock follows the machine's time: here its time zone moves by some hours.
                    int hours = DateTime.UtcNow.AddHours(5).ToString("HH:mm") != player.scene.myTopView.myClockText.text ? 5 : -7;
                    Environment.SetEnvironmentVariable("TZ", hours > 0 ? "Etc/GMT-5" : "Etc/GMT+7");
                    // .NET caches the local time zone, so the cache is cleared for it to read TZ
                    // again.
                    TimeZoneInfo.ClearCachedData();
                    string before = DateTime.UtcNow.AddHours(hours).ToString("HH:mm");
                    player.run(1 + FRAME);
                    string after = DateTime.UtcNow.AddHours(hours).ToString("HH:mm");
                    Assert.Contains(player.scene.myTopView.myClockText.text, new[] { before, after });
                }
                finally
                {
                    Environment.SetEnvironmentVariable(POWER, power);
                    Environment.SetEnvironmentVariable("TZ", zone);
                    TimeZoneInfo.ClearCachedData();
                    destroy(bare != null ? bare.gameObject : null);
                    destroy(charged != null ? charged.gameObject : null);
                    // After restoring, the bar needs 15 s to read the battery again when there is
                    // one, and only 1 s for the clock when there is not.
                    player.run(SystemInfo.batteryLevel >= 0 ? 15 + FRAME : 1 + FRAME);
                }
            });
        }

        // ---------------- Labels: the language fallback ----------------

        [Fact]
        public void otherLanguagesShowEnglishAndUnknownNamesShowThemselves()
        {
            InProcess.run(player =>
            {
                string language = Environment.GetEnvironmentVariable("LC_ALL");
                Text hint = label("hint"), unknown = label("noSuchLabel");
                try
                {
                    // German is not one of the table's languages, so labels fall back to English.
                    // A name that is not a label enum is shown as it is.
                    Environment.SetEnvironmentVariable("LC_ALL", "de_DE.UTF-8");
                    Engine.step(FRAME);
                    Assert.Equal(new I18n().getItemByEnum(L.hint).english, hint.text);
                    Assert.Equal("noSuchLabel", unknown.text);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("LC_ALL", language);
                    destroy(hint.gameObject);
                    destroy(unknown.gameObject);
                }
            });
        }

        // ---------------- Helpers ----------------

        private static Dictionary<string, string> env(params string[] pairs)
        {
            // Pairs the arguments as key, value, key, value; integer division drops a trailing odd
            // key.
            return Enumerable.Range(0, pairs.Length / 2).ToDictionary(i => pairs[2 * i], i => pairs[2 * i + 1]);
        }

        /// <summary>
        /// Removes the wall-clock section so that screens from different minutes compare equal.
        /// </summary>
        private static string withoutClock(string text) => Regex.Replace(text, @" \| Clock \d\d:\d\d", "");

        /// <summary>
        /// A folder of power supplies holding one battery charged to the given percent.
        /// </summary>
        private static string powerSupply(int percent)
        {
            // The capacity file holds the percent followed by a newline, in a BAT0 folder, and the
            // test can rewrite it later.
            string folder = HostRun.newFolder();
            Directory.CreateDirectory(Path.Combine(folder, "BAT0"));
            File.WriteAllText(Path.Combine(folder, "BAT0", "capacity"), percent + "\n");
            return folder;
        }

        /// <summary>
        /// Decrypts the stored player, parses the JSON and reads gameTime with the invariant
        /// culture.
        /// </summary>
        private static float savedGameTime(string encrypted) =>
            float.Parse(JsonMapper.ToObject(Security.instance.decrypt(encrypted))["gameTime"].ToString(), CultureInfo.InvariantCulture);

        /// <summary>
        /// The screen height of a rect's top edge.
        /// </summary>
        private static float top(RectTransform rectTransform) =>
            Camera.main.WorldToScreenPoint(rectTransform.TransformPoint(new Vector3(0, rectTransform.rect.yMax, 0))).y;

        /// <summary>
        /// The anchors are fractions of the parent, and a zero sizeDelta makes the rect fill its
        /// anchors exactly.
        /// </summary>
        private static RectTransform rect(string name, Transform parent, float xMin, float yMin, float xMax, float yMax)
        {
            RectTransform rectTransform = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rectTransform.SetParent(parent, false);
            rectTransform.anchorMin = new Vector2(xMin, yMin);
            rectTransform.anchorMax = new Vector2(xMax, yMax);
            rectTransform.sizeDelta = Vector2.zero;
            return rectTransform;
        }

        private static Text text(RectTransform panel) => rect("Text", panel, 0, 0, 1, 1).gameObject.AddComponent<Text>();

        private static Text label(string name)
        {
            Text text = new GameObject("Label", typeof(RectTransform)).AddComponent<Text>();
            // The label is named by a string, so a name that matches no enum can be tested. The
            // object is not parented.
            text.gameObject.AddComponent<I18nText>().myI18nEnum = name;
            return text;
        }

        /// <summary>
        /// A top bar laid out as the scene's: time, moves, score and clock side by side, the battery at the right.
        /// </summary>
        private static TopView topView(Transform canvas)
        {
            // Four panels 0.225 wide each, the clock ending at 0.9, and the battery in the last
            // tenth at half the bar's height.
            RectTransform bar = rect("TopView", canvas, 0, 0.9f, 1, 1);
            TopView view = bar.gameObject.AddComponent<TopView>();
            view.myTimePanel = rect("TimePanel", bar, 0, 0, 0.225f, 1);
            view.myMovePanel = rect("MovePanel", bar, 0.225f, 0, 0.45f, 1);
            view.myScorePanel = rect("ScorePanel", bar, 0.45f, 0, 0.675f, 1);
            view.myClockPanel = rect("ClockPanel", bar, 0.675f, 0, 0.9f, 1);
            view.myBattery = rect("Battery", bar, 0.9f, 0.25f, 1, 0.75f).gameObject;
            view.myBatteryPanel = rect("BatteryPanel", view.myBattery.transform, 0, 0, 1, 1);
            view.myTimeText = text(view.myTimePanel);
            view.myMoveText = text(view.myMovePanel);
            view.myScoreText = text(view.myScorePanel);
            view.myClockText = text(view.myClockPanel);
            return view;
        }

        private static void destroy(GameObject gameObject)
        {
            if (gameObject != null)
            {
                // Unity destroys objects at the end of the frame, so a frame is stepped to make
                // the removal take effect before the next assertion.
                UnityEngine.Object.Destroy(gameObject);
                Engine.step(FRAME);
            }
        }

        /// <summary>
        /// An ad unit whose loads the test answers, remembering when each was asked for.
        /// </summary>
        private class FakeAd : AdItem
        {
            private readonly Func<float> m_clock;
            public List<float> loads = new List<float>();
            public bool loading;

            /// <summary>
            /// Every fake is a banner for the same provider, so LoadingAd treats them alike apart
            /// from their order.
            /// </summary>
            public FakeAd(Func<float> clock) : base(AdType.AdTypeEnum.banner, AdProvider.AdProviderEnum.admob, 0) { m_clock = clock; }

            public override string adId { get { return "fake"; } }

            public override void load()
            {
                // Tells the base class that loading began, then records the time from the test's
                // clock and waits for answer.
                onItemLoad();
                loads.Add(m_clock());
                loading = true;
            }

            public void answer(bool filled)
            {
                loading = false;
                // A fill reports the unit as loaded; otherwise it reports a failed load, which the
                // next cycle retries.
                if (filled) onItemLoaded(); else onItemFailedToLoad();
            }

            /// <summary>
            /// Showing and destroying do nothing, because only loading is under test.
            /// </summary>
            public override void show() { }
            public override void destroy() { }
            protected override void onItemShow() { }
            protected override void onItemUnshow() { }
        }

        /// <summary>
        /// An HTTP proxy on this machine that answers every request itself, keeping its request line and body.
        /// </summary>
        private sealed class Proxy : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, which url reads from the listener.
            /// </summary>
            private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly List<string> m_requests = new List<string>();

            public Proxy()
            {
                m_listener.Start();
                // Accepts clients on a background task until Dispose stops the listener; the
                // exception that stopping raises ends the loop.
                Task.Run(async () =>
                {
                    try
                    {
                        while (true)
                        {
                            TcpClient client = await m_listener.AcceptTcpClientAsync();
                            // Each client is served on its own task, so requests are recorded in
                            // whatever order they finish.
                            _ = Task.Run(() => serve(client));
                        }
                    }
                    catch (Exception) { }
                });
            }

            public string url { get { return "http://127.0.0.1:" + ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

            /// <summary>
            /// The requests once the given number has come, and a moment more to see that no other follows.
            /// </summary>
            public List<string> wait(int count)
            {
                // Polls for up to 200 × 50 ms, ten seconds, then waits 300 ms so that a request
                // beyond the expected count would still be seen.
                for (int i = 0; i < 200 && requests.Count < count; ++i)
                {
                    Thread.Sleep(50);
                }
                Thread.Sleep(300);
                return requests;
            }

            /// <summary>
            /// Returns a copy taken under the lock, because serve tasks add to the list
            /// concurrently.
            /// </summary>
            private List<string> requests { get { lock (m_requests) { return new List<string>(m_requests); } } }

            public void Dispose() { m_listener.Stop(); }

            private void serve(TcpClient client)
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    StringBuilder head = new StringBuilder();
                    // Reads one byte at a time up to the blank line, so no byte of the body is
                    // consumed early. It gives up without recording if the client closes first.
                    while (!head.ToString().EndsWith("\r\n\r\n"))
                    {
                        int next = stream.ReadByte();
                        if (next < 0) return;
                        head.Append((char)next);
                    }
                    Match length = Regex.Match(head.ToString(), @"Content-Length:\s*(\d+)", RegexOptions.IgnoreCase);
                    // The body length comes from Content-Length; without that header the body is
                    // empty.
                    byte[] body = new byte[length.Success ? int.Parse(length.Groups[1].Value) : 0];
                    // Reads until the body is full or the stream ends, since one Read may return
                    // fewer bytes than asked.
                    for (int read = 0, got = 1; read < body.Length && got > 0; read += got)
                    {
                        got = stream.Read(body, read, body.Length - read);
                    }
                    lock (m_requests)
                    {
                        // Stores the request line, a newline and the body, which the log test
                        // splits again at the first newline.
                        m_requests.Add(head.ToString().Split("\r\n")[0] + "\n" + Encoding.UTF8.GetString(body));
                    }
                    // Answers with an empty 200 and closes the connection, so the client waits for
                    // nothing more.
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    stream.Write(answer, 0, answer.Length);
                }
            }
        }
    }
}
