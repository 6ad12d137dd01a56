/*
 * Collects hints for a talon card, but only for the card in the third talon slot. It queues the
 * first matched foundation, if there is one, and then passes all matched tableau piles to
 * addOperations.
 */
using UnityEngine;

namespace TalsaTo {
    public class TalonCardHintHandler : HintHandler {
        public TalonCardHintHandler() {
        }

        public override void collectOperations() {
            if (m_cardView.positionInfo.position != PositionInfo.Position.thirdTalon) {
                return;
            }

            CardModel cardModel = m_cardView.model;
            m_matchedFoundations.Clear();
            m_matchedTableau.Clear();

            HelperFunctions.getMatchedPositions(cardModel, m_matchedFoundations, m_matchedTableau);

            if (m_matchedFoundations.Count > 0) {
                SingletonBase<GameBoardManager>.instance.hintHelper.addOperation(m_from, m_matchedFoundations[0], m_cardView.model);
            }

            addOperations(m_matchedTableau);
        }
    }
}
