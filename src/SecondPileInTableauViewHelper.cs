namespace TalsaTo
{
    /// <summary>
    /// Second tableau pile. All behavior comes from TableauViewHelper.
    /// </summary>
    public class SecondPileInTableauViewHelper : TableauViewHelper
    {
        public SecondPileInTableauViewHelper(PositionInfo.Position position, GameBoardView gameBoardView)
            : base(position, gameBoardView)
        {
        }
    }
}
