/*
 * A foundation helper that uses only its inherited foundation behaviour.
 */
namespace TalsaTo {

  public class SecondFoundationViewHelper : FoundationsViewHelper {
    public SecondFoundationViewHelper(PositionInfo.Position position, GameBoardView gameBoardView) : base(position, gameBoardView) {}
  }

}
