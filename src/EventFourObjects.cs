/*
 * Gives an event class four reference-typed payload slots, with the concrete event passed in as
 * DerivedClass so that acquire returns that type. acquire gets an instance from
 * EventBase.acquireEvent and then calls initialize. initialize writes each argument under its own
 * Keys member through putData. The protected properties read the slots back through get. Each
 * acquire writes all four slots, so no value from the instance's previous contents survives.
 */
namespace TalsaTo
{
    public abstract class EventFourObjects<DerivedClass, FirstObject, SecondObject, ThirdObject, FourthObject> : EventBase<DerivedClass>
        where DerivedClass : EventFourObjects<DerivedClass, FirstObject, SecondObject, ThirdObject, FourthObject>, new()
        where FirstObject : class
        where SecondObject : class
        where ThirdObject : class
        where FourthObject : class
    {
        /// <summary>
        /// The new() constraint on DerivedClass means every concrete subclass must keep a public
        /// parameterless constructor; this one is protected so only subclasses can call it.
        /// </summary>
        protected EventFourObjects()
        {
            // For Database Visitor Rule
        }

        /// <summary>
        /// Fills all four slots so that a pooled instance carries only the new values.
        /// </summary>
        public static DerivedClass acquire(FirstObject firstObject, SecondObject secondObject, ThirdObject thirdObject, FourthObject fourthObject)
        {
            DerivedClass eventFourObjects = EventBase<DerivedClass>.acquireEvent();
            // initialize runs after acquireEvent and before the return, so the caller only ever
            // receives an instance whose slots hold these four arguments.
            eventFourObjects.initialize(firstObject, secondObject, thirdObject, fourthObject);
            return eventFourObjects;
        }

        /// <summary>
        /// Each argument goes under its own Keys member, in slot order. A null argument is passed
        /// to putData as it is.
        /// </summary>
        private void initialize(FirstObject theFirstObject, SecondObject theSecondObject, ThirdObject theThirdObject, FourthObject theFourthObject)
        {
            putData(Keys.firstObject, theFirstObject);
            putData(Keys.secondObject, theSecondObject);
            putData(Keys.thirdObject, theThirdObject);
            putData(Keys.fourthObject, theFourthObject);
        }

        protected FirstObject firstObject 
        { 
            get 
            {
                FirstObject firstObject = null;
                // The bool result of get is dropped, and the local starts as null with null also
                // passed as the default. The caller therefore cannot tell an empty slot from one
                // that holds null.
                get<FirstObject, Keys>(Keys.firstObject, out firstObject, null);
                return firstObject;
            } 
        }
        protected SecondObject secondObject
        {
            get
            {
                SecondObject secondObject = null;
                get<SecondObject, Keys>(Keys.secondObject, out secondObject, null);
                return secondObject;
            } 
        }
        protected ThirdObject thirdObject 
        {
            get
            {
                ThirdObject thirdObject = null;
                get<ThirdObject, Keys>(Keys.thirdObject, out thirdObject, null);
                return thirdObject;
            } 
        }
        protected FourthObject fourthObject 
        {
            get
            {
                FourthObject fourthObject = null;
                get<FourthObject, Keys>(Keys.fourthObject, out fourthObject, null);
                return fourthObject;
            } 
        }

        /// <summary>
        /// This enum is private and nested, so a subclass that declares its own Keys gets a
        /// different enum type, even if the member names match.
        /// </summary>
        private enum Keys
        {
            firstObject,
            secondObject,
            thirdObject,
            fourthObject
        }
    }
}
