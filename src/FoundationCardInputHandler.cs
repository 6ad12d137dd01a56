/*
 * Handles a click or a drag on a card that lies in a foundation, choosing where it goes and then
 * moving it in the board model. InputHandler.create hands out this one shared instance for all
 * four foundation positions, and the two nested helpers decide the target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo {
    public class FoundationCardInputHandler : InputHandler {
        class ClickFoundationCardHelper : ClickHelper {
            public ClickFoundationCardHelper() : base() {
            }

            /// <summary>
            /// A click never sends a foundation card to another foundation. Only tableau matches
            /// count, and one is picked at random; null means the card does not move.
            /// </summary>
            public override PositionInfo.Position? resolveTargetPosition(List<PositionInfo.Position> matchedFoundations, List<PositionInfo.Position> matchedTableau) {
                PositionInfo.Position? targetPosition = null;

                if (matchedTableau.Count > 0) {
                    targetPosition = matchedTableau[SingletonBase<Utils>.instance.getNextRandom(matchedTableau.Count)];
                }

                return targetPosition;
            }
        }

        class DragFoundationCardHelper : DragHelper {
            public DragFoundationCardHelper() : base() {
            }

            public override PositionInfo.Position? resolveTargetPosition(List<PositionInfo.Position> matchedFoundations, List<PositionInfo.Position> matchedTableau) {
                // Foundation and tableau matches compete in one pass, so the position with the
                // largest overlap wins, whichever kind it is.
                List<List<PositionInfo.Position>> positionsList = new List<List<PositionInfo.Position>> { matchedFoundations, matchedTableau };
                return getPositionHavingMaxOverlappingArea(positionsList);
            }
        }
        
        public FoundationCardInputHandler() {
            m_clickHelper = new ClickFoundationCardHelper();
            m_dragHelper = new DragFoundationCardHelper();
        }

        protected override void updateData() {
            PositionInfo.Position from = m_cardView.positionInfo.position;
            // handle calls updateData only when m_targetPosition has a value, so reading Value
            // here does not throw.
            SingletonBase<GameBoardManager>.instance.model.moveFoundationCardTo(from, m_targetPosition.Value);
        }
    }
}
