/*
 * Returns a counter starting at 0 and then increments it, doing both inside a lock.
 */
using System;

namespace TalsaTo {
    public class EventIdGenerator {
        public EventIdGenerator() {
        }

        static public UInt64 generateAnId() {
            lock(typeof(EventIdGenerator)) {
                return m_id++;
            }
        }

        static private UInt64 m_id = 0;
    }
}
