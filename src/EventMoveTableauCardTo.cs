/*
 * Carries a tableau position, a second position and a card, acquired through
 * EventTwoEnumsAndOneObject.acquire in the order tableau, position, cardModel.
 */
namespace TalsaTo
{
    public class EventMoveTableauCardTo : EventTwoEnumsAndOneObject<EventMoveTableauCardTo, PositionInfo.Position, PositionInfo.Position, CardModel>
    {
        public EventMoveTableauCardTo() { /* Database Visitor Rule */ }

        public PositionInfo.Position tableau { get { return firstEnum; } }
        public CardModel cardModel { get { return oneObject; } }
        public PositionInfo.Position position { get { return secondEnum; } }
    }
}
