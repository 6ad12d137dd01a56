/*
 * Models a solitaire board as lists of CardModel: four foundations, a talon, a stock and seven
 * tableau piles, plus a history of card operations and a current stage. The move methods call
 * moveCard, which finds the source and destination lists through GameBoardManager. Each move then
 * sends an event and pushes a record onto the history. undo only pops the latest record; the
 * matching undoX method reverses the move on the board. Stage changes go through setStage, which
 * runs the handler registered for the new stage. toJson and fromJson save and restore the whole
 * state, and generateInitialGameBoard deals a new random layout.
 */
using LitJson;
using System;
using System.Linq;
using System.Collections.Generic;

namespace TalsaTo
{
    /// <summary>
    /// Holds the solitaire board: four foundations, the talon, the stock, seven tableau piles, the
    /// undo history and the current stage. Every move marks the board dirty.
    /// </summary>
    public class GameBoardModel : BaseModelHavingNotifyEvent
    {
        public const int NUMBER_OF_FOUNDATIONS = 4;
        /// <summary>
        /// Used only as a position name here: the talon's playable card is addressed as thirdTalon.
        /// </summary>
        public const int NUMBER_OF_CARDS_IN_TALON = 3;
        public const int NUMBER_OF_CARD_PILES_IN_TABLEAU = 7;

        /// <summary>
        /// Property names in the JSON object written by toJson and read by fromJson; changing one
        /// breaks loading of saved boards.
        /// </summary>
        private const string KEY_FOUNDATIONS = "foundations";
        private const string KEY_TALON = "talon";
        private const string KEY_STOCK = "stock";
        private const string KEY_TABLEAU = "tableau";
        private const string KEY_OPERATIONS = "operations";
        private const string KEY_STAGE = "stage";

        /// <summary>
        /// Action run each time setStage enters a stage, looked up by stage in m_stageHandlers.
        /// </summary>
        private abstract class StageHandler
        {
            public abstract void handle();
        }

        /// <summary>
        /// Stage names are stored as strings by toJson, so renaming a value stops older saved
        /// boards from parsing.
        /// </summary>
        private enum Stage
        {
            playing,
            showingCardCollectionDialog,
            collectingCardManually,
            collectingCardAutomatically,
            showingGameEndDialog
        }

        /// <summary>
        /// Indexed by foundation number 0..3; the last element of each list is the top card.
        /// </summary>
        private List<CardModel>[] m_foundations;
        private List<CardModel> m_talon;
        private List<CardModel> m_stock;
        private List<CardModel>[] m_tableau;
        private CardOperationsModel m_cardOperations;
        /// <summary>
        /// Holds one handler for each Stage value, so handleStage never misses a key.
        /// </summary>
        private Dictionary<Stage, StageHandler> m_stageHandlers;
        private Stage m_stage;

        /// <summary>
        /// Starts with every pile empty and the stage set to playing; no handler runs here.
        /// </summary>
        private GameBoardModel()
        {
            m_stageHandlers = new Dictionary<Stage, StageHandler>
            {
                { Stage.playing, new PlayingHandler() },
                { Stage.showingCardCollectionDialog, new ShowingCardCollectionDialogHandler() },
                { Stage.collectingCardManually, new CollectingCardManuallyHandler() },
                { Stage.collectingCardAutomatically, new CollectingCardAutomaticallyHandler() },
                { Stage.showingGameEndDialog, new ShowingGameEndDialogHandler() },
            };

            m_foundations = new List<CardModel>[NUMBER_OF_FOUNDATIONS];
            for (int i = 0; i < NUMBER_OF_FOUNDATIONS; ++i)
            {
                m_foundations[i] = new List<CardModel>();
            }
            m_talon = new List<CardModel>();
            m_stock = new List<CardModel>();
            m_tableau = new List<CardModel>[NUMBER_OF_CARD_PILES_IN_TABLEAU];
            for (int i = 0; i < NUMBER_OF_CARD_PILES_IN_TABLEAU; ++i)
            {
                m_tableau[i] = new List<CardModel>();
            }

            m_cardOperations = CardOperationsModel.create();
            m_stage = Stage.playing;
        }

        public static GameBoardModel create()
        {
            return new GameBoardModel();
        }

