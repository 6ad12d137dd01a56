/*
 * Carries one float in an EventData box that each instance owns, so a reused event refills the box
 * without allocating a new wrapper. The box is stored as EventOneObject's single object.
 */
using System;
using UnityEngine;

namespace TalsaTo {
    public abstract class EventOneFloat<DerivedClass> : EventOneObject<DerivedClass, EventData<Single>> where DerivedClass : EventOneFloat<DerivedClass>, new() {
        protected EventOneFloat() : base() {
        }

        static public DerivedClass acquire(Single oneFloat)
        {
            DerivedClass eventToReturn = EventBase<DerivedClass>.acquireEvent();
            eventToReturn.initialize(oneFloat);
            return eventToReturn;
        }

        private void initialize(Single theOneFloat)
        {
            m_dataFloat.setData(theOneFloat);
            // Keys.oneFloat is 0, which is the slot oneObject reads, so oneFloat returns this
            // value.
            putData(Keys.oneFloat, m_dataFloat);
        }

        protected Single oneFloat {
            get {
                return oneObject.data;
            }
        }

        private enum Keys {
            oneFloat,
        }

        private EventData<Single> m_dataFloat = new EventData<Single>();
    }
}
