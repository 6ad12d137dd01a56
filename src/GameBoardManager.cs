/*
 * Routes card input, undo, hint and auto-collection events to the board model and its helper
 * objects. GameBoardManager keeps the GameBoardModel handed to it by onGameBoardModelReady, builds
 * position handlers from it, and answers position queries through those handlers. Undo takes the
 * last card operation from the model and reverses it with an UndoHandler chosen by the position
 * the card returns to. Completion events from stock, talon and tableau moves are tallied per step
 * enum. Once every value of a step enum has been reported, the board is announced as resolved, and
 * the model moves to its next stage if it can.
 */
using MyDataLib;
using MySingleton;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
    /// <summary>
    /// Reverses a move that returns a card to a tableau pile: it first sends tweening data for that
    /// pile, then asks the model to move the card back, passing the optional flip flag.
    /// </summary>
    public class TableauUndoHandler : UndoHandler
    {
        public TableauUndoHandler()
        {
        }

        public override void handle()
        {
            notify(EventOneNullableAndOneBool<EventSetTweeningData, PositionInfo.Position>.acquire(m_to, true));
            SingletonBase<GameBoardManager>.instance.model.undoTableauCardFrom(m_from, m_to, m_cardModel, m_flipOver);
        }
    }

    public class TalonUndoHandler : UndoHandler
    {
        public TalonUndoHandler()
        {
        }

        /// <summary>
        /// Cards whose current position is the stock use a different model call from cards at any
        /// other position; in both cases the tweening event goes first.
        /// </summary>
        public override void handle()
        {
            notify(EventOneNullableAndOneBool<EventSetTweeningData, PositionInfo.Position>.acquire(m_to, true));
            if (m_from == PositionInfo.Position.stock)
            {
                SingletonBase<GameBoardManager>.instance.model.undoTalonCardFromStock(m_from, m_to, m_cardModel, m_flipOver);
            }
            else
            {
                SingletonBase<GameBoardManager>.instance.model.undoTalonCardFromNonStock(m_from, m_to, m_cardModel, m_flipOver);
            }
        }
    }

    /// <summary>
    /// Base class for the undo handlers. m_from is where the card lies now and m_to is where it
    /// returns to, which is the reverse of the recorded operation.
    /// </summary>
    public abstract class UndoHandler : ObjectHavingNotifyEvent
    {
        protected PositionInfo.Position m_from;
        protected PositionInfo.Position m_to;
        protected CardModel m_cardModel;
        /// <summary>
        /// Nullable, and passed to the model as is, null included.
        /// </summary>
        protected bool? m_flipOver;

        public abstract void handle();

        protected UndoHandler()
        {
        }

        private void initialize(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            m_from = from;
            m_to = to;
            m_cardModel = cardModel;
            m_flipOver = flipOver;
        }

        /// <summary>
        /// There is one shared instance per handler kind. create re-initializes it and returns it,
        /// so a handler must be used before the next create call overwrites its fields.
        /// </summary>
        private static FoundationUndoHandler m_foundationUndoHandler = new FoundationUndoHandler();
        private static StockUndoHandler m_stockUndoHandler = new StockUndoHandler();
        private static TalonUndoHandler m_talonUndoHandler = new TalonUndoHandler();
        private static TableauUndoHandler m_tableauUndoHandler = new TableauUndoHandler();

        /// <summary>
        /// Chooses the handler by destination: the four foundations, the stock, the three talon
        /// slots or the seven tableau piles. Any other position returns null and initializes
        /// nothing. For example, create(stock, thirdTalon, card, null) returns the talon handler
        /// with m_from set to stock.
        /// </summary>
        public static UndoHandler create(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            UndoHandler ret = null;
            switch (to)
            {
                case PositionInfo.Position.firstFoundation:
                case PositionInfo.Position.secondFoundation:
                case PositionInfo.Position.thirdFoundation:
                case PositionInfo.Position.fourthFoundation:
                    ret = m_foundationUndoHandler;
                    break;

                case PositionInfo.Position.stock:
                    ret = m_stockUndoHandler;
                    break;

                case PositionInfo.Position.firstTalon:
                case PositionInfo.Position.secondTalon:
                case PositionInfo.Position.thirdTalon:
                    ret = m_talonUndoHandler;
                    break;

                case PositionInfo.Position.firstPileInTableau:
                case PositionInfo.Position.secondPileInTableau:
                case PositionInfo.Position.thirdPileInTableau:
                case PositionInfo.Position.fourthPileInTableau:
                case PositionInfo.Position.fifthPileInTableau:
                case PositionInfo.Position.sixthPileInTableau:
                case PositionInfo.Position.seventhPileInTableau:
                    ret = m_tableauUndoHandler;
                    break;

                default:
                    ret = null;
                    break;
            }
            if (ret != null)
            {
                ret.initialize(from, to, cardModel, flipOver);
            }
            return ret;
        }
    }

    public class GameBoardManager : SingletonBaseHavingEvent<GameBoardManager>
    {
        private GameBoardModel m_model = null;
        /// <summary>
        /// Static so that a fixed callback can be handed to LeanTween.delayedCall. It is assigned
        /// in Awake, so hint playback needs Awake to have run first.
        /// </summary>
        private static Action m_playHint = null;
        /// <summary>
        /// For each step enum type, the set of boxed step values reported since the board was last
        /// resolved.
        /// </summary>
        private Dictionary<Type, HashSet<object>> m_fromTypeToSteps = new Dictionary<Type, HashSet<object>>();
        private HintHelper m_hintHelper = new HintHelper();
        private CollectionHandler m_collectionHandler = new CollectionHandler();

        public GameBoardManager()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            m_playHint = () =>
            {
                m_hintHelper.playHint();
            };
        }

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
        }

        public GameBoardModel model
        {
            get { return m_model; }
        }

        public HintHelper hintHelper
        {
            get
            {
                return m_hintHelper;
            }
        }

        public CollectionHandler collectionHandler
        {
            get
            {
                return m_collectionHandler;
            }
        }

        /// <summary>
        /// All three position queries go through PositionHandler.get, so onGameBoardModelReady must
        /// have run first.
        /// </summary>
        public bool isPositionMatched(PositionInfo.Position position, CardModel cardModel)
        {
            return getPositionHandler(position).canCardFollow(cardModel);
        }

        public List<CardModel> getCardModelListAt(PositionInfo.Position position)
        {
            return getPositionHandler(position).cardModelList;
        }

        public CardModel getLastCardModelAt(PositionInfo.Position position)
        {
            return getPositionHandler(position).lastCardModel;
        }

        /// <summary>
        /// Stores the model and builds the position handlers from it; the position queries above
        /// depend on this having run.
        /// </summary>
        public void onGameBoardModelReady(GameBoardModel gameBoardModel)
        {
            m_model = gameBoardModel;
            PositionHandler.create(m_model);
        }

        /// <summary>
        /// Queues one collection operation for each card not yet on a foundation, rank by rank in
        /// the rank enum's declared order, covering every foundation for one rank before moving to
        /// the next. For rank index i and foundation j, hasFoundationCard(j, i) being true skips
        /// that card. The source is the current position of the card's view, and the target is the
        /// Position whose numeric value is j, so foundation j in getFoundationCardTypes must match
        /// that enum value.
        /// </summary>
        public void populateCollectionOperations()
        {
            CardType.CardTypeEnum[] cardTypes = m_model.getFoundationCardTypes();
            CardPool cardPool = SingletonBase<Utils>.instance.cardPool;
            var rankValues = Enum.GetValues(typeof(CardRank.CardRankEnum));
            for (int i = 0; i < rankValues.Length; i++)
            {
                CardRank.CardRankEnum rank = HelperFunctions.toEnum<CardRank.CardRankEnum>(rankValues.GetValue(i));
                for (int j = 0; j < cardTypes.Length; j++)
                {
                    CardType.CardTypeEnum type = cardTypes[j];
                    if (m_model.hasFoundationCard(j, i))
                    {
                        continue;
                    }
                    CardModel cardModel = cardPool.getCardModel(type, rank);
                    PositionInfo.Position fromPosition = cardPool.getCardView(cardModel).positionInfo.position;
                    PositionInfo.Position toPosition = (PositionInfo.Position)j;
                    m_collectionHandler.addOperation(fromPosition, toPosition, cardModel);
                }
            }
        }

        protected override void registerEvents()
        {
            this.registerEvent<EventCardClick>(eventCardClick);
            this.registerEvent<EventCardBeginDrag>(eventCardBeginDrag);
            this.registerEvent<EventCardEndDrag>(eventCardEndDrag);
            this.registerEvent<EventMoveCardFromStockToTalonCompleted>(eventMoveCardFromStockToTalonCompleted);
            this.registerEvent<EventMoveThirdTalonCardToCompleted>(eventMoveThirdTalonCardToCompleted);
            this.registerEvent<EventMoveTableauCardToCompleted>(eventMoveTableauCardToCompleted);
            this.registerEvent<EventUndoButtonClicked>(eventUndoButtonClicked);
            this.registerEvent<EventHintButtonClicked>(eventHintButtonClicked);
            this.registerEvent<EventHintOperationCompleted>(eventHintOperationCompleted);
            this.registerEvent<EventGameBoardResolved>(eventGameBoardResolved);
            this.registerEvent<EventCollectCardAutomatically>(eventCollectCardAutomatically);
            this.registerEvent<EventCollectionOperationCompleted>(eventCollectionOperationCompleted);
        }

        /// <summary>
        /// Both a click and the end of a drag build an InputHandler for the card view and run it
        /// immediately.
        /// </summary>
        private void eventCardClick(EventCardClick anEvent)
        {
            InputHandler inputHandler = InputHandler.createForClick(anEvent.cardView);
            inputHandler.handle();
        }

        private void eventCardBeginDrag(EventCardBeginDrag anEvent)
        {
        }

        private void eventCardEndDrag(EventCardEndDrag anEvent)
        {
            InputHandler inputHandler = InputHandler.createForDrag(anEvent.cardView);
            inputHandler.handle();
        }

        /// <summary>
        /// Each of the three move-completion events reports its own step enum, and each enum is
        /// tallied separately.
        /// </summary>
        private void eventMoveCardFromStockToTalonCompleted(EventMoveCardFromStockToTalonCompleted anEvent)
        {
            notifyEventGameBoardResolvedWhenAllStepsCompleted(anEvent.step);
        }

        private void eventMoveThirdTalonCardToCompleted(EventMoveThirdTalonCardToCompleted anEvent)
        {
            notifyEventGameBoardResolvedWhenAllStepsCompleted(anEvent.step);
        }

        private void eventMoveTableauCardToCompleted(EventMoveTableauCardToCompleted anEvent)
        {
            notifyEventGameBoardResolvedWhenAllStepsCompleted(anEvent.step);
        }

        private void eventUndoButtonClicked(EventUndoButtonClicked anEvent)
        {
            // A null operation ends the undo with no change. Otherwise from and to are swapped, so
            // the handler moves the card from where it now lies back to where it came from.
            CardOperationModel cardOperationModel = m_model.undo();
            if (cardOperationModel == null)
            {
                return;
            }
            UndoHandler undoHandler = UndoHandler.create(cardOperationModel.to, cardOperationModel.from, cardOperationModel.cardModel, cardOperationModel.flipOver);
            undoHandler.handle();
        }

        private void eventHintButtonClicked(EventHintButtonClicked anEvent)
        {
            m_hintHelper.hint();
        }

        private void eventHintOperationCompleted(EventHintOperationCompleted anEvent)
        {
            // After each hint operation finishes, this waits the configured interval and then
            // calls HintHelper.playHint through the cached callback.
            LeanTween.delayedCall(SingletonBase<TableManager>.instance.getClientParamsItem().hintOperationsInterval, m_playHint);
        }

        private void eventGameBoardResolved(EventGameBoardResolved anEvent)
        {
            // Reached only once every value of some step enum has been reported; the model decides
            // whether a next stage exists.
            m_model.nextStageIfPossible();
        }

        private void eventCollectCardAutomatically(EventCollectCardAutomatically anEvent)
        {
            // Auto-collection starts with collect, and each finished collection operation calls
            // playCollection again.
            m_collectionHandler.collect();
        }

        private void eventCollectionOperationCompleted(EventCollectionOperationCompleted anEvent)
        {
            m_collectionHandler.playCollection();
        }

        /// <summary>
        /// Records a completed step and sends EventGameBoardResolved once every value of the Step
        /// enum has been recorded. For example, with an enum of values A and B, reporting A leaves
        /// the set at {A}. Reporting A again changes nothing, because the set ignores duplicates.
        /// Reporting B completes the set, so it is cleared and the event is sent, and the next
        /// round starts empty.
        /// </summary>
        private void notifyEventGameBoardResolvedWhenAllStepsCompleted<Step>(Step step)
            where Step : struct, IConvertible
        {
            // Created lazily on the first report of each enum type, so steps of different enums
            // never count toward each other.
            if (!m_fromTypeToSteps.ContainsKey(typeof(Step)))
            {
                m_fromTypeToSteps[typeof(Step)] = new HashSet<object>();
            }
            HashSet<object> steps = m_fromTypeToSteps[typeof(Step)];
            steps.Add(step);
            bool done = true;
            var stepValues = Enum.GetValues(typeof(Step));
            for (int i = 0; i < stepValues.Length; i++)
            {
                // Values are boxed both here and in the set, and boxed enums compare by type and
                // value, so Contains finds a step that was added from a different box.
                Step item = HelperFunctions.toEnum<Step>(stepValues.GetValue(i));
                if (!steps.Contains(item))
                {
                    done = false;
                    break;
                }
            }
            if (done)
            {
                steps.Clear();
                notify(EventWithouParameters<EventGameBoardResolved>.acquire());
            }
        }

        private PositionHandler getPositionHandler(PositionInfo.Position position)
        {
            return PositionHandler.get(position);
        }
    }
}
