/*
 * A talon slot helper that disables dragging and pointer handling on any card moved into it. Its
 * halo is always an empty rectangle.
 */
using UnityEngine;

namespace TalsaTo
{
    public class SecondTalonViewHelper : TalonViewHelper
    {
        public SecondTalonViewHelper(PositionInfo.Position position, GameBoardView gameBoardView) : base(position, gameBoardView)
        {
        }

        public override void moveCardBack(CardView cardView)
        {

        }

        public override void cardPositionChanged(CardView cardView)
        {
            cardView.cardDragger.enabled = false;
            cardView.cardPointerDownUp.enabled = false;
        }

        /// <summary>
        /// Sealed, so subclasses cannot replace the empty halo.
        /// </summary>
        public sealed override Rect getHaloRect(CardView cardView)
        {
            return Rect.zero;
        }
    }
}