        /// <summary>
        /// Builds an empty board and then parses the JSON text through fromJsonString from the base
        /// class.
        /// </summary>
        public static GameBoardModel create(string stringValue)
        {
            GameBoardModel instance = new GameBoardModel();
            instance.fromJsonString(stringValue);

            return instance;
        }

        public static GameBoardModel create(JsonData jsonValue)
        {
            GameBoardModel instance = new GameBoardModel();
            instance.fromJson(jsonValue);
            
            return instance;
        }

        public List<CardModel>[] foundations { get { return m_foundations; } }

        public List<CardModel> talon { get { return m_talon; } }

        public List<CardModel> stock { get { return m_stock; } }

        public List<CardModel>[] tableau { get { return m_tableau; } }

        public CardOperationsModel cardOperations { get { return m_cardOperations; } }

        /// <summary>
        /// True only while playing or collecting manually, so automatic collection and dialog
        /// stages do not add to the move count.
        /// </summary>
        public bool shouldIncreaseMove
        {
            get
            {
                return (m_stage == Stage.playing) || (m_stage == Stage.collectingCardManually);
            }
        }

        /// <summary>
        /// Combines the board's own flag with the history's flag; the cards' own flags are not
        /// consulted here.
        /// </summary>
        public override bool isDirty { get { return m_isDirty || m_cardOperations.isDirty; } }

        /// <summary>
        /// Clears the board flag, the flag of every card in every pile, and the history's flag.
        /// </summary>
        public override void resetIsDirty()
        {
            base.resetIsDirty();

            resetCardModelListsIsDirty(m_foundations);
            resetCardModelListIsDirty(m_talon);
            resetCardModelListIsDirty(m_stock);
            resetCardModelListsIsDirty(m_tableau);
            m_cardOperations.resetIsDirty();
        }

        public override JsonData toJson()
        {
            JsonData json = new JsonData();
            json.SetJsonType(JsonType.Object);

            json[KEY_FOUNDATIONS] = fromListArray(m_foundations);
            json[KEY_TALON] = fromList(m_talon);
            json[KEY_STOCK] = fromList(m_stock);
            json[KEY_TABLEAU] = fromListArray(m_tableau);
            json[KEY_OPERATIONS] = m_cardOperations.toJson();
            // The stage is written as its enum name, for example "collectingCardManually".
            json[KEY_STAGE] = m_stage.ToString();

            return json;
        }

        /// <summary>
        /// Replaces the list objects instead of filling the old ones, so lists obtained earlier
        /// through the properties no longer belong to the board. Every key except stage must be
        /// present; without a stage key the current stage is kept, which is playing when called
        /// from create.
        /// </summary>
        public override void fromJson(JsonData jsonData)
        {
            m_foundations = toListArray<CardModel>(jsonData[KEY_FOUNDATIONS], m_toCard);
            m_talon = toList<CardModel>(jsonData[KEY_TALON], m_toCard);
            m_stock = toList<CardModel>(jsonData[KEY_STOCK], m_toCard);
            m_tableau = toListArray<CardModel>(jsonData[KEY_TABLEAU], m_toCard);
            m_cardOperations = CardOperationsModel.create(jsonData[KEY_OPERATIONS]);
            
            if (jsonData.hasJsonKey(KEY_STAGE))
            {
                m_stage = HelperFunctions.toEnum<Stage>(jsonData[KEY_STAGE].ToString());
            }
        }

        /// <summary>
        /// Runs the handler of the current stage again without changing the stage or the dirty
        /// flag.
        /// </summary>
        public void handleStage()
        {
            m_stageHandlers[m_stage].handle();
        }

        /// <summary>
        /// Takes the last card of the stock, moves it to the talon, turns it over and records the
        /// move with no flip flag. The parameter is not read.
        /// </summary>
        public void moveCardFromStockToTalon(CardModel aCardModel)
        {
            // Passing null makes moveCard pick the last card of the stock.
            CardModel cardModel = moveCard(PositionInfo.Position.stock, PositionInfo.Position.thirdTalon, null);
            cardModel.flipOver();

            notify<EventMoveCardFromStockToTalon>(EventMoveCardFromStockToTalon.acquire(cardModel));
            addOperation(PositionInfo.Position.stock, PositionInfo.Position.thirdTalon, cardModel, null);
        }

