/*
 * Carries one int in an EventData box owned by the instance and refilled on each acquire, stored
 * as EventOneObject's single object.
 */
using System;
using UnityEngine;

namespace TalsaTo {
    public abstract class EventOneInt<DerivedClass> : EventOneObject<DerivedClass, EventData<Int32>> where DerivedClass : EventOneInt<DerivedClass>, new() {
        protected EventOneInt() : base() {
        }

        static public DerivedClass acquire(Int32 oneInt)
        {
            DerivedClass eventToReturn = EventBase<DerivedClass>.acquireEvent();
            eventToReturn.initialize(oneInt);
            return eventToReturn;
        }

        private void initialize(Int32 theOneInt)
        {
            m_dataInt.setData(theOneInt);
            // Because the key is 0, as oneObject expects, acquire(5) makes oneInt return 5.
            putData(Keys.oneInt, m_dataInt);
        }

        protected Int32 oneInt {
            get {
                return oneObject.data;
            }
        }

        private enum Keys {
            oneInt,
        }

        private EventData<Int32> m_dataInt = new EventData<Int32>();
    }
}
