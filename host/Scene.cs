/*
 * Builds the object tree the game's components expect: a main camera, a canvas of 720 × 1280
 * pixels scaled into the camera's view, the top bar, the card table, the bottom buttons, three
 * dialogs and a loading view, plus card and halo prefabs registered under the paths the game loads
 * them by. Everything is built under myRoot while it is inactive, and load activates it once the
 * tree is complete. The public fields hand the built pieces to Player. The small helpers
 * createRect, anchor, stretch, addImage and addText keep every layout in canvas pixels.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalsaTo.Host
{
    /// <summary>
    /// Builds what Unity's scene and prefabs would hold, with the game's own components, on a phone-sized screen.
    /// Everything is built under an inactive root and then set going at once, so that every Awake runs as when Unity
    /// loads the scene.
    /// </summary>
    public class Scene
    {
        public const int SCREEN_WIDTH = 720;
        public const int SCREEN_HEIGHT = 1280;
        /// <summary>
        /// Handed to the loading view as its total loading time.
        /// </summary>
        public const float LOADING_TIME = 1.0f;
        /// <summary>
        /// The camera's orthographic half-height, so the view is 10 units tall; with the canvas
        /// scaled by 2 × 5 / 1280 = 1/128, 1280 canvas pixels fill it exactly.
        /// </summary>
        public const float CAMERA_SIZE = 5;

        /// <summary>
        /// Seven columns of 100 pixels with eight gaps of 2.5 fill the width exactly: 7 × 100 + 8 ×
        /// 2.5 = 720.
        /// </summary>
        private const float COLUMN_WIDTH = 100;
        private const float COLUMN_GAP = 2.5f;
        private const float CARD_HEIGHT = 140;
        /// <summary>
        /// Horizontal step between the three fanned talon slots.
        /// </summary>
        private const float TALON_SHIFT = 30;

        private static readonly Color COLOR_TABLE = new Color(0, 0.4f, 0, 1);
        private static readonly Color COLOR_MASK = new Color(0, 0, 0, 0.5f);

        public GameObject myRoot;
        public GameView myGameView;
        public TopView myTopView;
        public GameBoardView myGameBoardView;
        public BottomView myBottomView;
        public Button myHintButton;
        public Button myGameButton;
        public Button myUndoButton;
        public LoadingView myLoadingView;
        public Text myMoveLabel;
        public Text myScoreLabel;

        /// <summary>
        /// The sprite shared by the card prefab and the pile panels.
        /// </summary>
        private Sprite m_blankCard;

        /// <summary>
        /// Builds the scene and wakes it; the host then runs its frames.
        /// </summary>
        public static Scene load()
        {
            // Activating the root only after build wakes every component in one go, with all
            // references already set.
            Scene scene = new Scene();
            scene.build();
            scene.myRoot.SetActive(true);
            return scene;
        }

        private void build()
        {
            Screen.width = SCREEN_WIDTH;
            Screen.height = SCREEN_HEIGHT;
            Application.companyName = "TalsaTo";
            Application.productName = "Solitaire";
            m_blankCard = Resources.Load<Sprite>("Images/Game/Panel");

            myRoot = new GameObject("Scene");
            // The root is inactive before any child is added, so no component wakes while the tree
            // is still being wired.
            myRoot.SetActive(false);
            registerPrefabs();

            GameObject gameManager = new GameObject("GameManager");
            gameManager.transform.SetParent(myRoot.transform, false);
            gameManager.AddComponent<GameManager>();

            GameObject camera = new GameObject("Main Camera");
            camera.transform.SetParent(myRoot.transform, false);
            // The tag lets Camera.main find this camera; at z = -10 it looks along +z at the
            // canvas.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>().orthographicSize = CAMERA_SIZE;

            // As a canvas rendered by the camera: laid out in pixels and scaled to fill the camera's view.
            RectTransform canvas = createRect("Canvas", null);
            canvas.transform.SetParent(myRoot.transform, false);
            canvas.sizeDelta = new Vector2(SCREEN_WIDTH, SCREEN_HEIGHT);
            // The scale makes one canvas pixel one screen pixel: 720 pixels across give 5.625
            // units, matching the camera's 10 × 720 / 1280.
            canvas.localScale = Vector3.one * (2 * CAMERA_SIZE / SCREEN_HEIGHT);

            RectTransform gameView = stretch(createRect("GameView", canvas));
            buildTopView(gameView);
            buildGameBoardView(gameView);
            buildBottomView(canvas);
            // GameView is added only after the views it points to exist, and the dialogs and
            // loading view come after the bottom bar, so as later siblings they draw over it.
            myGameView = gameView.gameObject.AddComponent<GameView>();
            myGameView.myTopView = myTopView;
            myGameView.myGameBoardView = myGameBoardView;
            myGameView.myCardCollectionDialog = buildDialog<CardCollectionDialog>(canvas, "CardCollectionDialog", false, "collectCards",
                new[] { "automatically", "manually" });
            myGameView.myGamePauseDialog = buildDialog<GameSelectDialog>(canvas, "GamePauseDialog", true, null,
                new[] { "nextGame", "playAgain", "resume" });
            myGameView.myGameEndDialog = buildDialog<GameSelectDialog>(canvas, "GameEndDialog", false, null,
                new[] { "nextGame", "playAgain" });
            buildLoadingView(canvas);
        }

        /// <summary>
        /// The prefabs that CardTheme and ClientParams name, kept under an inactive holder as assets are.
        /// </summary>
        private void registerPrefabs()
        {
            GameObject holder = new GameObject("Prefabs");
            holder.transform.SetParent(myRoot.transform, false);
            // The holder is inactive, so the prefab components never wake themselves; only copies
            // made from them run.
            holder.SetActive(false);

            RectTransform card = createRect("CardPanel_01", holder.transform);
            card.sizeDelta = new Vector2(Resources.PLACEHOLDER_WIDTH, Resources.PLACEHOLDER_HEIGHT);
            addImage(card, m_blankCard, Color.white);
            CardView cardView = card.gameObject.AddComponent<CardView>();
            card.gameObject.AddComponent<CardDragger>();
            card.gameObject.AddComponent<CardClicker>();
            card.gameObject.AddComponent<CardPointerDownUp>();
            card.gameObject.AddComponent<PositionInfo>();
            card.gameObject.AddComponent<PanelSizeAdjuster>();
            RectTransform front = stretch(createRect("Front", card));
            cardView.myFrontImage = addImage(front, null, Color.white);
            cardView.myRankImage = addImage(stretch(createRect("Rank", front)), null, Color.white);
            cardView.myTypeBadgeImage = addImage(stretch(createRect("TypeBadge", front)), null, Color.white);
            cardView.myNormalTypeImage = addImage(stretch(createRect("NormalType", front)), null, Color.white);
            cardView.myBackImage = addImage(stretch(createRect("Back", card)), null, Color.white);
            // Registered under the path the free card theme names, where the game looks for its
            // card prefab.
            Resources.register(new CardTheme().getItemByEnum(CardTheme.CardThemeEnum.freeTheme1).cardPanelPrefabPath, card.gameObject);

            RectTransform halo = createRect("HaloPanel", holder.transform);
            // A top-left pivot, and no raycast target, so a halo never catches a touch meant for
            // the cards under it.
            halo.pivot = new Vector2(0, 1);
            addImage(halo, null, Color.white).raycastTarget = false;
            halo.gameObject.AddComponent<HaloView>();
            Resources.register(new ClientParams().getItemByEnum(ClientParams.ClientParamsEnum.solitaire).haloPanelPrefab, halo.gameObject);
        }

        private void buildTopView(RectTransform gameView)
        {
            // An 80-pixel bar along the top; four panels of 22.5% each (162 pixels), then the
            // battery in the last 10% at half height.
            RectTransform top = anchor(createRect("TopView", gameView), 0, 1 - 80f / SCREEN_HEIGHT, 1, 1);
            myTopView = top.gameObject.AddComponent<TopView>();
            myTopView.myTimePanel = anchor(createRect("TimePanel", top), 0, 0, 0.225f, 1);
            myTopView.myMovePanel = anchor(createRect("MovePanel", top), 0.225f, 0, 0.45f, 1);
            myTopView.myScorePanel = anchor(createRect("ScorePanel", top), 0.45f, 0, 0.675f, 1);
            myTopView.myClockPanel = anchor(createRect("ClockPanel", top), 0.675f, 0, 0.9f, 1);
            RectTransform battery = anchor(createRect("Battery", top), 0.9f, 0.25f, 1, 0.75f);
            myTopView.myBattery = battery.gameObject;
            myTopView.myBatteryPanel = stretch(createRect("BatteryPanel", battery));
            // A left pivot makes the panel's x scale shrink it toward the left, so the scale reads
            // as the charge.
            myTopView.myBatteryPanel.pivot = new Vector2(0, 0.5f);
            addImage(myTopView.myBatteryPanel, null, Color.white);
            myTopView.myTimeText = addText(stretch(createRect("TimeText", myTopView.myTimePanel)), null);
            myMoveLabel = addText(anchor(createRect("MoveLabel", myTopView.myMovePanel), 0, 0, 0.6f, 1), "move");
            myTopView.myMoveText = addText(anchor(createRect("MoveText", myTopView.myMovePanel), 0.6f, 0, 1, 1), null);
            myScoreLabel = addText(anchor(createRect("ScoreLabel", myTopView.myScorePanel), 0, 0, 0.6f, 1), "score");
            myTopView.myScoreText = addText(anchor(createRect("ScoreText", myTopView.myScorePanel), 0.6f, 0, 1, 1), null);
            myTopView.myClockText = addText(stretch(createRect("ClockText", myTopView.myClockPanel)), null);
        }

        /// <summary>
        /// A Klondike table: the stock, the talon's three fanned slots and the four foundations in the top row, the
        /// seven tableau piles below. Each pile is a card-shaped PositionPanel that its PanelSizeAdjuster fits into a
        /// cell; the cards, the halos and the deal spot live beside them.
        /// </summary>
        private void buildGameBoardView(RectTransform gameView)
        {
            // The board spans from 100 pixels above the bottom to 80 below the top, 1100 pixels
            // tall; rect.height is read after the anchors are set.
            RectTransform board = anchor(createRect("GameBoardView", gameView), 0, 100f / SCREEN_HEIGHT, 1, 1 - 80f / SCREEN_HEIGHT);
            board.gameObject.tag = Constants.TAG_GAME_BOARD;
            addImage(board, null, COLOR_TABLE);
            myGameBoardView = board.gameObject.AddComponent<GameBoardView>();
            float top = board.rect.height;

            // The deal spot is centred across the board and one card height below its bottom edge,
            // off the visible table.
            myGameBoardView.myCardDeal = createPile("CardDeal", board, (SCREEN_WIDTH - COLUMN_WIDTH) / 2, -CARD_HEIGHT);
            // Cells are placed by their bottom-left corner: the top row at 1100 − 10 − 140 = 950,
            // leaving 10 pixels above it.
            myGameBoardView.myStock = createPile("Stock", board, column(0), top - 10 - CARD_HEIGHT);
            for (int i = 0; i < 3; ++i)
            {
                // The talon slots start in column 1 at 105, then 135 and 165, so column 2 stays
                // free for the fan.
                myGameBoardView.myTalon[i] = createPile("Talon" + (i + 1), board, column(1) + i * TALON_SHIFT, top - 10 - CARD_HEIGHT);
            }
            for (int i = 0; i < 4; ++i)
            {
                myGameBoardView.myFoundations[i] = createPile("Foundation" + (i + 1), board, column(3 + i), top - 10 - CARD_HEIGHT);
            }
            for (int i = 0; i < 7; ++i)
            {
                // Tableau cells at 1100 − 30 − 280 = 790, leaving 20 pixels under the top row.
                myGameBoardView.myTableau[i] = createPile("Tableau" + (i + 1), board, column(i), top - 30 - 2 * CARD_HEIGHT);
            }
            // The empty stock takes a tap too: its clicker has no card, which the game reads as the stock panel.
            myGameBoardView.myStock.gameObject.AddComponent<CardClicker>();

            // The card and halo pools are stretched over the board and built after the piles, so
            // what lies in them draws over the pile panels.
            stretch(createRect("CardPool", board)).gameObject.tag = Constants.TAG_CARD_POOL;
            stretch(createRect("HaloPool", board)).gameObject.tag = Constants.TAG_HALO_POOL;
        }

        private static float column(int index)
        {
            // The left edge of a column: column 0 is at 2.5 and column 6 at 2.5 + 6 × 102.5 =
            // 617.5, ending at 717.5.
            return COLUMN_GAP + index * (COLUMN_WIDTH + COLUMN_GAP);
        }

        private PositionPanel createPile(string name, RectTransform board, float x, float y)
        {
            // The cell has a fixed pixel size anchored to the board's bottom-left corner; the
            // panel is stretched inside it and drawn as a faint blank card.
            RectTransform cell = createRect(name + "Cell", board);
            cell.anchorMin = Vector2.zero;
            cell.anchorMax = Vector2.zero;
            cell.pivot = Vector2.zero;
            cell.sizeDelta = new Vector2(COLUMN_WIDTH, CARD_HEIGHT);
            cell.anchoredPosition = new Vector2(x, y);
            RectTransform panel = stretch(createRect(name, cell));
            addImage(panel, m_blankCard, new Color(1, 1, 1, 0.2f));
            panel.gameObject.AddComponent<PositionInfo>();
            panel.gameObject.AddComponent<PanelSizeAdjuster>();
            return panel.gameObject.AddComponent<PositionPanel>();
        }

        private void buildBottomView(RectTransform canvas)
        {
            // A 100-pixel bar along the bottom, split into three equal buttons.
            RectTransform bottom = anchor(createRect("BottomView", canvas), 0, 0, 1, 100f / SCREEN_HEIGHT);
            myBottomView = bottom.gameObject.AddComponent<BottomView>();
            myHintButton = createButton(bottom, "HintButton", "hint", 0, 1 / 3f, myBottomView.onHintButtonClick);
            myGameButton = createButton(bottom, "GameButton", "game", 1 / 3f, 2 / 3f, myBottomView.onGameButtonClick);
            myUndoButton = createButton(bottom, "UndoButton", "undo", 2 / 3f, 1, myBottomView.onUndoButtonClick);
            myBottomView.myUndoButton = myUndoButton;
        }

        /// <summary>
        /// A dialog waits above the screen and slides down onto it; its mask covers the screen behind it.
        /// </summary>
        private T buildDialog<T>(RectTransform canvas, string name, bool closeOnTouch, string title, string[] buttons) where T : DialogBase
        {
            // The mask covers the whole canvas and starts inactive; Player reads an inactive mask
            // as a dialog off screen.
            RectTransform mask = stretch(createRect(name + "Mask", canvas));
            addImage(mask, null, COLOR_MASK);
            DialogMaskView maskView = mask.gameObject.AddComponent<DialogMaskView>();
            mask.gameObject.SetActive(false);

            RectTransform dialog = stretch(createRect(name, canvas));
            // Offset by one screen height, the dialog starts just above the visible canvas.
            dialog.anchoredPosition = new Vector2(0, SCREEN_HEIGHT);
            RectTransform background = createRect("Background", dialog);
            // 120 pixels plus 100 for each button: two buttons give 320, three give 420.
            background.sizeDelta = new Vector2(500, 120 + 100 * buttons.Length);
            addImage(background, null, Color.white);
            T dialogBase = dialog.gameObject.AddComponent<T>();
            dialogBase.myMaskView = maskView;
            dialogBase.myBackground = background.gameObject;
            dialogBase.myCloseOnTouch = closeOnTouch;
            if (title != null)
            {
                addText(anchor(createRect("Title", background), 0, 1 - 100f / background.sizeDelta.y, 1, 1), title);
            }
            for (int i = 0; i < buttons.Length; ++i)
            {
                // Button i's top sits 110 + 100 × i pixels below the background's top and is 80
                // pixels tall; with three buttons the last spans from 30 to 110 pixels above the
                // bottom.
                float yMax = 1 - (110f + 100 * i) / background.sizeDelta.y;
                // The name NAME + "Button" is what Player's tapDialogButton searches for.
                createButton(background, buttons[i] + "Button", buttons[i], 0.1f, 0.9f, dialogAction(dialogBase, buttons[i]), yMax - 80f / background.sizeDelta.y, yMax);
            }
            return dialogBase;
        }

        private static UnityAction dialogAction(DialogBase dialog, string button)
        {
            // Each button name is only built on the dialog type whose handler it picks; "manually"
            // falls to the default.
            GameSelectDialog gameSelectDialog = dialog as GameSelectDialog;
            CardCollectionDialog cardCollectionDialog = dialog as CardCollectionDialog;
            switch (button)
            {
                case "nextGame": return gameSelectDialog.onNewGameButtonClick;
                case "playAgain": return gameSelectDialog.onReplayGameButtonClicked;
                case "resume": return gameSelectDialog.onResumeGameButtonClick;
                case "automatically": return cardCollectionDialog.onAutomaticallyButtonClick;
                default: return cardCollectionDialog.onManuallyButtonClicked;
            }
        }

        private void buildLoadingView(RectTransform canvas)
        {
            RectTransform loading = stretch(createRect("LoadingView", canvas));
            // A black view over the whole canvas, built last so it draws over everything until it
            // is gone.
            addImage(loading, null, Color.black);
            myLoadingView = loading.gameObject.AddComponent<LoadingView>();
            myLoadingView.myTotalLoadingTime = LOADING_TIME;
            // A slider across 80% of the width in a band at 45–55% of the height.
            myLoadingView.myProgress = anchor(createRect("Progress", loading), 0.1f, 0.45f, 0.9f, 0.55f).gameObject.AddComponent<Slider>();
        }

        private Button createButton(RectTransform parent, string name, string label, float xMin, float xMax, UnityAction onClick,
            float yMin = 0.1f, float yMax = 0.9f)
        {
            RectTransform rect = anchor(createRect(name, parent), xMin, yMin, xMax, yMax);
            addImage(rect, null, Color.white);
            Button button = rect.gameObject.AddComponent<Button>();
            button.onClick.AddListener(onClick);
            addText(stretch(createRect("Label", rect)), label);
            return button;
        }

        private static RectTransform createRect(string name, Transform parent)
        {
            GameObject gameObject = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the new object's local position, rotation and scale instead of
            // its world ones.
            gameObject.transform.SetParent(parent, false);
            return (RectTransform)gameObject.transform;
        }

        private static RectTransform anchor(RectTransform rect, float xMin, float yMin, float xMax, float yMax)
        {
            rect.anchorMin = new Vector2(xMin, yMin);
            rect.anchorMax = new Vector2(xMax, yMax);
            // Zero size delta and position make the rect match its anchor box exactly, in
            // fractions of the parent.
            rect.sizeDelta = Vector2.zero;
            rect.anchoredPosition = Vector2.zero;
            return rect;
        }

        private static RectTransform stretch(RectTransform rect)
        {
            return anchor(rect, 0, 0, 1, 1);
        }

        private static Image addImage(RectTransform rect, Sprite sprite, Color color)
        {
            Image image = rect.gameObject.AddComponent<Image>();
            image.sprite = sprite;
            image.color = color;
            return image;
        }

        /// <summary>
        /// A label with an I18n name shows that name's text; a value text starts empty.
        /// </summary>
        private static Text addText(RectTransform rect, string i18nName)
        {
            Text text = rect.gameObject.AddComponent<Text>();
            // Labels are not raycast targets, so a touch on a button's label reaches the button.
            text.raycastTarget = false;
            if (i18nName != null)
            {
                rect.gameObject.AddComponent<I18nText>().myI18nEnum = i18nName;
            }
            return text;
        }
    }
}