        /// <summary>
        /// Recycles the talon into the stock by reversing it and swapping the two list references.
        /// Example: talon [A,B,C] with C on top becomes stock [C,B,A], so A is drawn first again.
        /// moveCard is not used, so the dirty flag is set by hand, and the history record carries
        /// no card.
        /// </summary>
        public void moveCardFromTalonToStock()
        {
            m_talon.Reverse();
            List<CardModel> temp = m_stock;
            m_stock = m_talon;
            m_talon = temp;

            for (int i = 0; i < m_stock.Count; ++i)
            {
                CardModel cardModel = m_stock[i];
                cardModel.flipOver();
            }

            notify<EventMoveCardFromTalonToStock>(EventMoveCardFromTalonToStock.acquire());
            addOperation(PositionInfo.Position.thirdTalon, PositionInfo.Position.stock, null, null);
            m_isDirty = true;
        }

        /// <summary>
        /// Moves the talon's last card to the given position and records it with no flip flag.
        /// </summary>
        public void moveThirdTalonCardTo(PositionInfo.Position position)
        {
            CardModel cardModel = moveCard(PositionInfo.Position.thirdTalon, position, null);

            notify<EventMoveThirdTalonCardTo>(EventMoveThirdTalonCardTo.acquire(position));
            addOperation(PositionInfo.Position.thirdTalon, position, cardModel, null);
        }

        /// <summary>
        /// Moves the top card of the given foundation to another position and records it.
        /// </summary>
        public void moveFoundationCardTo(PositionInfo.Position foundation, PositionInfo.Position position)
        {
            CardModel cardModel = moveCard(foundation, position, null);

            notify<EventMoveFoundationCardTo>(EventMoveFoundationCardTo.acquire(foundation, position));
            addOperation(foundation, position, cardModel, null);
        }

        /// <summary>
        /// cardModel may sit in the middle of the pile; it moves together with every card above it.
        /// When the pile's new last card is face down it is turned up. The record stores true or
        /// false so the undo can turn that card back down.
        /// </summary>
        public void moveTableauCardTo(PositionInfo.Position tableau, PositionInfo.Position position, CardModel cardModel)
        {
            moveCard(tableau, position, cardModel);
            CardModel lastCardModel = GameBoardManager.instance.getLastCardModelAt(tableau);
            bool doFlipOver = (lastCardModel != null) && (!lastCardModel.faceUp);
            if (doFlipOver)
            {
                lastCardModel.flipOver();
            }

            notify<EventMoveTableauCardTo>(EventMoveTableauCardTo.acquire(tableau, position, cardModel));
            addOperation(tableau, position, cardModel, doFlipOver);
        }

        /// <summary>
        /// Returns null when the history is empty. Otherwise it removes and returns the latest
        /// record without touching the piles.
        /// </summary>
        public CardOperationModel undo()
        {
            if (m_cardOperations.canPop == false)
                return null;

            return m_cardOperations.pop();
        }

        /// <summary>
        /// from is where the cards are now and to is where they go back. The card revealed at to is
        /// turned back first, while it is still the last card there, before the moved cards cover
        /// it.
        /// </summary>
        public void undoFoundationCardFrom(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            undoFlipOver(to, flipOver);
            moveCard(from, to, cardModel);

            notify<EventUndoFoundationCardFrom>(EventUndoFoundationCardFrom.acquire(from, to, cardModel, flipOver));
        }

        /// <summary>
        /// Also turns the returned card over again, reversing the flip done in
        /// moveCardFromStockToTalon.
        /// </summary>
        public void undoStockCardFrom(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            undoFlipOver(to, flipOver);
            moveCard(from, to, cardModel);
            cardModel.flipOver();

            notify<EventUndoStockCardFrom>(EventUndoStockCardFrom.acquire(from, to, cardModel, flipOver));
        }

        public void undoTableauCardFrom(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            undoFlipOver(to, flipOver);
            moveCard(from, to, cardModel);

            notify<EventUndoTableauCardFrom>(EventUndoTableauCardFrom.acquire(from, to, cardModel, flipOver));
        }

