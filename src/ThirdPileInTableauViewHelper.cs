/*
 * A tableau pile helper that adds nothing to the shared tableau behaviour.
 */
using UnityEngine;

namespace TalsaTo
{
    public class ThirdPileInTableauViewHelper : TableauViewHelper
    {
        public ThirdPileInTableauViewHelper(PositionInfo.Position position, GameBoardView gameBoardView) : base(position, gameBoardView)
        {
        }
    }
}
