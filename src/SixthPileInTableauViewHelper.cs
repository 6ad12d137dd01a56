namespace TalsaTo
{
    /// <summary>
    /// Sixth tableau pile. All behavior comes from TableauViewHelper.
    /// </summary>
    public class SixthPileInTableauViewHelper : TableauViewHelper
    {
        public SixthPileInTableauViewHelper(PositionInfo.Position position, GameBoardView gameBoardView)
            : base(position, gameBoardView)
        {
        }
    }
}
