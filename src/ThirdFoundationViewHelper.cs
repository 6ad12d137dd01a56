/*
 * A foundation helper that uses only its inherited foundation behaviour.
 */
namespace TalsaTo {

  public class ThirdFoundationViewHelper : FoundationsViewHelper {
    public ThirdFoundationViewHelper(PositionInfo.Position position, GameBoardView gameBoardView) : base(position, gameBoardView) {}
  }

}
