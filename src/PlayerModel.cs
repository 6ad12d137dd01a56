/*
 * Keeps one player's game session (the game board, elapsed time, score, move count and a snapshot
 * of the board as first dealt) and reports each change as an event through notify. On construction
 * it registers actions with GameData for the top view and board view. It then either restores the
 * session saved in LocalStorage or deals a new game. Setters mark the model dirty, and save writes
 * it to local storage and clears the dirty flags on both the model and its board. Replaying the
 * same deal goes through the stored snapshot rather than regenerating the board.
 */
using LitJson;
using System;
using System.Text;

namespace TalsaTo
{
    public class PlayerModel : BaseModelHavingNotifyEvent
    {
        private const string FORMAT_FOR_GAME_TIME = "D2";
        private const string COLON = ":";

        private const string KEY_LOCAL_STORAGE = "playerModel";
        private const string KEY_GAME_BOARD = "gameBoard";
        private const string KEY_GAME_TIME = "gameTime";
        private const string KEY_SCORE = "score";
        private const string KEY_MOVE = "move";
        private const string KEY_ORIGINAL_BOARD = "originalBoard";

        private GameBoardModel m_gameBoard = GameBoardModel.create();
        private float m_gameTime;
        private int m_score;
        private int m_move;
        private JsonData m_originalBoard;

        private PlayerModel()
        {
            // Each lambda reads the field when it runs, not when it is registered, so the views
            // get whatever values the constructor ends up loading or resetting below.
            SingletonBase<GameData>.instance.addActionWhenEventReceiverReady
                (GameData.EventReceiverReady.topView,
                 () => notify(EventOneInt<EventUpdateMove>.acquire(m_move)));
            SingletonBase<GameData>.instance.addActionWhenEventReceiverReady
                (GameData.EventReceiverReady.topView,
                 () => notify(EventOneInt<EventUpdateScore>.acquire(m_score)));
            SingletonBase<GameData>.instance.addActionWhenEventReceiverReady
                (GameData.EventReceiverReady.topView,
                 () => notify(EventOneObject<EventUpdateGameTime, string>.acquire(getGameTimeText())));
            SingletonBase<GameData>.instance.addActionWhenEventReceiverReady
                (GameData.EventReceiverReady.gameBoardView,
                 () => notify(EventOneObject<EventGameBoardModelReady, GameBoardModel>.acquire(m_gameBoard)));

            LocalStorage localStorage = SingletonBase<LocalStorage>.instance;
            // A stored entry that exists but cannot be read falls through to playANewGame, just as
            // having no entry does.
            if (localStorage.hasKey(KEY_LOCAL_STORAGE))
            {
                string playerModelText;
                bool success = localStorage.getString(KEY_LOCAL_STORAGE, out playerModelText, string.Empty);
                if (success)
                {
                    fromJsonString(playerModelText);
                    return;
                }
            }

            playANewGame();
        }

        public static PlayerModel create()
        {
            return new PlayerModel();
        }

        /// <summary>
        /// The model counts as changed if either its own flag or the board's flag is set, so
        /// board-only changes still get saved.
        /// </summary>
        public override bool isDirty
        {
            get { return m_isDirty || m_gameBoard.isDirty; }
        }

        public float gameTime
        {
            get { return m_gameTime; }
        }

        public int score
        {
            get { return m_score; }
        }

        public int move
        {
            get { return m_move; }
        }

        /// <summary>
        /// Order matters: the card pool is reset before a board is generated, and the snapshot is
        /// taken right after generation so playGameAgain can later rebuild this exact deal.
        /// </summary>
        public void playANewGame()
        {
            SingletonBase<Utils>.instance.cardPool.resetCardModelPool();
            m_gameBoard.generateInitialGameBoard();
            m_originalBoard = m_gameBoard.toJson();
            onGameBoardReset();
        }

        public void setGameTime(float gameTime)
        {
            m_gameTime = gameTime;
            m_isDirty = true;
            notify(EventOneObject<EventUpdateGameTime, string>.acquire(getGameTimeText()));
        }

        public void addScore(int score)
        {
            m_score += score;
            m_isDirty = true;
            notify(EventOneInt<EventUpdateScore>.acquire(m_score));
        }

        public void increaseMove()
        {
            // Moves only count when the board says so; otherwise the counter, the dirty flag and
            // the event are all left untouched.
            if (!m_gameBoard.shouldIncreaseMove)
            {
                return;
            }

            m_move += 1;
            m_isDirty = true;
            notify(EventOneInt<EventUpdateMove>.acquire(m_move));
        }

