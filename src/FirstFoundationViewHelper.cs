/*
 * A foundation helper that uses only its inherited foundation behaviour.
 */
namespace TalsaTo {

  public class FirstFoundationViewHelper : FoundationsViewHelper {
    public FirstFoundationViewHelper(PositionInfo.Position position, GameBoardView gameBoardView) : base(position, gameBoardView) {}
  }

}
