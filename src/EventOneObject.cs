/*
 * Base for events with one reference payload. acquire takes a pooled, cleared instance and stores
 * the argument under key 0 of the base dictionary.
 */
using UnityEngine;

namespace TalsaTo {
    public abstract class EventOneObject<DerivedClass, OneObject> : EventBase<DerivedClass> where DerivedClass : EventOneObject<DerivedClass, OneObject>, new() where OneObject : class {
        protected EventOneObject() : base() {
        }

        static public DerivedClass acquire(OneObject oneObject)
        {
            DerivedClass eventToReturn = EventBase<DerivedClass>.acquireEvent();
            eventToReturn.initialize(oneObject);
            return eventToReturn;
        }

        private void initialize(OneObject theOneObject)
        {
            putData(Keys.oneObject, theOneObject);
        }

        protected OneObject oneObject {
            get {
                OneObject one;
                // With a null default, a missing or differently typed value yields null.
                this.get(Keys.oneObject, out one, null);
                return one;
            }
        }

        private enum Keys {
            oneObject,
        }
    }
}
