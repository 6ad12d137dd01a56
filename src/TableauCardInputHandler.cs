/*
 * Handles input on tableau cards. canResolve refuses face-down cards. Both helpers allow a
 * foundation target only when the card is the top of its pile, and otherwise fall back to a
 * matched tableau pile. The helpers keep a reference to this handler so they can read the card
 * view that create set before handle runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo {
    public class TableauCardInputHandler : InputHandler {
        class ClickTableauCardHelper : ClickHelper {
            TableauCardInputHandler m_handler;

            public ClickTableauCardHelper(TableauCardInputHandler handler) : base() {
                m_handler = handler;
            }

            public override PositionInfo.Position? resolveTargetPosition(List<PositionInfo.Position> matchedFoundations, List<PositionInfo.Position> matchedTableau) {
                PositionInfo.Position from = m_handler.cardView.positionInfo.position;
                List<CardModel> cardModelListOfTableau = SingletonBase<GameBoardManager>.instance.getCardModelListAt(from);
                CardView cardView = m_handler.cardView;
                // The card counts as the pile's top when its model is, by reference, the last
                // model in its own pile.
                bool isLastCardOfPile = (cardModelListOfTableau[cardModelListOfTableau.Count - 1] == cardView.model);

                PositionInfo.Position? targetPosition = null;
                // A foundation match on a card that has cards above it is ignored. The click then
                // falls through to the tableau matches and picks one at random, or none if there
                // are no matches.
                if (matchedFoundations.Count > 0 && isLastCardOfPile) {
                    targetPosition = matchedFoundations[0];
                } else if (matchedTableau.Count > 0) {
                    targetPosition = matchedTableau[SingletonBase<Utils>.instance.getNextRandom(matchedTableau.Count)];
                }

                return targetPosition;
            }
        }

        class DragTableauCardHelper : DragHelper {
            TableauCardInputHandler m_handler;

            public DragTableauCardHelper(TableauCardInputHandler handler) : base() {
                m_handler = handler;
            }

            public override PositionInfo.Position? resolveTargetPosition(List<PositionInfo.Position> matchedFoundations, List<PositionInfo.Position> matchedTableau) {
                PositionInfo.Position from = m_handler.cardView.positionInfo.position;
                List<CardModel> cardModelListOfTableau = SingletonBase<GameBoardManager>.instance.getCardModelListAt(from);
                CardView cardView = m_handler.cardView;
                bool isLastCardOfPile = (cardModelListOfTableau[cardModelListOfTableau.Count - 1] == cardView.model);

                List<List<PositionInfo.Position>> positionInfoLists = new List<List<PositionInfo.Position>> { matchedFoundations };
                PositionInfo.Position? maxArePosition;
                // A foundation is passed over, however much it overlaps, when the card is not on
                // top. The drop then goes to the most-overlapped matched pile, or to no target.
                if ((maxArePosition = getPositionHavingMaxOverlappingArea(positionInfoLists)) != null && isLastCardOfPile) {
                    return maxArePosition;
                }

                positionInfoLists = new List<List<PositionInfo.Position>> { matchedTableau };
                return getPositionHavingMaxOverlappingArea(positionInfoLists);
            }
        }

        public TableauCardInputHandler() {
            // The helpers get this instance so they can read cardView at resolve time.
            m_clickHelper = new ClickTableauCardHelper(this);
            m_dragHelper = new DragTableauCardHelper(this);
        }

        /// <summary>
        /// A face-down card ends handling before matching, so neither EventMoveCardBack nor the
        /// no-match event is sent for it.
        /// </summary>
        protected override bool canResolve(PositionInfo.Position position) {
            return m_cardView.model.faceUp;
        }

        protected override void updateData() {
            // tableau -> foundation
            // tableau -> tableau
            PositionInfo.Position from = m_cardView.positionInfo.position;
            // The card's model is passed along with the source pile because a tableau move may
            // start from a card that is not the top.
            SingletonBase<GameBoardManager>.instance.model.moveTableauCardTo(from, m_targetPosition.Value, m_cardView.model);
        }
    }
}
