/*
 * Mirrors a GameBoardModel on screen as lists of CardView, one list per foundation, talon, stock
 * and tableau pile, ordered bottom to top so the last entry is the top card. Start builds the
 * lists, stamps each inspector panel with its board position, creates the two halos and the deal
 * actions, then tells GameData this receiver is ready. From then on every change arrives as an
 * event: a new model clears the lists and deals cards with staggered tweens, while each move,
 * undo, hint or pointer event first updates the lists through moveCard and then hands the
 * animation to the PositionViewHelper for the position involved. Two flags, the event-driven
 * tweening data and the dealing flag, feed the resolved property.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
    /// <summary>
    /// Subscribes its handlers in registerEvents; all game logic stays in the model and the
    /// per-position helpers, and this class only keeps the view lists in step and routes work to
    /// them.
    /// </summary>
    public class GameBoardView : MonoBehaviourHavingEvent
    {
        public PositionPanel myStock;
        /// <summary>
        /// Every freshly pulled card is attached to this panel in setUp, and its deal tween then
        /// carries it to its pile.
        /// </summary>
        public PositionPanel myCardDeal;

        /// <summary>
        /// Shown on the pressed card in cardPointerDown and hidden in cardPointerUp.
        /// </summary>
        private HaloView m_haloView;
        /// <summary>
        /// Second instance of the same prefab, recoloured for hints and exposed through
        /// hintHaloView.
        /// </summary>
        private HaloView m_hintHaloView;

        private GameBoardModel m_model;

        /// <summary>
        /// Indexed so that foundation i corresponds to (PositionInfo.Position)i, matching
        /// initializePositionInfo.
        /// </summary>
        private List<CardView>[] m_foundations;
        /// <summary>
        /// Holds every talon card, not only the visible ones; the top NUMBER_OF_CARDS_IN_TALON
        /// entries are spread across the talon slots and the rest sit under the first slot.
        /// </summary>
        private List<CardView> m_talon;
        /// <summary>
        /// Swapped by reference with m_talon when the stock is refilled or that refill is undone,
        /// so neither field keeps the same list object for the whole game.
        /// </summary>
        private List<CardView> m_stock;
        private List<CardView>[] m_tableau;

        private RectTransform m_rectTransform;

        /// <summary>
        /// One preallocated action per card of a full deck; setUp fills action i with the data for
        /// the i-th dealt card.
        /// </summary>
        private DealCardAction[] m_dealCardAction;
        /// <summary>
        /// True from the moment setUp schedules the deal until the last deal action completes; it
        /// keeps resolved false during the deal.
        /// </summary>
        private bool m_isDealingCard;

        /// <summary>
        /// Filled in the inspector; the array lengths come from the model constants, so loops over
        /// the model piles can index them directly.
        /// </summary>
        public PositionPanel[] myFoundations = new PositionPanel[GameBoardModel.NUMBER_OF_FOUNDATIONS];
        public PositionPanel[] myTalon = new PositionPanel[GameBoardModel.NUMBER_OF_CARDS_IN_TALON];
        public PositionPanel[] myTableau = new PositionPanel[GameBoardModel.NUMBER_OF_CARD_PILES_IN_TABLEAU];

        /// <summary>
        /// Set and cleared only by the EventSetTweeningData, EventUnsetTweeningData and
        /// EventGameBoardResolved handlers.
        /// </summary>
        private TweeningData m_tweeningData = new TweeningData();
        /// <summary>
        /// A single shared instance, so moveCard must set its card model immediately before each
        /// FindIndex call.
        /// </summary>
        private FindCardViewPredicate m_findCardViewPredicate = new FindCardViewPredicate();
        private Action<CardView, PositionInfo.Position> m_validatePosition = (cardView, correctPosition) =>
        {
            // 确保pointerDown时所显示的光环位置或大小确实
            var cardViewPosition = cardView.positionInfo.position;
        };
        private Action<CardView> m_validateCardDraggerAndPointerDownUp = (cardView) =>
        {
            // 确保pointerDown时所显示的光环位置或大小确实
            var cardViewPosition = cardView.positionInfo.position;

            var isFaceUpOutsideTalon = (cardView.model.faceUp == true) && (cardViewPosition != PositionInfo.Position.firstTalon) && (cardViewPosition != PositionInfo.Position.secondTalon);

            var cardDragger = cardView.cardDragger.enabled;
            var cardPointerDownUp = cardView.cardPointerDownUp.enabled;
        };

        private void Awake()
        {
            // Runs in Awake, before any Start, so the registry read by getPositionViewHelper
            // exists before Start or any event handler needs it.
            PositionViewHelper.create(this);

            m_rectTransform = GetComponent<RectTransform>();
        }

        public GameBoardModel model
        {
            get
            {
                return m_model;
            }
        }

        public List<CardView>[] foundations
        {
            get
            {
                return m_foundations;
            }
        }

        public List<CardView> talon
        {
            get
            {
                return m_talon;
            }
        }

        public List<CardView> stock
        {
            get
            {
                return m_stock;
            }
        }

        public List<CardView>[] tableau
        {
            get
            {
                return m_tableau;
            }
        }

        /// <summary>
        /// Per-card check: true as soon as any card view in any pile reports a running tween,
        /// scanning foundations, talon, stock and then tableau.
        /// </summary>
        public bool isTweening
        {
            get
            {
                if (isCardViewListsTweening(m_foundations) == true)
                {
                    return true;
                }

                if (isCardViewListTweening(m_talon) == true)
                {
                    return true;
                }

                if (isCardViewListTweening(m_stock) == true)
                {
                    return true;
                }

                if (isCardViewListsTweening(m_tableau) == true)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Board-level check that ignores per-card tweens: false while tweening data is set by
        /// event or while the initial deal is still running.
        /// </summary>
        public bool resolved
        {
            get
            {
                return (m_tweeningData.isTweening == false) && (m_isDealingCard == false);
            }
        }

        public HaloView hintHaloView
        {
            get
            {
                return m_hintHaloView;
            }
        }

        public RectTransform rectTransform
        {
            get
            {
                return m_rectTransform;
            }
        }

        /// <summary>
        /// Stops at the first pile that has a tweening card; an empty array gives false.
        /// </summary>
        private bool isCardViewListsTweening(List<CardView>[] cardViewLists)
        {
            for (int i = 0; i < cardViewLists.Length; ++i)
            {
                if (isCardViewListTweening(cardViewLists[i]) == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An empty list gives false.
        /// </summary>
        private bool isCardViewListTweening(List<CardView> cardViewList)
        {
            for (int i = 0; i < cardViewList.Count; ++i)
            {
                if (cardViewList[i].isTweening == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// These lookups all go through the helper for the position, so the list returned is
        /// whichever one that helper holds.
        /// </summary>
        public PositionPanel getPositionPanelAtPosition(PositionInfo.Position position)
        {
            return getPositionViewHelper(position).positionPanel;
        }

        public List<CardView> getCardViewListAtPosition(PositionInfo.Position position)
        {
            return getPositionViewHelper(position).cardViewList;
        }

        public CardView getLastCardViewAtPosition(PositionInfo.Position position)
        {
            return getPositionViewHelper(position).lastCardView;
        }

        public PositionViewHelper getPositionViewHelper(PositionInfo.Position position)
        {
            return PositionViewHelper.get(position);
        }

        /// <summary>
        /// Order matters: the visible talon cards are shifted back first, then the top stock card
        /// is moved into the list for the third talon slot, and only then is its animation started.
        /// </summary>
        private void moveCardFromStockToTalon(CardModel cardModel)
        {
            var talonViewHelper = getPositionViewHelper(PositionInfo.Position.thirdTalon) as ThirdTalonViewHelper;
            talonViewHelper.moveLastTwoCardsBackwards();

            // A null model makes moveCard take the last card, the top, of the stock list.
            moveCard(PositionInfo.Position.stock, PositionInfo.Position.thirdTalon, null);

            talonViewHelper.moveStockCardTo();
        }

        /// <summary>
        /// Refills the stock from the talon. Reversing first flips the order, so talon [A, B, C]
        /// with C on top becomes stock [C, B, A] with A on top, and A is drawn first again.
        /// </summary>
        private void moveCardFromTalonToStock()
        {
            m_talon.Reverse();

            // talon 和 stock 交换
            var temp = m_stock;
            m_stock = m_talon;
            m_talon = temp;

            var stockViewHelper = getPositionViewHelper(PositionInfo.Position.stock) as StockViewHelper;
            stockViewHelper.moveCardFromTalonTo();
        }

        /// <summary>
        /// Only the top talon card can leave the talon, so moveCard is given a null model and takes
        /// the last card of that list.
        /// </summary>
        private void moveThirdTalonCardTo(PositionInfo.Position position)
        {
            moveCard(PositionInfo.Position.thirdTalon, position, null);

            getPositionViewHelper(position).moveThirdTalonCardTo();
        }

        /// <summary>
        /// A null model takes the top card of the foundation.
        /// </summary>
        private void moveFoundationCardTo(PositionInfo.Position foundation, PositionInfo.Position position)
        {
            moveCard(foundation, position, null);

            getPositionViewHelper(position).moveFoundationTo();
        }

        /// <summary>
        /// The given model may lie mid-pile, and moveCard then carries it with every card above it;
        /// the helper receives the number of cards moved.
        /// </summary>
        private void moveTableauCardTo(PositionInfo.Position oneTableau, CardModel cardModel, PositionInfo.Position position)
        {
            var newTableau = moveCard(oneTableau, position, cardModel);
            //  目标位置（无论是foundation，还是牌堆之间的转移）不管移动多少张牌，都只关心那张最底下的牌
            //  oneTableau只关心和目标位置是同一个牌堆（有重合部分的牌堆）的情况
            getPositionViewHelper(position).moveTableauCardTo(oneTableau, newTableau.Count);
        }

        /// <summary>
        /// Splits the source list at the given card and appends the tail to the destination in the
        /// same order. Example: source [a, b, c, d] with model c gives index 2, the moved range is
        /// [c, d], the source becomes [a, b] and the destination gains c then d, so d stays on top.
        /// A model absent from the source makes FindIndex return -1 and GetRange throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private List<CardView> moveCard(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel)
        {
            var fromCardViewList = getCardViewListAtPosition(from);
            if (cardModel == null)
            {
                // With no model given, the top card of the source is the one moved.
                cardModel = getLastCardViewAtPosition(from).model;
            }
            m_findCardViewPredicate.setCardModel(cardModel);
            var cardViewIndex = fromCardViewList.FindIndex(m_findCardViewPredicate.predicate);
            var toCardViewList = getCardViewListAtPosition(to);

            var moveCardViewList = fromCardViewList.GetRange(cardViewIndex, fromCardViewList.Count - cardViewIndex);
            fromCardViewList.RemoveRange(cardViewIndex, fromCardViewList.Count - cardViewIndex);
            for (int i = 0; i < moveCardViewList.Count; ++i)
            {
                var moveCardView = moveCardViewList[i];
                // Each moved view is told its new position before it joins the destination list.
                moveCardView.setPosition(to);
            }
            toCardViewList.AddRange(moveCardViewList);
            // Returns only the moved cards, which callers use for the count passed to the helpers.
            return moveCardViewList;
        }

        /// <summary>
        /// The order is needed: the lists and position stamps must exist before halos and deal
        /// actions are prepared, and GameData is notified last, after every structure the event
        /// handlers use has been built.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            initializeCardViewVariables();
            initializePositionInfo();
            createHaloView();
            initializeDealCardAction();

            SingletonBase<GameData>.instance.onEventReceiverReady(GameData.EventReceiverReady.gameBoardView);
        }

        /// <summary>
        /// Every handler uses the default priority, so no handler here is ordered ahead of the
        /// others.
        /// </summary>
        protected override void registerEvents()
        {
            registerEvent<EventGameBoardModelReady>(eventGameBoardModelReady, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventMoveCardFromStockToTalon>(eventMoveCardFromStockToTalon, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventMoveCardFromTalonToStock>(eventMoveCardFromTalonToStock, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventNoMatchedPositionFound>(eventNoMatchedPositionFound, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventMoveThirdTalonCardTo>(eventMoveThirdTalonCardTo, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventMoveFoundationCardTo>(eventMoveFoundationCardTo, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventMoveTableauCardTo>(eventMoveTableauCardTo, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventGameBoardResolved>(eventGameBoardResolved, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventMoveCardBack>(eventMoveCardBack, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventCardPositionChanged>(eventCardPositionChanged, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventCardPointerDown>(eventCardPointerDown, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventCardPointerUp>(eventCardPointerUp, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventPopulateOverlappingPosition>(eventPopulateOverlappingPosition, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventUndoFoundationCardFrom>(eventUndoFoundationCardFrom, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventUndoStockCardFrom>(eventUndoStockCardFrom, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventUndoTableauCardFrom>(eventUndoTableauCardFrom, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventUndoTalonCardFromStock>(eventUndoTalonCardFromStock, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventUndoTalonCardFromNonStock>(eventUndoTalonCardFromNonStock, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventPlayHintOfOneOperation>(eventPlayHintOfOneOperation, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventSetTweeningData>(eventSetTweeningData, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventUnsetTweeningData>(eventUnsetTweeningData, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventPlayCollectionOfOneOperation>(eventPlayCollectionOfOneOperation, Constants.DEFAULT_EVENT_PRIORITY);
        }

        /// <summary>
        /// Loads the halo prefab from the path in client params and instantiates it twice under the
        /// halo pool; SetAsLastSibling puts each one after its siblings, so it draws over them in
        /// the UI.
        /// </summary>
        private void createHaloView()
        {
            var haloPanelPrefab = TableManager.instance.getClientParamsItem().haloPanelPrefab;
            var haloPanelPrefabGameObject = Resources.Load<GameObject>(haloPanelPrefab);

            var haloPoolGameObject = HelperFunctions.getHaloPoolGameObject();

            var haloPanelGameObject = Instantiate(haloPanelPrefabGameObject, haloPoolGameObject.transform);
            haloPanelGameObject.name = haloPanelPrefabGameObject.name;
            haloPanelGameObject.transform.SetAsLastSibling();
            m_haloView = haloPanelGameObject.GetComponent<HaloView>();

            var hintHaloPanelGameObject = Instantiate(haloPanelPrefabGameObject, haloPoolGameObject.transform);
            // The suffix keeps the hint instance's name distinct from the plain halo.
            hintHaloPanelGameObject.name = haloPanelPrefabGameObject.name + Constants.POSTFIX_OF_HINT;
            hintHaloPanelGameObject.transform.SetAsLastSibling();
            m_hintHaloView = hintHaloPanelGameObject.GetComponent<HaloView>();
            m_hintHaloView.setColorForHint();
        }

        /// <summary>
        /// Called once from Start; later boards reuse these same list objects through
        /// resetCardViewVariables.
        /// </summary>
        private void initializeCardViewVariables()
        {
            m_foundations = new List<CardView>[GameBoardModel.NUMBER_OF_FOUNDATIONS];
            for (int i = 0; i < GameBoardModel.NUMBER_OF_FOUNDATIONS; ++i)
            {
                m_foundations[i] = new List<CardView>();
            }

            m_talon = new List<CardView>();
            m_stock = new List<CardView>();

            m_tableau = new List<CardView>[GameBoardModel.NUMBER_OF_CARD_PILES_IN_TABLEAU];
            for (int i = 0; i < GameBoardModel.NUMBER_OF_CARD_PILES_IN_TABLEAU; ++i)
            {
                m_tableau[i] = new List<CardView>();
            }
        }

        /// <summary>
        /// Clear keeps the existing list instances rather than allocating new ones.
        /// </summary>
        private void resetCardViewVariables()
        {
            for (int i = 0; i < GameBoardModel.NUMBER_OF_FOUNDATIONS; ++i)
            {
                m_foundations[i].Clear();
            }

            m_talon.Clear();
            m_stock.Clear();

            for (int i = 0; i < GameBoardModel.NUMBER_OF_CARD_PILES_IN_TABLEAU; ++i)
            {
                m_tableau[i].Clear();
            }
        }

        /// <summary>
        /// Foundation i gets enum value i, talon slot i gets firstTalon + i and tableau pile i gets
        /// firstPileInTableau + i, so the enum must keep each group contiguous in that order.
        /// </summary>
        private void initializePositionInfo()
        {
            for (int i = 0; i < GameBoardModel.NUMBER_OF_FOUNDATIONS; ++i)
            {
                myFoundations[i].GetComponent<PositionInfo>().position = (PositionInfo.Position)i;
            }

            for (int i = 0; i < GameBoardModel.NUMBER_OF_CARDS_IN_TALON; ++i)
            {
                myTalon[i].GetComponent<PositionInfo>().position = PositionInfo.Position.firstTalon + i;
            }

            for (int i = 0; i < GameBoardModel.NUMBER_OF_CARD_PILES_IN_TABLEAU; ++i)
            {
                myTableau[i].GetComponent<PositionInfo>().position = PositionInfo.Position.firstPileInTableau + i;
            }

            myStock.GetComponent<PositionInfo>().position = PositionInfo.Position.stock;
        }

        /// <summary>
        /// Sized to ranks times types, one per card in a full deck. Only the final action gets the
        /// completion callback, so setUp is expected to fill every slot for the deal to be reported
        /// as finished.
        /// </summary>
        private void initializeDealCardAction()
        {
            m_dealCardAction = new DealCardAction[CardModel.numberOfRanks * CardModel.numberOfTypes];
            for (int i = 0; i < m_dealCardAction.Length; ++i)
            {
                m_dealCardAction[i] = new DealCardAction();
            }

            m_dealCardAction[m_dealCardAction.Length - 1].setOnMoveCompleted(() =>
            {
                // Clearing the flag here lets resolved become true once the deal is done.
                m_isDealingCard = false;

                SingletonBase<GameData>.instance.onCardDealCompleted();
            });
        }

        /// <summary>
        /// Builds one DealCardData per card, in the order foundations, tableau, talon, stock, then
        /// schedules them. Every card comes from the pool, gets its board position, is set face
        /// down and is attached to the deal panel, so all cards start from the same spot.
        /// </summary>
        private void setUp()
        {
            List<DealCardData> dealCardDataList = new List<DealCardData>();

            // Foundations
            var foundations = m_model.foundations;
            for (int foundationIndex = 0; foundationIndex < GameBoardModel.NUMBER_OF_FOUNDATIONS; ++foundationIndex)
            {
                var foundation = foundations[foundationIndex];

                var foundationRect = myFoundations[foundationIndex];

                for (int cardIndex = 0; cardIndex < foundation.Count; ++cardIndex)
                {
                    var card = foundation[cardIndex];

                    var cardView = SingletonBase<Utils>.instance.cardPool.getCardView(card);
                    cardView.setPosition((PositionInfo.Position)foundationIndex);
                    cardView.setUpFaceUp(false);
                    HelperFunctions.attachCard(cardView, myCardDeal);
                    // Foundation cards all fly to the foundation panel itself with no offset, so
                    // they stack exactly.
                    dealCardDataList.Add(new DealCardData(cardView, foundationRect, 0));

                    m_foundations[foundationIndex].Add(cardView);
                }
            }

            // Tableau
            var tableau = m_model.tableau;
            var deltaYForFacedDownCard = SingletonBase<Utils>.instance.cardPool.cardTheme.intervalBetweenFacedDownCards;
            var deltaYForFacedUpCard = SingletonBase<Utils>.instance.cardPool.cardTheme.intervalBetweenFacedUpCards;
            for (int tableauIndex = 0; tableauIndex < GameBoardModel.NUMBER_OF_CARD_PILES_IN_TABLEAU; ++tableauIndex)
            {
                var oneTableau = tableau[tableauIndex];

                var tableauRect = myTableau[tableauIndex];

                // Stays 0 for the first card, so it lines up exactly with the pile panel.
                float deltaY = 0;

                for (int cardIndex = 0; cardIndex < oneTableau.Count; ++cardIndex)
                {
                    // 首位的那张牌：无论其origin如何，都要对正本位
                    // 其余位置依次在origin上之偏移
                    if (cardIndex != 0)
                    {
                        // The offset depends on the model face of the card below, not on the view,
                        // which is face down during the deal. Example: model cards [down, down,
                        // up] give offsets 0, then the face-down interval for card 1, then the
                        // face-down interval again for card 2, because card 1 is face down.
                        var lastCard = oneTableau[cardIndex - 1];
                        if (lastCard.faceUp == true)
                        {
                            deltaY = deltaYForFacedUpCard;
                        }
                        else
                        {
                            deltaY = deltaYForFacedDownCard;
                        }
                    }

                    var card = oneTableau[cardIndex];

                    var cardView = SingletonBase<Utils>.instance.cardPool.getCardView(card);
                    cardView.setPosition(PositionInfo.Position.firstPileInTableau + tableauIndex);
                    cardView.setUpFaceUp(false);
                    HelperFunctions.attachCard(cardView, myCardDeal);
                    if (cardIndex == 0)
                    {
                        dealCardDataList.Add(new DealCardData(cardView, tableauRect, deltaY));
                    }
                    else
                    {
                        // Later cards target the card view below them rather than the pile panel,
                        // so each offset is added to where the previous card lands and the offsets
                        // build up down the pile.
                        dealCardDataList.Add(new DealCardData(cardView, m_tableau[tableauIndex][m_tableau[tableauIndex].Count - 1], deltaY));
                    }

                    m_tableau[tableauIndex].Add(cardView);
                }
            }

            // Talon
            var talon = m_model.talon;
            // Cards below the top NUMBER_OF_CARDS_IN_TALON all go under the first talon slot. Say
            // the constant were 3 and the talon held 5 cards: indices 0 and 1 land here.
            for (int cardIndex = 0; cardIndex < talon.Count - GameBoardModel.NUMBER_OF_CARDS_IN_TALON; ++cardIndex)
            {
                var card = talon[cardIndex];

                var cardView = SingletonBase<Utils>.instance.cardPool.getCardView(card);
                cardView.setPosition(PositionInfo.Position.firstTalon);
                cardView.setUpFaceUp(false);
                HelperFunctions.attachCard(cardView, myCardDeal);
                dealCardDataList.Add(new DealCardData(cardView, myTalon[0], 0));

                m_talon.Add(cardView);
            }
            // Spreads the top cards over the slots; with 5 cards and a constant of 3, indices 2, 3
            // and 4 get talonIndex 0, 1 and 2.
            for (int cardIndex = talon.Count - GameBoardModel.NUMBER_OF_CARDS_IN_TALON; cardIndex < talon.Count; ++cardIndex)
            {
                // With fewer cards than slots the start index is negative. Example with 2 cards
                // and a constant of 3: index -1 is skipped, and indices 0 and 1 take slots 1 and
                // 2, so the top card still ends in the last slot.
                if (cardIndex < 0)
                {
                    continue;
                }

                var card = talon[cardIndex];

                var cardView = SingletonBase<Utils>.instance.cardPool.getCardView(card);
                var talonIndex = cardIndex - (talon.Count - GameBoardModel.NUMBER_OF_CARDS_IN_TALON);
                cardView.setPosition(PositionInfo.Position.firstTalon + talonIndex);
                cardView.setUpFaceUp(false);
                HelperFunctions.attachCard(cardView, myCardDeal);
                dealCardDataList.Add(new DealCardData(cardView, myTalon[talonIndex], 0));

                m_talon.Add(cardView);
            }

            // Stock
            var stock = m_model.stock;
            for (int cardIndex = 0; cardIndex < stock.Count; ++cardIndex)
            {
                var card = stock[cardIndex];
                var cardView = SingletonBase<Utils>.instance.cardPool.getCardView(card);
                cardView.setPosition(PositionInfo.Position.stock);
                cardView.setUpFaceUp(false);
                HelperFunctions.attachCard(cardView, myCardDeal);
                dealCardDataList.Add(new DealCardData(cardView, myStock, 0));

                m_stock.Add(cardView);
            }

            // Set before any deal tween starts, so resolved is false for the whole deal.
            m_isDealingCard = true;
            for (int i = 0; i < dealCardDataList.Count; ++i)
            {
                m_dealCardAction[i].setData(dealCardDataList[i]);
                // Staggers the deal: with an interval of 0.05, card 10 starts at 0.5 seconds.
                var time = i * TableManager.instance.getClientParamsItem().intervalToDealCard;
                // The action reads its data only when the delay fires, so the data set on the line
                // before must not be replaced until then.
                LeanTween.delayedCall(time, m_dealCardAction[i].result);
            }
        }

        private void eventGameBoardModelReady(EventGameBoardModelReady anEvent)
        {
            // The model is stored before setUp, which reads every pile from it.
            m_model = anEvent.gameBoardModel;

            resetCardViewVariables();

            setUp();

            // The manager is told only after the deal has been scheduled, not after it finishes.
            SingletonBase<GameBoardManager>.instance.onGameBoardModelReady(m_model);
        }

        private void eventMoveCardFromStockToTalon(EventMoveCardFromStockToTalon anEvent)
        {
            moveCardFromStockToTalon(anEvent.cardModel);
        }

        private void eventMoveCardFromTalonToStock(EventMoveCardFromTalonToStock anEvent)
        {
            moveCardFromTalonToStock();
        }

        private void eventNoMatchedPositionFound(EventNoMatchedPositionFound anEvent)
        {
            shakeCard(anEvent.cardView);
        }

        private void eventMoveThirdTalonCardTo(EventMoveThirdTalonCardTo anEvent)
        {
            moveThirdTalonCardTo(anEvent.position);
        }

        private void eventMoveFoundationCardTo(EventMoveFoundationCardTo anEvent)
        {
            moveFoundationCardTo(anEvent.foundation, anEvent.position);
        }

        private void eventMoveTableauCardTo(EventMoveTableauCardTo anEvent)
        {
            moveTableauCardTo(anEvent.tableau, anEvent.cardModel, anEvent.position);
        }

        private void eventGameBoardResolved(EventGameBoardResolved anEvent)
        {
            // Clearing the tweening data here makes resolved depend only on the dealing flag.
            m_tweeningData.reset();
            validateGameBoard();
        }

        private void eventMoveCardBack(EventMoveCardBack anEvent)
        {
            moveCardBack(anEvent.cardView);
        }

        private void eventCardPositionChanged(EventCardPositionChanged anEvent)
        {
            cardPositionChanged(anEvent.cardView);
        }

        private void eventCardPointerDown(EventCardPointerDown anEvent)
        {
            cardPointerDown(anEvent.cardView);
        }

        private void eventCardPointerUp(EventCardPointerUp anEvent)
        {
            cardPointerUp(anEvent.cardGameObject);
        }

        private void eventPopulateOverlappingPosition(EventPopulateOverlappingPosition anEvent)
        {
            populateOverlappingPosition(anEvent.cardView, anEvent.overlappingPosition);
        }

        private void eventUndoFoundationCardFrom(EventUndoFoundationCardFrom anEvent)
        {
            undoFoundationCardFrom(anEvent.from, anEvent.to, anEvent.cardModel, anEvent.flipOver);
        }

        private void eventUndoStockCardFrom(EventUndoStockCardFrom anEvent)
        {
            undoStockCardFrom(anEvent.from, anEvent.to, anEvent.cardModel, anEvent.flipOver);
        }

        private void eventUndoTableauCardFrom(EventUndoTableauCardFrom anEvent)
        {
            undoTableauCardFrom(anEvent.from, anEvent.to, anEvent.cardModel, anEvent.flipOver);
        }

        private void eventUndoTalonCardFromStock(EventUndoTalonCardFromStock anEvent)
        {
            undoTalonCardFromStock(anEvent.from, anEvent.to, anEvent.cardModel, anEvent.flipOver);
        }

        private void eventUndoTalonCardFromNonStock(EventUndoTalonCardFromNonStock anEvent)
        {
            undoTalonCardFromNonStock(anEvent.from, anEvent.to, anEvent.cardModel, anEvent.flipOver);
        }

        private void eventPlayHintOfOneOperation(EventPlayHintOfOneOperation anEvent)
        {
            playHintOfOneOperation(anEvent.cardOperation);
        }

        private void eventSetTweeningData(EventSetTweeningData anEvent)
        {
            // Marks the board as tweening toward the target until an unset or resolved event
            // clears it.
            m_tweeningData.setData(anEvent.target, anEvent.isUndoing, true);
        }

        private void eventUnsetTweeningData(EventUnsetTweeningData anEvent)
        {
            m_tweeningData.reset();
        }

        private void eventPlayCollectionOfOneOperation(EventPlayCollectionOfOneOperation anEvent)
        {
            playCollectionOfOneOperation(anEvent.cardOperation);
        }

        private void shakeCard(CardView cardView)
        {
            cardView.shake();
        }

        private void moveCardBack(CardView cardView)
        {
            // The card's own position picks the helper that knows how to lay it back into its
            // pile.
            var position = cardView.positionInfo.position;
            getPositionViewHelper(position).moveCardBack(cardView);
        }

        private void cardPositionChanged(CardView cardView)
        {
            var position = cardView.positionInfo.position;
            getPositionViewHelper(position).cardPositionChanged(cardView);
        }

        private void cardPointerDown(CardView cardView)
        {
            var position = cardView.positionInfo.position;
            // The helper decides the halo rect for the card, so its size can differ by position.
            var haloRect = getPositionViewHelper(position).getHaloRect(cardView);
            // The halo is tied to the card's transform with that rect.
            m_haloView.fadeIn(cardView.transform, haloRect);
        }

        private void cardPointerUp(GameObject cardGameObject)
        {
            // Hides the halo whichever card was released.
            m_haloView.fadeOut();
        }

        /// <summary>
        /// Asks each foundation and tableau helper to add its overlap with the dragged card to the
        /// dictionary; talon and stock positions are not queried here.
        /// </summary>
        private void populateOverlappingPosition(CardView cardView, Dictionary<PositionInfo.Position, float> overlappingPosition)
        {
            // Foundations
            for (var position = PositionInfo.Position.firstFoundation; position <= PositionInfo.Position.fourthFoundation; ++position)
            {
                getPositionViewHelper(position).populateOverlappingPosition(cardView, overlappingPosition);
            }

            // Tableau
            for (var position = PositionInfo.Position.firstPileInTableau; position <= PositionInfo.Position.seventhPileInTableau; ++position)
            {
                getPositionViewHelper(position).populateOverlappingPosition(cardView, overlappingPosition);
            }
        }

        /// <summary>
        /// The undo handlers look up the card to flip back at the destination before moving
        /// anything, because after moveCard the last card there would be the one just moved.
        /// </summary>
        private void undoFoundationCardFrom(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            var flipOverCardView = undoFlipOver(to, flipOver);

            moveCard(from, to, cardModel);

            // The helper is taken for the destination, the pile the card returns to.
            var foundationsViewHelper = getPositionViewHelper(to) as FoundationsViewHelper;
            foundationsViewHelper.undoFoundationCardFrom();
        }

        private void undoStockCardFrom(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            var flipOverCardView = undoFlipOver(to, flipOver);

            // A null model here would make moveCard take the top card of the source.
            var newTableau = moveCard(from, to, cardModel);
            var stockViewHelper = getPositionViewHelper(to) as StockViewHelper;
            stockViewHelper.undoStockCardFrom();
        }

        private void undoTableauCardFrom(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            var flipOverCardView = undoFlipOver(to, flipOver);

            // The moved count lets the tableau helper lay out every card that returned together.
            var newTableau = moveCard(from, to, cardModel);
            //  目标位置（无论是foundation，还是牌堆之间的转移）不管移动多少张牌，都只关心那张最底下的牌
            //  oneTableau只关心和目标位置是同一个牌堆（有重合部分的牌堆）的情况
            var tableauViewHelper = getPositionViewHelper(to) as TableauViewHelper;
            tableauViewHelper.undoTableauCardFrom(newTableau.Count, flipOverCardView);
        }

        /// <summary>
        /// Reverses moveCardFromTalonToStock: stock [C, B, A] is reversed to [A, B, C] and becomes
        /// the talon again with C on top.
        /// </summary>
        private void undoTalonCardFromStock(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            var flipOverCardView = undoFlipOver(to, flipOver);

            m_stock.Reverse();

            // talon 和 stock 交换
            var temp = m_talon;
            m_talon = m_stock;
            m_stock = temp;

            var talonViewHelper = getPositionViewHelper(PositionInfo.Position.thirdTalon) as TalonViewHelper;
            talonViewHelper.undoTalonCardFromStock();
        }

        private void undoTalonCardFromNonStock(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            // The talon cards are shifted back before the returning card is moved in, the reverse
            // of the shift done in moveCardFromStockToTalon.
            var talonViewHelper = getPositionViewHelper(PositionInfo.Position.thirdTalon) as ThirdTalonViewHelper;
            talonViewHelper.undoLastTwoCardsBackwards();

            var flipOverCardView = undoFlipOver(to, flipOver);

            moveCard(from, to, cardModel);
            talonViewHelper.undoTalonCardFromNonStock();
        }

        private void playHintOfOneOperation(CardOperationModel cardOperation)
        {
            var from = cardOperation.from;
            var to = cardOperation.to;
            var cardModel = cardOperation.cardModel;

            // The pool returns the view bound to the hinted model, and the source helper plays the
            // hint toward the destination.
            var cardView = SingletonBase<Utils>.instance.cardPool.getCardView(cardModel);
            getPositionViewHelper(from).playHintOfOneOperation(to, cardView);
        }

        private void playCollectionOfOneOperation(CardOperationModel cardOperation)
        {
            var from = cardOperation.from;
            // The source position's helper handles the whole operation.
            getPositionViewHelper(from).playCollectionOfOneOperation(cardOperation);
        }

        private CardView undoFlipOver(PositionInfo.Position to, bool? flipOver)
        {
            CardView flipOverCardView = null;
            // A null or false flag gives null, meaning no card needs flipping back.
            if (flipOver == true)
            {
                flipOverCardView = getLastCardViewAtPosition(to);
            }
            return flipOverCardView;
        }

        /// <summary>
        /// Walks every pile with the model lists side by side. Foundation and tableau loops stop at
        /// the shorter of the two lists; talon and stock loops index the model by the view index.
        /// </summary>
        private void validateGameBoard()
        {
            // Foundations
            for (int i = 0; i < GameBoardModel.NUMBER_OF_FOUNDATIONS; ++i)
            {
                var cardViewList = m_foundations[i];
                var cardModelList = m_model.foundations[i];
                for (int j = 0; j < cardViewList.Count && j < cardModelList.Count; ++j)
                {
                    var cardView = cardViewList[j];
                    var cardModel = cardModelList[j];

                    var position = (PositionInfo.Position)i;

                    CardModel previousCardModel;
                    if (j > 0)
                    {
                        previousCardModel = cardModelList[j - 1];
                    }

                    m_validatePosition(cardView, position);
                    m_validateCardDraggerAndPointerDownUp(cardView);
                }
            }

            // _Talon
            for (int i = 0; i < m_talon.Count; ++i)
            {
                var cardView = m_talon[i];
                var cardModel = m_model.talon[i];

                // Reproduces the talon layout from setUp. Say the constant were 3 with 5 cards: i
                // = 4 gives depth 1 and firstTalon + 2, i = 2 gives depth 3 and firstTalon, and i
                // = 0 gives depth 5, capped to 3, and firstTalon.
                var depthFromTop = m_talon.Count - i;
                if (depthFromTop > GameBoardModel.NUMBER_OF_CARDS_IN_TALON)
                {
                    depthFromTop = GameBoardModel.NUMBER_OF_CARDS_IN_TALON;
                }

                var position = PositionInfo.Position.firstTalon + GameBoardModel.NUMBER_OF_CARDS_IN_TALON - depthFromTop;

                m_validatePosition(cardView, position);
                m_validateCardDraggerAndPointerDownUp(cardView);
            }

            // Stock
            for (int i = 0; i < m_stock.Count; ++i)
            {
                var cardView = m_stock[i];
                var cardModel = m_model.stock[i];
                var position = PositionInfo.Position.stock;

                m_validatePosition(cardView, position);
                m_validateCardDraggerAndPointerDownUp(cardView);
            }

            // Tableau
            for (int i = 0; i < GameBoardModel.NUMBER_OF_CARD_PILES_IN_TABLEAU; ++i)
            {
                var cardViewList = m_tableau[i];
                var cardModelList = m_model.tableau[i];

                // Stays false through the face-down cards and latches true at the first face-up
                // card of the pile.
                bool faceUp = false;
                for (int j = 0; j < cardViewList.Count && j < cardModelList.Count; ++j)
                {
                    var cardView = cardViewList[j];
                    var cardModel = cardModelList[j];

                    var position = PositionInfo.Position.firstPileInTableau + i;

                    if (faceUp == true)
                    {
                        var previousCardModel = cardModelList[j - 1];
                    }
                    else
                    {
                        faceUp = cardModel.faceUp;
                    }

                    m_validatePosition(cardView, position);
                    m_validateCardDraggerAndPointerDownUp(cardView);
                }
            }
        }

        /// <summary>
        /// Event-set state for a board-wide tween: the target position, whether it is an undo, and
        /// whether it is running.
        /// </summary>
        private class TweeningData
        {
            private PositionInfo.Position? m_target;

            private bool m_isUndoing;

            private bool m_isTweening;

            public TweeningData()
            {
            }

            public PositionInfo.Position? target
            {
                get
                {
                    return m_target;
                }
            }

            public bool isUndoing
            {
                get
                {
                    return m_isUndoing;
                }
            }

            public bool isTweening
            {
                get
                {
                    return m_isTweening;
                }
            }

            public void setData(PositionInfo.Position? target, bool isUndoing, bool isTweening)
            {
                m_target = target;
                m_isUndoing = isUndoing;
                m_isTweening = isTweening;
            }

            /// <summary>
            /// Back to the idle state that resolved checks for.
            /// </summary>
            public void reset()
            {
                m_target = null;
                m_isUndoing = false;
                m_isTweening = false;
            }
        }

        /// <summary>
        /// Holds one reusable predicate whose comparison model can be changed between searches.
        /// </summary>
        private class FindCardViewPredicate
        {
            private CardModel m_cardModel;
            private Predicate<CardView> m_predicate;

            public FindCardViewPredicate()
            {
                // Compares each view's model with the stored one using ==.
                m_predicate = (cardView) => { return cardView.model == m_cardModel; };
            }

            public void setCardModel(CardModel cardModel)
            {
                m_cardModel = cardModel;
            }

            public Predicate<CardView> predicate
            {
                get
                {
                    return m_predicate;
                }
            }
        }

        /// <summary>
        /// The target panel and the vertical offset from it for one dealt card.
        /// </summary>
        private class DealCardData
        {
            private CardView m_cardView;
            private PositionPanel m_positionPanel;
            private float m_deltaY;

            public DealCardData(CardView cardView, PositionPanel positionPanel, float deltaY)
            {
                m_cardView = cardView;
                m_positionPanel = positionPanel;
                m_deltaY = deltaY;
            }

            public CardView cardView
            {
                get
                {
                    return m_cardView;
                }
            }

            public PositionPanel positionPanel
            {
                get
                {
                    return m_positionPanel;
                }
            }

            public float deltaY
            {
                get
                {
                    return m_deltaY;
                }
            }
        }

        /// <summary>
        /// Wraps a delegate created once, so the same Action object is handed to
        /// LeanTween.delayedCall, and the card data it moves is set separately before scheduling.
        /// </summary>
        private class DealCardAction
        {
            private DealCardData m_data;

            private Action m_moveCard;
            private Action m_onMoveCompleted;

            public DealCardAction()
            {
                m_moveCard = () =>
                {
                    moveCard();
                };
            }

            public Action result
            {
                get
                {
                    return m_moveCard;
                }
            }

            public void setData(DealCardData data)
            {
                m_data = data;
            }

            public void setOnMoveCompleted(Action onMoveCompleted)
            {
                m_onMoveCompleted = onMoveCompleted;
            }

            private void moveCard()
            {
                // Moves the stored card to its panel at the offset over the deal duration; the
                // completion callback is null for every action except the one given it by
                // initializeDealCardAction.
                HelperFunctions.moveCard(m_data.cardView, m_data.positionPanel, TableManager.instance.getClientParamsItem().timeToDealCard, m_data.deltaY, m_onMoveCompleted);
            }
        }
    }
}