        /// <summary>
        /// Reverses moveCardFromTalonToStock: the stock is reversed and swapped back into the
        /// talon, and each card is turned over again. Example: stock [C,B,A] becomes talon [A,B,C].
        /// The arguments are only passed on in the event.
        /// </summary>
        public void undoTalonCardFromStock(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            m_stock.Reverse();
            List<CardModel> temp = m_talon;
            m_talon = m_stock;
            m_stock = temp;

            for (int i = 0; i < m_talon.Count; ++i)
            {
                CardModel talonCardModel = m_talon[i];
                talonCardModel.flipOver();
            }

            notify<EventUndoTalonCardFromStock>(EventUndoTalonCardFromStock.acquire(from, to, cardModel, flipOver));
            m_isDirty = true;
        }

        /// <summary>
        /// Same steps as the foundation and tableau undos, for a talon card that was played
        /// somewhere other than the stock.
        /// </summary>
        public void undoTalonCardFromNonStock(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            undoFlipOver(to, flipOver);
            moveCard(from, to, cardModel);
            
            notify<EventUndoTalonCardFromNonStock>(EventUndoTalonCardFromNonStock.acquire(from, to, cardModel, flipOver));
        }

        /// <summary>
        /// At most one transition happens per call. Collection needs the playing stage and the end
        /// check needs a collecting stage, and the first call leaves the stage at
        /// showingCardCollectionDialog.
        /// </summary>
        public void nextStageIfPossible()
        {
            collectCardsIfPossible();
            endGameIfPossible();
        }

        /// <summary>
        /// Entered from the card collection dialog; the handler resumes the game timer.
        /// </summary>
        public void collectCardManually()
        {
            setStage(Stage.collectingCardManually, Stage.showingCardCollectionDialog);
        }

        /// <summary>
        /// The handler sends EventCollectCardAutomatically.
        /// </summary>
        public void collectCardAutomatically()
        {
            setStage(Stage.collectingCardAutomatically, Stage.showingCardCollectionDialog);
        }

        /// <summary>
        /// Gives the suit of each foundation. A foundation that has cards reports the type of its
        /// bottom card, and that type is taken out of the remaining pool. Each empty foundation
        /// then gets the next remaining enum value in order. Example: only foundation 2 has cards
        /// and its bottom card has the first enum value; foundations 0, 1 and 3 get the second,
        /// third and fourth values.
        /// </summary>
        public CardType.CardTypeEnum[] getFoundationCardTypes()
        {
            List<CardType.CardTypeEnum> cardTypeEnumList = new List<CardType.CardTypeEnum>();
            
            Array cardTypeEnumArray = Enum.GetValues(typeof(CardType.CardTypeEnum));
            for (int i = 0; i < cardTypeEnumArray.Length; ++i)
            {
                CardType.CardTypeEnum cardTypeEnum = (CardType.CardTypeEnum)cardTypeEnumArray.GetValue(i);
                cardTypeEnumList.Add(cardTypeEnum);
            }

            CardType.CardTypeEnum? [] cardTypeEnums = new CardType.CardTypeEnum?[NUMBER_OF_FOUNDATIONS];
            for (int i = 0; i < NUMBER_OF_FOUNDATIONS; ++i)
            {
                if (m_foundations[i].Count > 0)
                {
                    CardType.CardTypeEnum cardTypeEnum = m_foundations[i][0].type;
                    cardTypeEnums[i] = cardTypeEnum;
                    cardTypeEnumList.Remove(cardTypeEnum);
                }
            }


            int index = 0;
            for (int i = 0; i < NUMBER_OF_FOUNDATIONS; ++i)
            {
                if (cardTypeEnums[i].HasValue == false)
                {
                    // Throws if the enum has fewer values left than there are empty foundations.
                    cardTypeEnums[i] = cardTypeEnumList[index];
                    index++;
                }
            }


            CardType.CardTypeEnum[] result = new CardType.CardTypeEnum[NUMBER_OF_FOUNDATIONS];
            for (int i = 0; i < NUMBER_OF_FOUNDATIONS; ++i)
            {
                result[i] = cardTypeEnums[i].Value;
            }

            return result;
        }

