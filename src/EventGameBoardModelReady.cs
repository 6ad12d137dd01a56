/*
 * Pooled event carrying one GameBoardModel reference, read back through gameBoardModel, or null
 * when absent.
 */
namespace TalsaTo {
    public class EventGameBoardModelReady : EventOneObject<EventGameBoardModelReady, GameBoardModel> {
        public EventGameBoardModelReady() : base() {
        }

        public GameBoardModel gameBoardModel {
            get {
                return oneObject;
            }
        }
    }
}
