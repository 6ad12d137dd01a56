/*
 * Extends the four-slot event so that it carries two enums, one object and one nullable struct.
 * The enums sit in EventData wrappers and the nullable sits in an EventDataNullable wrapper. All
 * wrappers are fields of the instance, are refilled on each acquire and are stored with putData.
 * The object is stored directly. The protected properties unwrap through EventFourObjects'
 * firstObject to fourthObject. oneNullable hands the stored nullable back, including a null that
 * was passed in.
 */
using System;

namespace TalsaTo
{
    public abstract class EventTwoEnumsAndOneObjectAndOneNullable<DerivedClass, FirstEnum, SecondEnum, OneObject, OneNullable> : EventFourObjects<DerivedClass, EventData<FirstEnum>, EventData<SecondEnum>, OneObject, EventDataNullable<OneNullable>>
        where DerivedClass : EventTwoEnumsAndOneObjectAndOneNullable<DerivedClass, FirstEnum, SecondEnum, OneObject, OneNullable>, new()
        where FirstEnum : struct, IConvertible
        where SecondEnum : struct, IConvertible
        where OneObject : class
        where OneNullable : struct
    {
        protected EventTwoEnumsAndOneObjectAndOneNullable()
        {
            // For Database Visitor Rule
        }

        /// <summary>
        /// Overloads EventFourObjects.acquire. A null oneNullable is stored as is, which lets "not
        /// given" differ from false.
        /// </summary>
        public static DerivedClass acquire(FirstEnum firstEnum, SecondEnum secondEnum, OneObject oneObject, OneNullable? oneNullable)
        {
            DerivedClass eventTwoEnumsAndOneObjectAndOneNullable = EventBase<DerivedClass>.acquireEvent();
            // Calls this class's private initialize, which takes four plain values; the base
            // class's initialize takes wrappers and is private to that class.
            eventTwoEnumsAndOneObjectAndOneNullable.initialize(firstEnum, secondEnum, oneObject, oneNullable);
            return eventTwoEnumsAndOneObjectAndOneNullable;
        }

        private void initialize(FirstEnum theFirstEnum, SecondEnum theSecondEnum, OneObject theOneObject, OneNullable? theOneNullable)
        {
            // Each wrapper's data is set before the wrapper is stored, so the slot holds the
            // current value when putData runs.
            m_firstEnum.setData(theFirstEnum);
            putData(Keys.firstEnum, m_firstEnum);
            m_secondEnum.setData(theSecondEnum);
            putData(Keys.secondEnum, m_secondEnum);
            putData(Keys.oneObject, theOneObject);
            // The nullable is passed to setData as it is, and it becomes the value that
            // oneNullable later returns.
            m_nullable.setData(theOneNullable);
            putData(Keys.oneNullable, m_nullable);
        }

        protected FirstEnum firstEnum { get { return firstObject.data; } }
        protected SecondEnum secondEnum { get { return secondObject.data; } }
        protected OneObject oneObject { get { return thirdObject; } }
        /// <summary>
        /// Unwraps the fourth slot. A null here means acquire was given null, not that the slot is
        /// missing; a missing slot would make .data throw instead.
        /// </summary>
        protected OneNullable? oneNullable { get { return fourthObject.data; } }

        private EventData<FirstEnum> m_firstEnum = new EventData<FirstEnum>();
        private EventData<SecondEnum> m_secondEnum = new EventData<SecondEnum>();
        /// <summary>
        /// Created once by the field initializer and reused across acquires, like the two enum
        /// wrappers above.
        /// </summary>
        private EventDataNullable<OneNullable> m_nullable = new EventDataNullable<OneNullable>();

        private enum Keys
        {
            firstEnum,
            secondEnum,
            oneObject,
            oneNullable
        }
    }
}
