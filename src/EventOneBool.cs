/*
 * Carries a single bool by wrapping it in an EventData box that each instance owns and refills on
 * every acquire. The box is then stored as the one object of EventOneObject, and oneBool reads it
 * back through oneObject.
 */
using System;
using UnityEngine;

namespace TalsaTo {
    public abstract class EventOneBool<DerivedClass> : EventOneObject<DerivedClass, EventData<Boolean>> where DerivedClass : EventOneBool<DerivedClass>, new() {
        protected EventOneBool() : base() {
        }

        static public DerivedClass acquire(Boolean oneBool)
        {
            DerivedClass eventToReturn = EventBase<DerivedClass>.acquireEvent();
            eventToReturn.initialize(oneBool);
            return eventToReturn;
        }

        private void initialize(Boolean theOneBool)
        {
            m_dataBool.setData(theOneBool);
            // Keys.oneBool is 0, the same slot the oneObject getter reads, so the box is found
            // there.
            putData(Keys.oneBool, m_dataBool);
        }

        protected Boolean oneBool {
            get {
                return oneObject.data;
            }
        }

        private enum Keys {
            oneBool,
        }

        private EventData<Boolean> m_dataBool = new EventData<Boolean>();
    }
}
