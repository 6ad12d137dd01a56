/*
 * Carries one reference and one float. The reference is stored directly in slot 0. The float goes
 * into an EventData box in slot 1 that the instance owns and refills on each acquire. Both values
 * are read back through EventTwoObjects' firstObject and secondObject.
 */
using System;
using UnityEngine;

namespace TalsaTo {
    public abstract class EventOneObjectAndOneFloat<DerivedClass, OneObject> : EventTwoObjects<DerivedClass, OneObject, EventData<Single>> where DerivedClass : EventOneObjectAndOneFloat<DerivedClass, OneObject>, new() where OneObject : class {
        protected EventOneObjectAndOneFloat() : base() {
        }

        static public DerivedClass acquire(OneObject oneObject, Single oneFloat)
        {
            DerivedClass eventToReturn = EventBase<DerivedClass>.acquireEvent();
            eventToReturn.initialize(oneObject, oneFloat);
            return eventToReturn;
        }

        private void initialize(OneObject theOneObject, Single theOneFloat)
        {
            // Key 0 is the firstObject slot and key 1 is the secondObject slot, so this order of
            // enum members matters.
            putData(Keys.oneObject, theOneObject);
            m_dataFloat.setData(theOneFloat);
            putData(Keys.oneFloat, m_dataFloat);
        }

        protected OneObject oneObject {
            get {
                return firstObject;
            }
        }

        protected Single oneFloat {
            get {
                // The box is in slot 1 after acquire, so acquire(obj, 2.5f) gives 2.5 here.
                return secondObject.data;
            }
        }

        private enum Keys {
            oneObject,
            oneFloat,
        }

        private EventData<Single> m_dataFloat = new EventData<Single>();
    }
}