        /// <summary>
        /// True when the foundation at foundationsIndex holds a card at position foundationIndex.
        /// Example: with 3 cards, indices 0 to 2 return true and 3 returns false.
        /// </summary>
        public bool hasFoundationCard(int foundationsIndex, int foundationIndex)
        {
            List<CardModel> cardModelList = m_foundations[foundationsIndex];
            return cardModelList.Count > foundationIndex;
        }

        /// <summary>
        /// Replays one step of card collection through the PositionHandler for the record's source
        /// position. It is not pushed onto the history. The record's score is announced before the
        /// move event.
        /// </summary>
        public void playCollectionOfOneOperation(CardOperationModel cardOperation)
        {
            PositionHandler.get(cardOperation.from).playCollectionOfOneOperation(cardOperation.to, cardOperation.cardModel);
            m_isDirty = true;

            notify<EventAddScore>(EventAddScore.acquire(cardOperation.score));
            notify<EventPlayCollectionOfOneOperation>(EventPlayCollectionOfOneOperation.acquire(cardOperation));
        }

        /// <summary>
        /// Deals a new board. Cards are drawn from a random suit in rising rank order and dropped
        /// into a random slot that still has room. The deal ends with a shuffled stock and tableau
        /// pile i holding i + 1 cards.
        /// </summary>
        public void generateInitialGameBoard()
        {
            reset();


            // Next rank slot to draw per suit. It counts down from numberOfRanks - 1, and -1 means
            // the suit is used up.
            int[] pileRandom = new int [CardModel.numberOfTypes];
            for (int i = 0; i < CardModel.numberOfTypes; ++i)
            {
                pileRandom[i] = CardModel.numberOfRanks - 1;
            }

            int[] tableauRandom = new int[NUMBER_OF_CARD_PILES_IN_TABLEAU];
            for (int i = 0; i < NUMBER_OF_CARD_PILES_IN_TABLEAU; ++i)
            {
                tableauRandom[i] = 0;
            }

            // Assign a max value for each card pile in the tableau.
            int[] tableauRandomMax = new int[NUMBER_OF_CARD_PILES_IN_TABLEAU];
            for (int i = 0; i < NUMBER_OF_CARD_PILES_IN_TABLEAU; ++i)
            {
                // Pile i takes i + 1 cards, 28 in total, which matches the 28 held back from
                // stockCountMax.
                tableauRandomMax[i] = i + 1;
            }


            int stockCount = 0;
            // With a 52-card deck this is 24 cards for the stock.
            int stockCountMax = CardModel.numberOfTypes * CardModel.numberOfRanks - 28;


            // Row s lists suit s with ranks reversed, so counting pileRandom down hands out ranks
            // in rising order.
            CardModel[,] wholePile = generateFourPilesOfCards();

            for (int i = 0; i < CardModel.numberOfTypes * CardModel.numberOfRanks; ++i)
            {
                // Generate a random pile of card.
                int pileIndex = -1;
                // Repeats the draw until it hits a suit with cards left; this ends because i never
                // exceeds the deck size.
                while (pileIndex == -1)
                {
                    pileIndex = Utils.instance.getNextRandom(CardModel.numberOfTypes);

                    if (pileRandom[pileIndex] < 0)
                    {
                        pileIndex = -1;
                    }
                }

                CardModel cardModel = wholePile[pileIndex, pileRandom[pileIndex]];
                pileRandom[pileIndex]--;


                // Generate a random position for the card.
                int tableauIndex = -1;
                while (tableauIndex == -1)
                {
                    // The extra value NUMBER_OF_CARD_PILES_IN_TABLEAU stands for the stock. Full
                    // slots are rejected and drawn again. Free slots always match the remaining
                    // cards, so a free slot always exists.
                    tableauIndex = Utils.instance.getNextRandom(NUMBER_OF_CARD_PILES_IN_TABLEAU + 1);

                    if (tableauIndex == NUMBER_OF_CARD_PILES_IN_TABLEAU)
                    {
                        if (stockCount >= stockCountMax)
                        {
                            tableauIndex = -1;
                        }
                    }
                    else if (tableauRandom[tableauIndex] >= tableauRandomMax[tableauIndex])
                    {
                        tableauIndex = -1;
                    }
                }


                // Add the card to its position.
                if (tableauIndex == NUMBER_OF_CARD_PILES_IN_TABLEAU)
                {
                    m_stock.Add(cardModel);
                    stockCount++;
                }
                else
                {
                    m_tableau[tableauIndex].Add(cardModel);

                    // Update model.
                    tableauRandom[tableauIndex]++;
                    // The card that fills a pile is its last card and is turned face up; other
                    // cards keep their current face state.
                    if (tableauRandom[tableauIndex] >= tableauRandomMax[tableauIndex])
                    {
                        cardModel.setFaceUp(true);
                    }
                }
            }

            // Keeps the stock's order from following the suit-by-suit rising draw order.
            HelperFunctions.shuffle(m_stock);
        }

