/*
 * A foundation helper that uses only its inherited foundation behaviour.
 */
namespace TalsaTo {

  public class FourthFoundationViewHelper : FoundationsViewHelper {
    public FourthFoundationViewHelper(PositionInfo.Position position, GameBoardView gameBoardView) : base(position, gameBoardView) {}
  }

}
