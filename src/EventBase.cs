/*
 * Pools reusable events per concrete type and stores each event's payload in an int-keyed
 * dictionary. Generic statics are separate for each Derived, so each event type has its own stack
 * and an id taken once from EventIdGenerator. acquireEvent pops or builds an instance and wipes
 * its data, and release pushes it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo {
    public abstract class EventBase<Derived> where Derived : EventBase<Derived>, new() {
        public void release() {
            m_events.Push(this as Derived);
        }

        private void clearData() {
            m_data.Clear();
        }

        protected void putData<E> (E key, System.Object value) where E : struct, IConvertible {
            // Keys are enum values cast to int, so the first members of two different enums share
            // slot 0.
            Int32 keyInt = key.ToInt32(null);
            m_data[keyInt] = value;
        }

        protected Boolean get<T, E> (E eKey, out T value, T defaultValue) where T : class where E : struct, IConvertible {
            Int32 key = eKey.ToInt32(null);
            value = defaultValue;
            if (!m_data.ContainsKey(key)) {
                return false;
            }

            // A stored value of another type yields null, yet the method still returns true.
            value = m_data[key] as T;
            return true;
        }

        // The event id is set to eventId immediatlely after first instantiation.
        static protected UInt64 m_id;

        static protected Stack<Derived> m_events;

        static protected Derived acquireEvent()
        {
            Derived eventToReturn = null;
            if (m_events.Count > 0) {
                eventToReturn = m_events.Pop();
            } else {
                eventToReturn = new Derived();
            }
            eventToReturn.clearData();
            return eventToReturn;
        }

        static EventBase()
        {
            m_events = new Stack<Derived>();
            m_id = EventIdGenerator.generateAnId();
        }

        protected EventBase() : base() {
        }

        private Dictionary<Int32, System.Object> m_data = new Dictionary<int, System.Object>();
    }
}
