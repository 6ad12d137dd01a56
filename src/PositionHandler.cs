/*
 * Maps each board position to a handler that exposes that position's card list in the shared
 * GameBoardModel and applies the placement rules. create(gameBoardModel) must run before get: it
 * fills a static dictionary with one handler per value of PositionInfo.Position, replacing any
 * earlier entries. Subclasses supply cardModelList, and talon handlers also supply lastCardModel.
 * canCardFollow and playCollectionOfOneOperation work on whatever list cardModelList returns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo {
    public abstract class PositionHandler : PositionHelperBase {
        /// <summary>
        /// Filled by create; before create has run, the indexer in get throws KeyNotFoundException.
        /// </summary>
        static Dictionary<PositionInfo.Position, PositionHandler> m_fromPositionToHandler = new Dictionary<PositionInfo.Position, PositionHandler>();

        protected GameBoardModel m_gameBoardModel;

        protected PositionHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position) {
            m_gameBoardModel = gameBoardModel;
        }

        /// <summary>
        /// Returns the top card of the list, or null when the list is empty; talon handlers
        /// override this.
        /// </summary>
        public virtual CardModel lastCardModel {
            get {
                return cardModelList.Count == 0 ? null : cardModelList[cardModelList.Count - 1];
            }
        }

        public abstract List<CardModel> cardModelList {get;}

        public bool canCardFollow(CardModel secondCardModel) {
            // Stock and talon positions never accept a card, whatever its rank.
            if (isPositionInStock || isPositionInTalon) {
                return false;
            }

            CardModel firstCardModel = cardModelList.Count == 0 ? null : cardModelList[cardModelList.Count - 1];

            if (null == firstCardModel) {
                // On an empty pile, a foundation takes only an ace and a tableau pile only a king;
                // && binds tighter than ||.
                return isPositionInFoundations && CardRank.CardRankEnum.ace == secondCardModel.rank || isPositionInTableau && CardRank.CardRankEnum.king == secondCardModel.rank;
            } else {
                // Otherwise a foundation needs the same type and a rank one higher, such as 5 on
                // 4. A tableau pile needs the opposite colour and a rank one lower, such as a red
                // 9 on a black 10. Both tests rely on consecutive rank enum values.
                return isPositionInFoundations && firstCardModel.type == secondCardModel.type && (int)firstCardModel.rank + 1 == (int)secondCardModel.rank || isPositionInTableau &&
                    firstCardModel.isRed != secondCardModel.isRed && (int)firstCardModel.rank - 1 == (int)secondCardModel.rank;
            }
        }

        /// <summary>
        /// Moves one card between two model lists directly, without raising events.
        /// </summary>
        public void playCollectionOfOneOperation(PositionInfo.Position to, CardModel cardModel) {
            if (m_position == PositionInfo.Position.stock) {
                // always flip over when card in stock is played
                cardModel.flipOver();
            }

            // Remove runs before Add so the card ends up in only the target list. If the card is
            // absent, Remove returns false, but the card is still added to the target.
            cardModelList.Remove(cardModel);
            PositionHandler.get(to).cardModelList.Add(cardModel);
        }

        /// <summary>
        /// Builds one handler per enum value and overwrites any previous entries, so calling it
        /// again with a new model rebinds every position.
        /// </summary>
        public static void create(GameBoardModel gameBoardModel) {
            System.Array array = System.Enum.GetValues(typeof(PositionInfo.Position));
            for (int i = 0; i < array.Length; ++i) {
                PositionInfo.Position position = HelperFunctions.toEnum<PositionInfo.Position>(array.GetValue(i));
                m_fromPositionToHandler[position] = create(position, gameBoardModel);
            }
        }

        public static PositionHandler get(PositionInfo.Position position) {
            return m_fromPositionToHandler[position];
        }

        /// <summary>
        /// Each listed position gets its own concrete class; any other enum value maps to null.
        /// </summary>
        static PositionHandler create(PositionInfo.Position position, GameBoardModel gameBoardModel) {
            PositionHandler positionHandler = null;

            switch (position) {
            case PositionInfo.Position.firstFoundation:
                positionHandler = new FirstFoundationHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.secondFoundation:
                positionHandler = new SecondFoundationHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.thirdFoundation:
                positionHandler = new ThirdFoundationHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.fourthFoundation:
                positionHandler = new FourthFoundationHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.firstTalon:
                positionHandler = new FirstTalonHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.secondTalon:
                positionHandler = new SecondTalonHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.thirdTalon:
                positionHandler = new ThirdTalonHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.stock:
                positionHandler = new StockHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.firstPileInTableau:
                positionHandler = new FirstPileInTableauHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.secondPileInTableau:
                positionHandler = new SecondPileInTableauHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.thirdPileInTableau:
                positionHandler = new ThirdPileInTableauHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.fourthPileInTableau:
                positionHandler = new FourthPileInTableauHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.fifthPileInTableau:
                positionHandler = new FifthPileInTableauHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.sixthPileInTableau:
                positionHandler = new SixthPileInTableauHandler(position, gameBoardModel);
                break;
            case PositionInfo.Position.seventhPileInTableau:
                positionHandler = new SeventhPileInTableauHandler(position, gameBoardModel);
                break;
            default:
                break;
            }

            return positionHandler;
        }
    }
}