        /// <summary>
        /// Allowed only while playing, and only when no tableau pile has a face-down bottom card
        /// (index 0). Empty piles pass.
        /// </summary>
        private bool canCollectCards()
        {
            if (m_stage != Stage.playing)
            {
                return false;
            }

            for (int i = 0; i < NUMBER_OF_CARD_PILES_IN_TABLEAU; ++i)
            {
                List<CardModel> cardModelList = m_tableau[i];
                if ((cardModelList.Count > 0) && (!cardModelList[0].faceUp))
                {
                    return false;
                }
            }

            return true;
        }

        private void collectCardsIfPossible()
        {
            if (canCollectCards())
            {
                showingCardCollectionDialog();
            }
        }

        private bool allCardsCollected()
        {
            if ((m_stage != Stage.collectingCardManually)
                && (m_stage != Stage.collectingCardAutomatically))
            {
                return false;
            }

            for (int i = 0; i < NUMBER_OF_FOUNDATIONS; ++i)
            {
                List<CardModel> cardModelList = m_foundations[i];
                // The count check runs first, so the king lookup never reads past the end of a
                // short list.
                if ((cardModelList.Count != CardModel.numberOfRanks) || (cardModelList[CardModel.numberOfRanks - 1].rank != CardRank.CardRankEnum.king))
                {
                    return false;
                }
            }

            return true;
        }

        private void endGameIfPossible()
        {
            if (allCardsCollected())
            {
                showGameEndDialog();
            }
        }

        private void showingCardCollectionDialog()
        {
            setStage(Stage.showingCardCollectionDialog, Stage.playing);
        }

        private void setStage(Stage current, Stage previous)
        {
            setStage(current);
        }

        private void setStage(Stage current, Stage previous1, Stage previous2)
        {
            setStage(current);
        }

        /// <summary>
        /// The new stage's handler runs on every call, even when the stage is unchanged, and the
        /// board is then marked dirty.
        /// </summary>
        private void setStage(Stage stage)
        {
            m_stage = stage;
            handleStage();

            m_isDirty = true;
        }

        /// <summary>
        /// Acts only when flipOver is true; null and false leave the cards as they are. It must run
        /// before cards are moved back onto to.
        /// </summary>
        private void undoFlipOver(PositionInfo.Position to, bool? flipOver)
        {
            if ((flipOver != null) && (flipOver == true))
            {
                CardModel modelCard = GameBoardManager.instance.getLastCardModelAt(to);
                modelCard.flipOver();
            }
        }

        /// <summary>
        /// A null cardModel means the last card at from. The card and every card after it are cut
        /// from the source and appended to the destination in the same order. Example: from
        /// [A,B,C,D] with B gives from [A] and adds B, C, D to to. If the card is not in the source
        /// list, IndexOf returns -1 and GetRange throws.
        /// </summary>
        private CardModel moveCard(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel)
        {
            if (cardModel == null)
                cardModel = GameBoardManager.instance.getLastCardModelAt(from);

            List<CardModel> cardModelList = GameBoardManager.instance.getCardModelListAt(from);
            int index = cardModelList.IndexOf(cardModel);

            List<CardModel> modelList = GameBoardManager.instance.getCardModelListAt(to);
            List<CardModel> range = cardModelList.GetRange(index, cardModelList.Count - index);
            cardModelList.RemoveRange(index, cardModelList.Count - index);
            modelList.AddRange(range);

            m_isDirty = true;
            return cardModel;
        }

