/*
 * Base for events with two reference payloads, stored under keys 0 and 1 of the base dictionary.
 * Subclasses that box values rely on these slot numbers. acquire hands out a pooled instance whose
 * data was cleared before initialize stores both arguments.
 */
using UnityEngine;

namespace TalsaTo {
    public abstract class EventTwoObjects<DerivedClass, FirstObject, SecondObject> : EventBase<DerivedClass> where DerivedClass : EventTwoObjects<DerivedClass, FirstObject, SecondObject>, new() where FirstObject : class where SecondObject : class {
        protected EventTwoObjects() : base() {
        }

        static public DerivedClass acquire(FirstObject firstObject, SecondObject secondObject)
        {
            DerivedClass eventToReturn = EventBase<DerivedClass>.acquireEvent();
            eventToReturn.initialize(firstObject, secondObject);
            return eventToReturn;
        }

        private void initialize(FirstObject theFirstObject, SecondObject theSecondObject)
        {
            // Null arguments are stored as null entries; the getters then return null.
            putData(Keys.firstObject, theFirstObject);
            putData(Keys.secondObject, theSecondObject);
        }

        protected FirstObject firstObject {
            get {
                FirstObject one;
                // The null default means a missing or differently typed value returns null.
                this.get(Keys.firstObject, out one, null);
                return one;
            }
        }

        protected SecondObject secondObject {
            get {
                SecondObject one;
                this.get(Keys.secondObject, out one, null);
                return one;
            }
        }

        private enum Keys {
            firstObject,
            secondObject,
        }
    }
}
