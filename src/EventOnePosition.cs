/*
 * Fixes the one-enum event's type to PositionInfo.Position and exposes the value publicly as
 * position.
 */
namespace TalsaTo {
    public abstract class EventOnePosition<DerivedClass> : EventOneEnum<DerivedClass, PositionInfo.Position> where DerivedClass : EventOnePosition<DerivedClass>, new() {
        protected EventOnePosition() {
        }

        public PositionInfo.Position position {
            get {
                return oneEnum;
            }
        }
    }
}