        private void addOperation(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel, bool? flipOver)
        {
            m_cardOperations.push(from, to, cardModel, flipOver);
        }

        /// <summary>
        /// Lays out the deck suit by suit: index i * numberOfRanks + j holds type i, rank j.
        /// </summary>
        private CardModel[] generateWholePile()
        {
            CardModel[] wholePile = new CardModel[CardModel.numberOfTypes * CardModel.numberOfRanks];
            for (int i = 0; i < CardModel.numberOfTypes; ++i)
            {
                for (int j = 0; j < CardModel.numberOfRanks; ++j)
                {
                    wholePile[i * CardModel.numberOfRanks + j] = Utils.instance.cardPool.getCardModel(CardModel.getType(i), CardModel.getRank(j));
                }
            }

            return wholePile;
        }

        /// <summary>
        /// Example with 13 ranks: entry [s,12] is wholePile[s * 13], the rank-0 card of suit s.
        /// </summary>
        private CardModel[,] generateFourPilesOfCards()
        {
            CardModel[] wholePile = generateWholePile();
            CardModel[,] twoDimensionalWholePile = new CardModel[CardModel.numberOfTypes, CardModel.numberOfRanks];
            for (int i = 0; i < CardModel.numberOfTypes; ++i)
            {
                for (int j = 0; j < CardModel.numberOfRanks; ++j)
                {
                    twoDimensionalWholePile[i, j] = wholePile[i * CardModel.numberOfRanks + CardModel.numberOfRanks - j - 1];
                }
            }

            return twoDimensionalWholePile;
        }

        private void resetCardModelListsIsDirty(List<CardModel>[] cardModelLists)
        {
            for(int i = 0; i < cardModelLists.Length; ++i)
            {
                resetCardModelListIsDirty(cardModelLists[i]);
            }
        }

        private void resetCardModelListIsDirty(List<CardModel> cardModelList)
        {
            for (int i = 0; i < cardModelList.Count; ++i)
            {
                cardModelList[i].resetIsDirty();
            }
        }

        private void showGameEndDialog()
        {
            setStage(Stage.showingGameEndDialog, Stage.collectingCardManually, Stage.collectingCardAutomatically);
        }

        /// <summary>
        /// Empties the existing lists in place and clears the history. The stage is set to playing
        /// without running its handler or marking the board dirty.
        /// </summary>
        private void reset()
        {
            for (int i = 0; i < NUMBER_OF_FOUNDATIONS; ++i)
            {
                m_foundations[i].Clear();
            }
            m_talon.Clear();
            m_stock.Clear();
            for (int i = 0; i < NUMBER_OF_CARD_PILES_IN_TABLEAU; ++i)
            {
                m_tableau[i].Clear();
            }
            m_cardOperations.reset();
            m_stage = Stage.playing;
        }
        

        /// <summary>
        /// Converter that fromJson uses for every card entry in the pile arrays.
        /// </summary>
        private static Func<JsonData, CardModel> m_toCard = (JsonData cardData) =>
        {
            return CardModel.create(cardData);
        };

        /// <summary>
        /// Entering play resumes the game timer in TopBottomManager.
        /// </summary>
        private class PlayingHandler : StageHandler
        {
            public override void handle()
            {
                TopBottomManager.instance.resumeGameTime();
            }
        }
        
        private class ShowingCardCollectionDialogHandler : StageHandler
        {
            public override void handle()
            {
                notify<EventShowCardCollectionDialog>(EventShowCardCollectionDialog.acquire());
            }
        }

        /// <summary>
        /// Manual collection keeps the game timer running, like normal play.
        /// </summary>
        private class CollectingCardManuallyHandler : StageHandler
        {
            public override void handle()
            {
                TopBottomManager.instance.resumeGameTime();
            }
        }

        private class CollectingCardAutomaticallyHandler : StageHandler
        {
            public override void handle()
            {
                notify<EventCollectCardAutomatically>(EventCollectCardAutomatically.acquire());
            }
        }

        private class ShowingGameEndDialogHandler : StageHandler
        {
            public override void handle()
            {
                notify<EventShowGameEndDialog>(EventShowGameEndDialog.acquire());
            }
        }
    }
}
