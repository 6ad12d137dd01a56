/*
 * Collects hints for one face-up tableau card. A matched foundation is suggested only when the
 * card is the top of its pile. Tableau moves are suggested only when they would uncover a
 * face-down card or empty the pile; for a king, they are suggested only when it is not the pile's
 * first card. The card's place in the pile is found by scanning the list held at m_from.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo {
    public class TableauCardHintHandler : HintHandler {
        public TableauCardHintHandler() {
        }

        public override void collectOperations() {
            CardModel cardModel = m_cardView.model;
            m_matchedFoundations.Clear();
            m_matchedTableau.Clear();

            HelperFunctions.getMatchedPositions(cardModel, m_matchedFoundations, m_matchedTableau);

            List<CardModel> modelList = PositionHandler.get(m_from).cardModelList;
            CardModel previousCardModel = null;
            // After the loop, previousCardModel is the card directly beneath this one, or null
            // when this is the pile's first card.
            for (int i = 0; i < modelList.Count; ++i) {
                if (cardModel == modelList[i]) {
                    break;
                }

                previousCardModel = modelList[i];
            }

            if (cardModel == modelList[modelList.Count - 1] && m_matchedFoundations.Count > 0) {
                SingletonBase<GameBoardManager>.instance.hintHelper.addOperation(m_from, m_matchedFoundations[0], m_cardView.model);
            }

            if (CardRank.CardRankEnum.king == cardModel.rank) {
                // cardModel != modelList[0] is important, otherwise King is in theory always able to move
                if (cardModel != modelList[0]) {
                    addOperations(m_matchedTableau);
                }

            } else if (null == previousCardModel || !previousCardModel.faceUp) {
                addOperations(m_matchedTableau);
            }
        }
    }
}
