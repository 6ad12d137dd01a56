/*
 * Defines the shared payload of the undo events: a from position, a to position, a card, and an
 * optional flipOver flag. All are stored through EventTwoEnumsAndOneObjectAndOneNullable and
 * exposed as public read-only properties. The five concrete classes add no members. Each is a
 * separate DerivedClass, so each is acquired and handled as its own event type. A caller builds
 * one with acquire(from, to, cardModel, flipOver).
 */
using System.Linq;

namespace TalsaTo
{
    public abstract class EventUndo<DerivedClass> : EventTwoEnumsAndOneObjectAndOneNullable<DerivedClass, PositionInfo.Position, PositionInfo.Position, CardModel, bool>
        where DerivedClass : EventUndo<DerivedClass>, new()
    {
        protected EventUndo()
        {
            // For Database Visitor Rule
        }

        public PositionInfo.Position from { get { return firstEnum; } }
        public PositionInfo.Position to { get { return secondEnum; } }
        public CardModel cardModel { get { return oneObject; } }
        /// <summary>
        /// Nullable, so the value can be true, false or absent. It returns whatever bool? was
        /// passed to acquire.
        /// </summary>
        public bool? flipOver { get { return oneNullable; } }
    }

    public class EventUndoFoundationCardFrom : EventUndo<EventUndoFoundationCardFrom>
    {
        public EventUndoFoundationCardFrom() { /* Database Visitor Rule */ }
    }

    public class EventUndoStockCardFrom : EventUndo<EventUndoStockCardFrom>
    {
        public EventUndoStockCardFrom() { /* Database Visitor Rule */ }
    }

    public class EventUndoTableauCardFrom : EventUndo<EventUndoTableauCardFrom>
    {
        public EventUndoTableauCardFrom() { /* Database Visitor Rule */ }
    }

    public class EventUndoTalonCardFromStock : EventUndo<EventUndoTalonCardFromStock>
    {
        public EventUndoTalonCardFromStock() { /* Database Visitor Rule */ }
    }

    public class EventUndoTalonCardFromNonStock : EventUndo<EventUndoTalonCardFromNonStock>
    {
        public EventUndoTalonCardFromNonStock() { /* Database Visitor Rule */ }
    }
}
