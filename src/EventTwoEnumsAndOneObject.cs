/*
 * Lets two enum values and one object ride on the three-slot event. Enums are structs and cannot
 * satisfy EventThreeObjects' class constraint, so each is kept in an EventData wrapper that is a
 * field of this instance. acquire is an overload that takes plain enum values. initialize sets
 * each wrapper's data and stores the wrapper with putData. The firstEnum and secondEnum properties
 * unwrap through the base class's firstObject and secondObject.
 */
using System;

namespace TalsaTo
{
    public abstract class EventTwoEnumsAndOneObject<DerivedClass, FirstEnum, SecondEnum, OneObject> : EventThreeObjects<DerivedClass, EventData<FirstEnum>, EventData<SecondEnum>, OneObject>
        where DerivedClass : EventTwoEnumsAndOneObject<DerivedClass, FirstEnum, SecondEnum, OneObject>, new()
        where FirstEnum : struct, IConvertible
        where SecondEnum : struct, IConvertible
        where OneObject : class
    {
        protected EventTwoEnumsAndOneObject()
        {
            // For Database Visitor Rule
        }

        /// <summary>
        /// Overloads EventThreeObjects.acquire so that callers pass plain enum values, not EventData
        /// wrappers.
        /// </summary>
        public static DerivedClass acquire(FirstEnum firstEnum, SecondEnum secondEnum, OneObject oneObject)
        {
            DerivedClass eventTwoEnumsAndOneObject = EventBase<DerivedClass>.acquireEvent();
            // This initialize is the private one declared below, not the base class's
            // three-wrapper version, which this class cannot reach.
            eventTwoEnumsAndOneObject.initialize(firstEnum, secondEnum, oneObject);
            return eventTwoEnumsAndOneObject;
        }

        private void initialize(FirstEnum theFirstEnum, SecondEnum theSecondEnum, OneObject theOneObject)
        {
            // The wrapper is created once per instance by the field initializer. Each acquire only
            // overwrites its data and stores the same wrapper again, so no wrapper is allocated
            // per event.
            m_firstEnum.setData(theFirstEnum);
            putData(Keys.firstEnum, m_firstEnum);
            m_secondEnum.setData(theSecondEnum);
            putData(Keys.secondEnum, m_secondEnum);
            putData(Keys.oneObject, theOneObject);
        }

        /// <summary>
        /// Reads the base firstObject slot and unwraps it. If that slot came back null, reading
        /// .data throws a NullReferenceException.
        /// </summary>
        protected FirstEnum firstEnum { get { return firstObject.data; } }
        protected SecondEnum secondEnum { get { return secondObject.data; } }
        protected OneObject oneObject { get { return thirdObject; } }

        /// <summary>
        /// Owned by this instance and reused across acquires, so a stored wrapper reflects whatever
        /// setData wrote last.
        /// </summary>
        private EventData<FirstEnum> m_firstEnum = new EventData<FirstEnum>();
        private EventData<SecondEnum> m_secondEnum = new EventData<SecondEnum>();

        private enum Keys
        {
            firstEnum,
            secondEnum,
            oneObject
        }
    }
}