        public void playGameAgain()
        {
            // Without a snapshot there is nothing to replay, so the call does nothing.
            if (m_originalBoard == null)
            {
                return;
            }

            m_gameBoard.fromJson(m_originalBoard);
            onGameBoardReset();
        }

        public void handleStage()
        {
            m_gameBoard.handleStage();
        }

        /// <summary>
        /// Dirty flags are cleared only after both save steps have been called.
        /// </summary>
        public void save()
        {
            saveLocally();
            saveRemotely();
            resetIsDirty();
        }

        public void saveLocally()
        {
            SingletonBase<LocalStorage>.instance.setString(KEY_LOCAL_STORAGE, toJsonString());
        }

        public void saveRemotely()
        {
        }

        public override void resetIsDirty()
        {
            base.resetIsDirty();
            m_gameBoard.resetIsDirty();
        }

        public override JsonData toJson()
        {
            JsonData jsonData = new JsonData();
            jsonData.SetJsonType(JsonType.Object);

            if (m_gameBoard != null)
            {
                jsonData[KEY_GAME_BOARD] = m_gameBoard.toJson();
            }
            jsonData[KEY_GAME_TIME] = m_gameTime;
            jsonData[KEY_SCORE] = m_score;
            jsonData[KEY_MOVE] = m_move;
            jsonData[KEY_ORIGINAL_BOARD] = m_originalBoard;

            return jsonData;
        }

        /// <summary>
        /// Score, move and snapshot are read only when their keys exist, so a save lacking them
        /// leaves the current values; the board and game time keys are read unconditionally. The
        /// model is not marked dirty, and the three update events fire only after all fields are
        /// set.
        /// </summary>
        public override void fromJson(JsonData jsonData)
        {
            JsonData gameBoard = jsonData[KEY_GAME_BOARD];
            m_gameBoard.fromJson(gameBoard);
            onGameBoardSetUp();

            m_gameTime = float.Parse(jsonData[KEY_GAME_TIME].ToString());

            if (HelperFunctions.hasJsonKey(jsonData, KEY_SCORE))
            {
                m_score = int.Parse(jsonData[KEY_SCORE].ToString());
            }

            if (HelperFunctions.hasJsonKey(jsonData, KEY_MOVE))
            {
                m_move = int.Parse(jsonData[KEY_MOVE].ToString());
            }

            if (HelperFunctions.hasJsonKey(jsonData, KEY_ORIGINAL_BOARD))
            {
                m_originalBoard = jsonData[KEY_ORIGINAL_BOARD];
            }

            notify(EventOneObject<EventUpdateGameTime, string>.acquire(getGameTimeText()));
            notify(EventOneInt<EventUpdateScore>.acquire(m_score));
            notify(EventOneInt<EventUpdateMove>.acquire(m_move));
        }

        private void onGameBoardSetUp()
        {
            notify(EventOneObject<EventGameBoardModelReady, GameBoardModel>.acquire(m_gameBoard));
        }

        private void resetGameTime()
        {
            m_gameTime = 0;
            notify(EventWithouParameters<EventGameTimeReset>.acquire());
            notify(EventOneObject<EventUpdateGameTime, string>.acquire(getGameTimeText()));
        }

        private void resetScore()
        {
            m_score = 0;
            notify(EventOneInt<EventUpdateScore>.acquire(m_score));
        }

        private void resetMove()
        {
            m_move = 0;
            notify(EventOneInt<EventUpdateMove>.acquire(m_move));
        }

        /// <summary>
        /// Shared by new and replayed games: it announces the board, zeroes time, score and move
        /// with an event for each, then marks the model dirty so the reset gets saved.
        /// </summary>
        private void onGameBoardReset()
        {
            onGameBoardSetUp();
            resetGameTime();
            resetScore();
            resetMove();
            m_isDirty = true;
        }

        /// <summary>
        /// Minutes come from TotalMinutes, so they are not capped at 59: 125.7 s gives 2 and 5,
        /// shown as "02:05", and 3725 s gives "62:05". D2 pads to at least two digits but allows
        /// more.
        /// </summary>
        private string getGameTimeText()
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(m_gameTime);
            int minutes = (int)timeSpan.TotalMinutes;
            int seconds = timeSpan.Seconds;
            return new StringBuilder().Append(minutes.ToString(FORMAT_FOR_GAME_TIME))
                                      .Append(COLON)
                                      .Append(seconds.ToString(FORMAT_FOR_GAME_TIME)).ToString();
        }
    }
}
