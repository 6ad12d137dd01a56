namespace TalsaTo
{
    /// <summary>
    /// Seventh tableau pile. All behavior comes from TableauViewHelper.
    /// </summary>
    public class SeventhPileInTableauViewHelper : TableauViewHelper
    {
        public SeventhPileInTableauViewHelper(PositionInfo.Position position, GameBoardView gameBoardView)
            : base(position, gameBoardView)
        {
        }
    }
}
