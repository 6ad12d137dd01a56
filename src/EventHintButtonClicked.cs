/*
 * Parameterless pooled event raised for a click on the hint button.
 */
namespace TalsaTo {
    public class EventHintButtonClicked : EventWithouParameters<EventHintButtonClicked> {
        public EventHintButtonClicked() : base() {
        }
    }
}
