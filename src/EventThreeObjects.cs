/*
 * Same pattern as the four-slot event, with three slots. The static acquire takes an instance from
 * EventBase.acquireEvent, and the private initialize stores each argument with putData under a
 * member of the private Keys enum. The protected properties read the slots back with get,
 * defaulting to null. Subclasses such as EventTwoEnumsAndOneObject build on these three properties
 * and wrap non-reference values so they fit the class constraints.
 */
namespace TalsaTo
{
    public abstract class EventThreeObjects<DerivedClass, FirstObject, SecondObject, ThirdObject> : EventBase<DerivedClass>
        where DerivedClass : EventThreeObjects<DerivedClass, FirstObject, SecondObject, ThirdObject>, new()
        where FirstObject : class
        where SecondObject : class
        where ThirdObject : class
    {
        protected EventThreeObjects()
        {
            // For Database Visitor Rule
        }

        /// <summary>
        /// Takes an event from EventBase and fills all three slots before returning it.
        /// </summary>
        public static DerivedClass acquire(FirstObject firstObject, SecondObject secondObject, ThirdObject thirdObject)
        {
            DerivedClass eventThreeObjects = EventBase<DerivedClass>.acquireEvent();
            // Every slot is rewritten here, including slots whose argument is null, so nothing
            // from the instance's earlier contents reaches the caller.
            eventThreeObjects.initialize(firstObject, secondObject, thirdObject);
            return eventThreeObjects;
        }

        private void initialize(FirstObject theFirstObject, SecondObject theSecondObject, ThirdObject theThirdObject)
        {
            putData(Keys.firstObject, theFirstObject);
            putData(Keys.secondObject, theSecondObject);
            putData(Keys.thirdObject, theThirdObject);
        }

        protected FirstObject firstObject
        {
            get
            {
                FirstObject firstObject = null;
                // The bool returned by get is ignored. An empty slot and a stored null both come
                // back as null.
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

        /// <summary>
        /// Three members, one per slot. Being private and nested, this enum type is distinct from
        /// any Keys enum a subclass declares.
        /// </summary>
        private enum Keys
        {
            firstObject,
            secondObject,
            thirdObject
        }
    }
}
