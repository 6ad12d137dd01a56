/*
 * A talon slot helper whose card-back, position-change and halo hooks all do nothing. Its halo is
 * always Rect.zero, an empty rectangle at the origin.
 */
using UnityEngine;

namespace TalsaTo
{
    public class FirstTalonViewHelper : TalonViewHelper
    {
        public FirstTalonViewHelper(PositionInfo.Position position, GameBoardView gameBoardView) : base(position, gameBoardView)
        {
        }

        public override void moveCardBack(CardView cardView)
        {

        }

        public override void cardPositionChanged(CardView cardView)
        {
        }

        public override Rect getHaloRect(CardView cardView)
        {
            return Rect.zero;
        }
    }
}
