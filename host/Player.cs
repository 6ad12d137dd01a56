/*
 * Drives the game from typed commands and reports the screen as text. execute splits a line on ';'
 * and hands each command to perform, which turns it into pointer events at screen points or into
 * engine calls, then settle steps frames until the board is at rest and screen renders what is
 * visible. Pile words go through pilePosition to board positions, pileCard picks a card counted
 * from the bottom, and pilePoint turns that card into a touch point near its uncovered corner.
 * m_pressPosition ties a press to a later release, and m_interstitialsShown keeps each
 * interstitial show to one report. start settles once after loading.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalsaTo.Host
{
    /// <summary>
    /// Plays Unity's part for a player: runs the frames, turns typed commands into touches on what lies at that spot
    /// of the screen, and shows the screen as text.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Every simulated frame advances the engine by this many seconds: 0.02 gives 50 frames per
        /// simulated second, so "wait 1" runs 50 frames.
        /// </summary>
        public const float FRAME_TIME = 0.02f;
        /// <summary>
        /// settle stops after this many simulated seconds (15000 frames) even if the board never
        /// comes to rest, so an endless tween cannot hang the host.
        /// </summary>
        private const float MAX_SETTLE_TIME = 300;
        /// <summary>
        /// Number of pointer moves between press and release in a drag; each move is followed by
        /// one frame.
        /// </summary>
        private const int DRAG_STEPS = 5;

        /// <summary>
        /// Sent back with every unknown command, so a wrong word also shows the full command list.
        /// </summary>
        public const string HELP = "commands: tap PILE [N] | press PILE [N] | release | drag PILE [N] TARGET | hint | game | undo | "
            + "nextGame | playAgain | resume | automatically | manually | outside | wait SECONDS | background | foreground | quit "
            + "(piles: stock, talon, f1-f4, t1-t7; N counts from the bottom card, the top card when left out)";

        private Scene m_scene;
        /// <summary>
        /// The point of the last tap or press, used by release; it stays Vector2.zero until the
        /// first tap or press.
        /// </summary>
        private Vector2 m_pressPosition;
        private bool m_quit;
        /// <summary>
        /// How many entries of InterstitialAd.shows screen has already reported.
        /// </summary>
        private int m_interstitialsShown;

        public Player(Scene scene)
        {
            m_scene = scene;
        }

        public static Player start()
        {
            Player player = new Player(Scene.load());
            player.settle();
            return player;
        }

        public bool quit { get { return m_quit; } }

        public Scene scene { get { return m_scene; } }

        /// <summary>
        /// Carries out a line of commands and returns what the screen then shows, or why nothing more was done.
        /// Commands joined by ';' follow each other at once, as quick touches do; the board settles after the last.
        /// </summary>
        public string execute(string line)
        {
            // Only the last command decides: a line that ends with wait returns the screen
            // straight after the waited frames, with no settling. An empty command, such as the
            // one after a trailing ';', leaves settling on.
            bool settleAfter = true;
            foreach (string command in line.Split(';'))
            {
                // A null separator splits on any whitespace and empty entries are dropped, so "tap
                // t3" still gives two words.
                string[] words = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                string message = words.Length == 0 ? null : perform(words);
                // The first failing command ends the line: later commands are skipped, no settle
                // runs, and the message replaces the screen.
                if (message != null)
                {
                    return message;
                }
                settleAfter = words.Length == 0 || words[0] != "wait";
            }
            if (settleAfter)
            {
                settle();
            }
            return screen();
        }

        /// <summary>
        /// Returns null once done, else a message.
        /// </summary>
        private string perform(string[] words)
        {
            switch (words[0])
            {
                case "tap": return touch(words, true);
                case "press": return touch(words, false);
                case "release":
                    // Uses the point of the last tap or press, even when a tap has already
                    // released there.
                    EventSystem.pointerUp(m_pressPosition);
                    return null;
                case "drag": return drag(words);
                case "hint": return tap(m_scene.myHintButton.gameObject);
                case "game": return tap(m_scene.myGameButton.gameObject);
                case "undo": return tap(m_scene.myUndoButton.gameObject);
                case "nextGame":
                case "playAgain":
                case "resume":
                case "automatically":
                case "manually":
                    return tapDialogButton(words[0]);
                case "outside":
                    // x = 1 lies in the 2.5-pixel gap left of the first column, and 0.15 × 1280 =
                    // 192 pixels up lies above the 100-pixel bottom bar, so the touch lands on the
                    // bare table beside every pile.
                    tapAt(new Vector2(1, Scene.SCREEN_HEIGHT * 0.15f));
                    return null;
                case "wait":
                    float seconds;
                    // The invariant culture makes "0.5" parse with a dot on any system locale; a
                    // missing number, extra words or text that is not a number all give the
                    // message.
                    if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        return "wait takes a number of seconds";
                    }
                    run(seconds);
                    return null;
                case "background":
                    // Focus is lost before pausing; foreground undoes the same two steps in
                    // reverse order.
                    Engine.focus(false);
                    Engine.pause(true);
                    return null;
                case "foreground":
                    Engine.pause(false);
                    Engine.focus(true);
                    return null;
                case "quit":
                    // The player leaves the game as on a phone: it goes to the background, then it ends.
                    perform(new[] { "background" });
                    Engine.quit();
                    // Read through the quit property; execute itself still accepts commands
                    // afterwards.
                    m_quit = true;
                    return "bye";
                default:
                    return "unknown command: " + words[0] + "\n" + HELP;
            }
        }

        /// <summary>
        /// Runs frames until the board is at rest: the loading view gone, nothing waiting for a frame and no tween
        /// left, or a hint on show with the board itself settled.
        /// </summary>
        public void settle()
        {
            // The do-while always runs at least one frame, so even a board already at rest gets a
            // frame to answer the last pointer event.
            float time = 0;
            do
            {
                Engine.step(FRAME_TIME);
                time += FRAME_TIME;
            }
            while (!atRest && time < MAX_SETTLE_TIME);
        }

        /// <summary>
        /// Runs seconds / FRAME_TIME frames, rounded to the nearest whole frame: the half-frame
        /// margin absorbs drift in the float sum. One second runs 50 frames; 0.01 seconds or less
        /// runs none.
        /// </summary>
        public void run(float seconds)
        {
            for (float time = 0; time < seconds - FRAME_TIME / 2; time += FRAME_TIME)
            {
                Engine.step(FRAME_TIME);
            }
        }

        private bool atRest
        {
            get
            {
                // While the loading view exists the board never counts as at rest.
                if (m_scene.myLoadingView != null)
                {
                    return false;
                }
                GameBoardManager manager = GameBoardManager.instance;
                // Queued engine actions always block rest. Running tweens block it too, unless a
                // hint is being shown and the board view itself is resolved and not tweening,
                // since the hint's own tweens would otherwise keep settle going until its time
                // limit.
                return Engine.queuedActions == 0
                    && (LeanTween.tweensRunning == 0 || (manager.hintHelper.hinting && m_scene.myGameBoardView.resolved && !m_scene.myGameBoardView.isTweening));
            }
        }

        /// <summary>
        /// Takes "tap PILE [N]" or "press PILE [N]", two or three words; release chooses between a
        /// full tap and a press held for a later release.
        /// </summary>
        private string touch(string[] words, bool release)
        {
            if (words.Length < 2 || words.Length > 3)
            {
                return words[0] + " takes a pile and a card number";
            }
            Vector2 point;
            string error = pilePoint(words, 1, words.Length, out point);
            if (error != null)
            {
                return error;
            }
            // Stored before touching, so a later release falls on the same point.
            m_pressPosition = point;
            if (release)
            {
                tapAt(point);
            }
            else
            {
                EventSystem.pointerDown(point);
            }
            return null;
        }

        /// <summary>
        /// Takes "drag PILE [N] TARGET", three or four words. Passing words.Length - 1 as the end
        /// keeps the target word from being read as a card number.
        /// </summary>
        private string drag(string[] words)
        {
            if (words.Length < 3 || words.Length > 4)
            {
                return "drag takes a pile, a card number and a target pile";
            }
            Vector2 from;
            string error = pilePoint(words, 1, words.Length - 1, out from);
            // pilePoint accepts an empty pile with no number, so the card is looked up again; an
            // empty source pile is an error only for a drag.
            CardView cardView = error == null ? pileCard(words[1], words.Length == 4 ? words[2] : null) : null;
            if (error == null && cardView == null)
            {
                error = "no card to drag at " + words[1];
            }
            // The starting value only fills the out parameter; it is used only when pilePosition
            // succeeds and overwrites it.
            PositionInfo.Position target = PositionInfo.Position.stock;
            if (error == null && !pilePosition(words[words.Length - 1], out target))
            {
                error = "no pile " + words[words.Length - 1];
            }
            if (error != null)
            {
                return error;
            }
            // The touch moves by the offset from the card's position to the target's, so the grab
            // point on the card is kept and the card lands on the target. With the card over its
            // column and an empty target two columns right, that is 2 × 102.5 = 205 pixels across.
            Vector2 to = from + screenPoint(targetCentre(target)) - screenPoint(cardView.transform.position);
            EventSystem.pointerDown(from);
            // One frame after the press lets it register before the first move; each move then
            // gets its own frame. The release needs none, as execute settles afterwards.
            Engine.step(FRAME_TIME);
            for (int i = 1; i <= DRAG_STEPS; ++i)
            {
                EventSystem.pointerMove(from + (to - from) * ((float)i / DRAG_STEPS));
                Engine.step(FRAME_TIME);
            }
            EventSystem.pointerUp(to);
            return null;
        }

        private string tap(GameObject target)
        {
            // TransformPoint of zero is the world position of the rect's pivot, the button's
            // centre for buttons built with the default pivot.
            tapAt(screenPoint(((RectTransform)target.transform).TransformPoint(Vector3.zero)));
            return null;
        }

        private void tapAt(Vector2 point)
        {
            // The frame between down and up puts press and release in different frames, as with a
            // real finger.
            EventSystem.pointerDown(point);
            Engine.step(FRAME_TIME);
            EventSystem.pointerUp(point);
        }

        /// <summary>
        /// Looks in each dialog's background for a child named NAME + "Button", and taps it only
        /// while that dialog's mask is active. The pause and end dialogs both have nextGame and
        /// playAgain, so the first dialog on screen, in the order of dialogs, wins.
        /// </summary>
        private string tapDialogButton(string name)
        {
            foreach (DialogBase dialog in dialogs)
            {
                Transform background = dialog.myBackground.transform;
                for (int i = 0; i < background.childCount; ++i)
                {
                    if (background.GetChild(i).name == name + "Button" && dialogOnScreen(dialog))
                    {
                        return tap(background.GetChild(i).gameObject);
                    }
                }
            }
            return "no " + name + " button on screen";
        }

        /// <summary>
        /// Where a finger touches a card: near its top left corner, the part the cards lying on it leave free. An empty
        /// pile is touched in its middle.
        /// </summary>
        private string pilePoint(string[] words, int pileWord, int end, out Vector2 point)
        {
            // The point stays zero whenever an error message is returned.
            point = Vector2.zero;
            PositionInfo.Position position;
            if (!pilePosition(words[pileWord], out position))
            {
                return "no pile " + words[pileWord];
            }
            // A card number word exists only when the span from the pile word to end holds two
            // words.
            string number = end - pileWord == 2 ? words[pileWord + 1] : null;
            CardView cardView = pileCard(words[pileWord], number);
            // A number that names no card is an error; with no number, an empty pile falls back to
            // its panel's middle.
            if (cardView == null && number != null)
            {
                return "no card " + number + " in " + words[pileWord];
            }
            if (cardView == null)
            {
                point = screenPoint(m_scene.myGameBoardView.getPositionPanelAtPosition(position).transform.position);
                return null;
            }
            Rect rect = HelperFunctions.getRectInWorldSpace(cardView.rectTransform);
            // 10% in from the left edge and 5% down from the top: a card 100 pixels wide and 140
            // tall is touched 10 pixels in and 7 down.
            point = screenPoint(new Vector3(rect.xMin + rect.width * 0.1f, rect.yMax - rect.height * 0.05f));
            return null;
        }

        private CardView pileCard(string pile, string number)
        {
            List<CardView> cards = pileCards(pile);
            // Without a number the index is the count, which picks the top card; "1" picks the
            // bottom card.
            int index = cards.Count;
            if (number != null && !int.TryParse(number, out index))
            {
                return null;
            }
            // A number outside 1 to the card count, such as 0 or 8 on a seven-card pile, gives
            // null, and so does a word that is not a number.
            return index >= 1 && index <= cards.Count ? cards[index - 1] : null;
        }

        private Vector3 targetCentre(PositionInfo.Position target)
        {
            // A drag aims at the last card on the target pile, or at the pile's panel when it is
            // empty.
            CardView last = m_scene.myGameBoardView.getLastCardViewAtPosition(target);
            Transform transform = last != null ? last.transform : m_scene.myGameBoardView.getPositionPanelAtPosition(target).transform;
            return transform.position;
        }

        private static Vector2 screenPoint(Vector3 world)
        {
            // Camera.main is the camera Scene tags "MainCamera".
            return Camera.main.WorldToScreenPoint(world);
        }

        private static bool pilePosition(string pile, out PositionInfo.Position position)
        {
            // stock is the default, and it is also the answer for the word "stock"; callers use
            // the position only when true is returned.
            position = PositionInfo.Position.stock;
            int number;
            if (pile == "stock")
            {
                return true;
            }
            if (pile == "talon")
            {
                // All three talon slots are one pile in commands; its panel and drop target is the
                // third slot.
                position = PositionInfo.Position.thirdTalon;
                return true;
            }
            // Only two-character names are read, so "t10" and "f" fail. The arithmetic relies on
            // the four foundations and the seven tableau piles following each other in the
            // Position enum; "f0", "f5" and "t8" are rejected.
            if (pile.Length == 2 && int.TryParse(pile.Substring(1), out number))
            {
                if (pile[0] == 'f' && number >= 1 && number <= 4)
                {
                    position = PositionInfo.Position.firstFoundation + number - 1;
                    return true;
                }
                if (pile[0] == 't' && number >= 1 && number <= 7)
                {
                    position = PositionInfo.Position.firstPileInTableau + number - 1;
                    return true;
                }
            }
            return false;
        }

        private List<CardView> pileCards(string pile)
        {
            GameBoardView board = m_scene.myGameBoardView;
            PositionInfo.Position position;
            // Before the deal the board has no stock list, and every pile then counts as empty.
            if (!pilePosition(pile, out position) || board.stock == null)
            {
                return new List<CardView>();
            }
            if (PositionInfo.isPositionInTalon(position))
            {
                // Every talon slot returns the board's one talon list, so N counts across the
                // whole talon.
                return board.talon;
            }
            return board.getCardViewListAtPosition(position);
        }

        private IEnumerable<DialogBase> dialogs
        {
            get
            {
                GameView gameView = m_scene.myGameView;
                // The fixed order decides which dialog a shared button name is tapped on, and the
                // order in which dialogs are listed by screen.
                return new DialogBase[] { gameView.myCardCollectionDialog, gameView.myGamePauseDialog, gameView.myGameEndDialog };
            }
        }

        private bool dialogOnScreen(DialogBase dialog)
        {
            // A dialog counts as on screen while its mask is active; Scene builds every mask
            // inactive.
            return dialog.myMaskView.gameObject.activeSelf;
        }

        /// <summary>
        /// The screen as text, read from the scene's objects.
        /// </summary>
        public string screen()
        {
            // Lines in order: the top bar, a banner if one is shown, new interstitial shows,
            // loading progress, the piles once dealt, visible halos, the three bottom buttons, and
            // each dialog on screen.
            StringBuilder text = new StringBuilder();
            TopView top = m_scene.myTopView;
            text.Append("Time ").Append(top.myTimeText.text)
                .Append(" | ").Append(m_scene.myMoveLabel.text).Append(' ').Append(top.myMoveText.text)
                .Append(" | ").Append(m_scene.myScoreLabel.text).Append(' ').Append(top.myScoreText.text)
                .Append(" | Clock ").Append(top.myClockText.text);
            if (top.myBattery.activeInHierarchy)
            {
                // The battery panel's x scale is the charge, rounded to whole percent: 0.734 gives
                // 73.4 + 0.5, floored to 73.
                text.Append(" | Battery ").Append(Mathf.FloorToInt(top.myBatteryPanel.localScale.x * 100 + 0.5f)).Append('%');
            }
            text.AppendLine();
            if (BannerView.shown != null)
            {
                text.Append("Banner ").Append(BannerView.shown.adUnitId).Append(" (").Append(BannerView.shown.GetHeightInPixels()).AppendLine(" px)");
            }
            // The counter advances past every show it writes, so each interstitial is reported in
            // one screen only, and a second call with no new shows adds no lines.
            for (; m_interstitialsShown < InterstitialAd.shows.Count; ++m_interstitialsShown)
            {
                text.Append("Interstitial ").Append(InterstitialAd.shows[m_interstitialsShown]).AppendLine(" was shown");
            }
            if (m_scene.myLoadingView != null)
            {
                Slider progress = m_scene.myLoadingView.myProgress;
                // Floored, so the view shows 99% until progress reaches its maximum; a value of
                // 0.5 with a maximum of 1 shows 50%.
                text.Append("Loading ").Append(Mathf.FloorToInt(100 * progress.value / progress.maxValue)).AppendLine("%");
            }
            // The piles appear only once the board has a stock list, that is after the deal.
            if (m_scene.myGameBoardView.stock != null)
            {
                appendPile(text, "stock", m_scene.myGameBoardView.stock);
                appendPile(text, "talon", m_scene.myGameBoardView.talon);
                for (int i = 0; i < 4; ++i)
                {
                    appendPile(text, "f" + (i + 1), m_scene.myGameBoardView.foundations[i]);
                }
                for (int i = 0; i < 7; ++i)
                {
                    appendPile(text, "t" + (i + 1), m_scene.myGameBoardView.tableau[i]);
                }
            }
            appendHalos(text);
            text.Append(buttonText(m_scene.myHintButton)).Append(' ').Append(buttonText(m_scene.myGameButton)).Append(' ')
                .AppendLine(buttonText(m_scene.myUndoButton));
            foreach (DialogBase dialog in dialogs.Where(dialogOnScreen))
            {
                text.Append("Dialog ").Append(dialog.name).Append(':');
                // Every Text in the dialog's background is listed in order; one whose parent is a
                // button shows as that button with its state, others, such as the title, as plain
                // text.
                foreach (Text label in dialog.myBackground.GetComponentsInChildren<Text>())
                {
                    Button button = label.transform.parent.GetComponent<Button>();
                    text.Append(' ').Append(button != null ? buttonText(button) : label.text);
                }
                text.AppendLine();
            }
            return text.ToString();
        }

        private static void appendPile(StringBuilder text, string name, List<CardView> cards)
        {
            // An empty pile still gets its line, as just the name and a colon.
            text.Append(name).Append(':');
            foreach (CardView cardView in cards)
            {
                text.Append(' ').Append(cardText(cardView));
            }
            text.AppendLine();
        }

        /// <summary>
        /// A visible halo and what it lies around: a card with the cards on it, or the stock.
        /// </summary>
        private void appendHalos(StringBuilder text)
        {
            foreach (HaloView halo in m_scene.myGameView.GetComponentsInChildren<HaloView>())
            {
                Image image = halo.GetComponent<Image>();
                // A halo with zero alpha is hidden and left out.
                if (image.color.a <= 0)
                {
                    continue;
                }
                bool isHint = halo == m_scene.myGameBoardView.hintHaloView;
                // A halo that is not on a card is named by its parent object, such as the stock.
                CardView cardView = halo.transform.parent.GetComponent<CardView>();
                text.Append(isHint ? "Hint halo around " : "Halo around ");
                if (cardView == null)
                {
                    text.AppendLine(halo.transform.parent.name);
                    continue;
                }
                text.Append(cardText(cardView));
                // GetComponentsInChildren returns the card itself first, so Skip(1) leaves the
                // cards lying on it; cards made for a hint are left out.
                foreach (CardView onIt in cardView.GetComponentsInChildren<CardView>().Skip(1).Where(card => !card.isForHint))
                {
                    text.Append(' ').Append(cardText(onIt));
                }
                text.AppendLine();
            }
        }

        private static string buttonText(Button button)
        {
            // The first Text under the button is its label; a button that cannot be pressed is
            // marked "(disabled)".
            string label = button.GetComponentsInChildren<Text>()[0].text;
            return "[" + label + (button.interactable ? "]" : " (disabled)]");
        }

        /// <summary>
        /// A face-up card by rank and suit; a face-down one masked.
        /// </summary>
        private static string cardText(CardView cardView)
        {
            return cardView.faceUp ? cardName(cardView.model) : "##";
        }

        public static string cardName(CardModel cardModel)
        {
            string[] ranks = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
            // The rank's value indexes the 13 labels, 0 giving "A" and 12 giving "K", and the
            // type's value picks one letter of the four-letter string; a rank of 9 gives "10"
            // followed by that letter.
            return ranks[(int)cardModel.rank] + "SHCD"[(int)cardModel.type];
        }
    }
}
