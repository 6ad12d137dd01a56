/*
 * Carries one enum or other IConvertible struct value by boxing it in an EventData that each
 * instance owns and refills. That box is stored as the single object of EventOneObject. acquire
 * pulls a cleared pooled instance before initialize writes the value.
 */
using System;
using UnityEngine;

namespace TalsaTo {
    public abstract class EventOneEnum<DerivedClass, OneEnum> : EventOneObject<DerivedClass, EventData<OneEnum>> where DerivedClass : EventOneEnum<DerivedClass, OneEnum>, new() where OneEnum : struct, IConvertible {
        protected EventOneEnum() : base() {
        }

        static public DerivedClass acquire(OneEnum oneEnum)
        {
            DerivedClass eventToReturn = EventBase<DerivedClass>.acquireEvent();
            eventToReturn.initialize(oneEnum);
            return eventToReturn;
        }

        private void initialize(OneEnum theOneEnum)
        {
            m_dataEnum.setData(theOneEnum);
            // Key 0 matches the slot the oneObject getter reads.
            putData(Keys.oneEnum, m_dataEnum);
        }

        protected OneEnum oneEnum {
            get {
                return oneObject.data;
            }
        }

        private enum Keys {
            oneEnum,
        }

        private EventData<OneEnum> m_dataEnum = new EventData<OneEnum>();
    }
}
