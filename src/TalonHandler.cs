/*
 * All three talon positions share the model's single talon list, and each position shows one card
 * counted back from the end; m_index is the enum value minus 4.
 */
using System.Collections.Generic;

namespace TalsaTo {
    public abstract class TalonHandler : PositionHandler {
        int m_index;

        public TalonHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
            const int talonStartIndex = 4;
            m_index = (int)position - talonStartIndex;
        }

        public sealed override List<CardModel> cardModelList {
            get {
                return m_gameBoardModel.talon;
            }
        }

        public sealed override CardModel lastCardModel {
            get {
                int maxCardsInOneTalon = GameBoardModel.NUMBER_OF_CARDS_IN_TALON;
                // The slot reads the card at Count minus (NUMBER_OF_CARDS_IN_TALON minus m_index).
                // For example, with the constant at 3 and 5 cards, index 0 gets talon[2] and index
                // 2 gets talon[4]; with only 2 cards, index 0 gets null.
                return cardModelList.Count >= maxCardsInOneTalon - m_index ? cardModelList[cardModelList.Count - (maxCardsInOneTalon - m_index)] : null;
            }
        }
    }
}
