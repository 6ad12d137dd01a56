/*
 * Carries an optional struct and a bool in two EventData boxes that each instance owns and
 * refills. The boxes are stored as EventTwoObjects' first and second objects. For example,
 * acquire(null, true) puts a box holding null in slot 0 and a box holding true in slot 1.
 */
using System;
using UnityEngine;

namespace TalsaTo {
    public abstract class EventOneNullableAndOneBool<DerivedClass, OneNullable> : EventTwoObjects<DerivedClass, EventDataNullable<OneNullable>, EventData<Boolean>> where DerivedClass : EventOneNullableAndOneBool<DerivedClass, OneNullable>, new() where OneNullable : struct {
        protected EventOneNullableAndOneBool() : base() {
        }

        static public DerivedClass acquire(System.Nullable<OneNullable> oneNullable, Boolean oneBool)
        {
            DerivedClass eventToReturn = EventBase<DerivedClass>.acquireEvent();
            eventToReturn.initialize(oneNullable, oneBool);
            return eventToReturn;
        }

        private void initialize(System.Nullable<OneNullable> theOneNullable, Boolean oneBool)
        {
            m_dataNullable.setData(theOneNullable);
            // Keys.oneNullable is 0 and Keys.oneBool is 1, matching the firstObject and
            // secondObject slots read by the getters.
            putData(Keys.oneNullable, m_dataNullable);
            m_dataBool.setData(oneBool);
            putData(Keys.oneBool, m_dataBool);
        }

        protected System.Nullable<OneNullable> oneNullable {
            get {
                // The box itself is still present when given null, so this returns null rather
                // than failing.
                return firstObject.data;
            }
        }

        protected Boolean oneBool {
            get {
                return secondObject.data;
            }
        }

        private enum Keys {
            oneNullable,
            oneBool,
        }

        private EventDataNullable<OneNullable> m_dataNullable = new EventDataNullable<OneNullable>();
        private EventData<Boolean> m_dataBool = new EventData<Boolean>();
    }
}
