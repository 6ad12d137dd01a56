/*
 * Carries two IConvertible struct values, each in its own EventData box that the instance owns and
 * refills on every acquire. The boxes are stored as EventTwoObjects' first and second objects.
 * acquire takes a cleared pooled instance first, so values from the previous use are wiped before
 * the new ones are written.
 */
using System;
using UnityEngine;

namespace TalsaTo {
    public abstract class EventTwoEnums<DerivedClass, FirstEnum, SecondEnum> : EventTwoObjects<DerivedClass, EventData<FirstEnum>, EventData<SecondEnum>> where DerivedClass : EventTwoEnums<DerivedClass, FirstEnum, SecondEnum>, new() where FirstEnum : struct, IConvertible where SecondEnum : struct, IConvertible {
        protected EventTwoEnums() : base() {
        }

        static public DerivedClass acquire(FirstEnum firstEnum, SecondEnum secondEnum)
        {
            DerivedClass eventToReturn = EventBase<DerivedClass>.acquireEvent();
            eventToReturn.initialize(firstEnum, secondEnum);
            return eventToReturn;
        }

        private void initialize(FirstEnum theFirstEnum, SecondEnum theSecondEnum)
        {
            m_firstEnum.setData(theFirstEnum);
            // Keys.firstEnum is 0 and Keys.secondEnum is 1, the same slots the firstObject and
            // secondObject getters read.
            putData(Keys.firstEnum, m_firstEnum);
            m_secondEnum.setData(theSecondEnum);
            putData(Keys.secondEnum, m_secondEnum);
        }

        protected FirstEnum firstEnum {
            get {
                // After acquire(A, B) this returns A and secondEnum returns B.
                return firstObject.data;
            }
        }

        protected SecondEnum secondEnum {
            get {
                return secondObject.data;
            }
        }

        private enum Keys {
            firstEnum,
            secondEnum,
        }

        private EventData<FirstEnum> m_firstEnum = new EventData<FirstEnum>();
        private EventData<SecondEnum> m_secondEnum = new EventData<SecondEnum>();
    }
}
