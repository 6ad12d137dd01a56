/*
 * Publish/subscribe hub keyed by a 64-bit event id, exposed as a singleton through SingletonBase.
 * Each id maps to listeners grouped by integer priority in a SortedDictionary: notify calls the
 * groups in ascending priority order and, inside a group, in registration order. Every public
 * method locks m_listeners. While a notification runs, adds and removals are queued as Operation
 * records, and the outermost notify replays them in FIFO order once delivery ends. Listeners are
 * delegates compared by equality, and each delegate is stored at most once per event id, whatever
 * its priority.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo {
    public class EventManager : SingletonBase<EventManager> {
        public EventManager() {
        }

        /// <summary>
        /// Lower priority values run first. Registering a delegate that is already present for the
        /// id is ignored under any priority, so it keeps its original priority. An add requested
        /// during a notification is deferred and is not called in that pass.
        /// </summary>
        public void registerListener(UInt64 eventId, Action<object> listener, Int32 priority) {
            // Monitor locks are reentrant, so a listener that calls back in on the same thread
            // during notify gets through here and sees m_isNotifying set. Other threads wait until
            // the whole notification ends.
            lock (m_listeners) {
                // It's not safe to change m_listeners while the notification is in progress.
                if (m_isNotifying) {
                    Operation operation = new Operation(OperationType.AddListener, eventId, priority, listener);
                    m_operations.Enqueue(operation);
                    return;
                }

                addListener(eventId, listener, priority);
            }
        }

        /// <summary>
        /// Removes the delegate from the first priority group that holds it. An unknown id or
        /// delegate does nothing.
        /// </summary>
        public void unregisterListener(UInt64 eventId, Action<object> listener) {
            lock (m_listeners) {
                // It's not safe to change m_listeners while the notification is in progress.
                if (m_isNotifying) {
                    Operation operation = new Operation(OperationType.RemoveListenerBySpecificListener, eventId, 0, listener);
                    m_operations.Enqueue(operation);
                    return;
                }

                removeListener(eventId, listener);
            }
        }

        /// <summary>
        /// Drops every listener of the id at once. An unknown id does nothing, since
        /// Dictionary.Remove just returns false.
        /// </summary>
        public void unregisterListener(UInt64 eventId) {
            lock (m_listeners) {
                // It's not safe to change m_listeners while the notification is in progress.
                if (m_isNotifying) {
                    Operation operation = new Operation(OperationType.RemoveListenerByEventId, eventId, 0, null);
                    m_operations.Enqueue(operation);
                    return;
                }

                m_listeners.Remove(eventId);
            }
        }

        /// <summary>
        /// When deferred, the clear happens after delivery, so every listener of the running pass
        /// is still called.
        /// </summary>
        public void unregisterAllListeners() {
            lock (m_listeners) {
                // It's not safe to change m_listeners while the notification is in progress.
                if (m_isNotifying) {
                    Operation operation = new Operation(OperationType.RemoveListenerAll, 0, 0, null);
                    m_operations.Enqueue(operation);
                    return;
                }

                m_listeners.Clear();
            }
        }

        /// <summary>
        /// For an unknown id nobody is called, but the outermost call still drains any pending
        /// operations. data is handed to each listener unchanged.
        /// </summary>
        public void notify(UInt64 eventId, System.Object data) {
            lock (m_listeners) {
                // A listener may notify in turn: the nested call leaves the flag set and the queue
                // to the outermost call, which drains it once no delivery is running.
                Boolean wasNotifying = m_isNotifying;
                m_isNotifying = true;
                try {
                    if (m_listeners.ContainsKey(eventId)) {
                        // Keys are enumerated in ascending order: priorities registered as 10, -5
                        // and 0 are called as -5, 0, 10.
                        SortedDictionary<Int32, List<Action<object>>> listeners = m_listeners[eventId];

                        // It's not safe to modify a listener (pointer) here, since the notification is in progress.
                        // It's safe to add a listener or remove a listener, which modifies m_listeners instead of a listener (pointer).
                        foreach (List<Action<object>> listenersOfPriority in listeners.Values) {
                            for (Int32 i = 0; i < listenersOfPriority.Count; i++) {
                                Action<object> listener = listenersOfPriority[i];
                                // A listener that throws ends the pass: later listeners for this
                                // event are not called, and the exception leaves notify after the
                                // finally block has run.
                                listener(data);
                            }
                        }
                    }
                } finally {
                    // Restored before draining the queue so that addListener and removeListener run
                    // directly instead of queueing themselves again; also when a listener throws.
                    m_isNotifying = wasNotifying;

                    // After the notification is done, check pending operations for any changes.
                    while (!wasNotifying && m_operations.Count > 0) {
                        // Replays in request order. For example, an add followed by a remove of
                        // the same delegate leaves it removed, while a remove followed by an add
                        // leaves it registered.
                        Operation operation = m_operations.Dequeue();
                        switch (operation.type) {
                            case OperationType.AddListener:
                                addListener(operation.eventId, operation.listener, operation.priority);
                                break;
                            case OperationType.RemoveListenerBySpecificListener:
                                removeListener(operation.eventId, operation.listener);
                                break;
                            case OperationType.RemoveListenerByEventId:
                                m_listeners.Remove(operation.eventId);
                                break;
                            case OperationType.RemoveListenerAll:
                                m_listeners.Clear();
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Kinds of change that can be deferred while delivery is running, one for each public
        /// mutating method.
        /// </summary>
        private enum OperationType {
            AddListener,
            RemoveListenerBySpecificListener,
            RemoveListenerByEventId,
            RemoveListenerAll
        }

        /// <summary>
        /// Immutable record of a deferred call. Fields the operation does not use hold 0 or null;
        /// RemoveListenerAll, for instance, carries event id 0, which the replay ignores.
        /// </summary>
        private class Operation {
            public Operation(OperationType type, UInt64 eventId, Int32 priority, Action<object> listener) {
                m_type = type;
                m_eventId = eventId;
                m_priority = priority;
                m_listener = listener;
            }

            public OperationType type {
                get {
                    return m_type;
                }
            }

            public UInt64 eventId {
                get {
                    return m_eventId;
                }
            }

            public int priority {
                get {
                    return m_priority;
                }
            }

            public Action<object> listener {
                get {
                    return m_listener;
                }
            }

            private OperationType m_type;
            private UInt64 m_eventId;
            private Int32 m_priority;
            private Action<object> m_listener;
        }

        /// <summary>
        /// Called only under the lock and never during delivery. The duplicate check scans every
        /// priority group, so registering A at priority 1 and then at 2 keeps only the priority 1
        /// entry.
        /// </summary>
        private void addListener(UInt64 eventId, Action<object> listener, int priority = 0) {
            if (m_listeners.ContainsKey(eventId)) {
                var listeners = m_listeners[eventId];
                foreach (var p in listeners) {
                    if (p.Value.Contains(listener)) {
                        return;
                    }
                }

                if (listeners.ContainsKey(priority)) {
                    listeners[priority].Add(listener);
                } else {
                    listeners[priority] = new List<Action<object>>();
                    listeners[priority].Add(listener);
                }
            } else {
                m_listeners[eventId] = new SortedDictionary<Int32, List<Action<object>>>();
                m_listeners[eventId][priority] = new List<Action<object>>();
                m_listeners[eventId][priority].Add(listener);
            }
        }

        /// <summary>
        /// Removes empty priority groups and then empty event entries, so m_listeners never holds
        /// empty containers, and ContainsKey in notify stays a true test for any listeners.
        /// </summary>
        private void removeListener(UInt64 eventId, Action<object> listener) {
            if (!m_listeners.ContainsKey(eventId)) {
                return;
            }
        
            var listeners = m_listeners[eventId];
            foreach (var p in listeners) {
                if (p.Value.Contains(listener)) {
                    p.Value.Remove(listener);
                    if (p.Value.Count == 0) {
                        listeners.Remove(p.Key);
                    }

                    if (listeners.Count == 0) {
                        m_listeners.Remove(eventId);
                    }
                    // Stopping right after the edit is required: changing the SortedDictionary
                    // while enumerating it would make the next MoveNext throw
                    // InvalidOperationException.
                    break;
                }
            }
        }

        /// <summary>
        /// True only while a notify is on the stack. A nested notify restores the value it found
        /// instead of clearing it.
        /// </summary>
        private Boolean m_isNotifying = false;
        /// <summary>
        /// Maps event id to priority to an ordered listener list, and is also the object every
        /// method locks on.
        /// </summary>
        private Dictionary<UInt64, SortedDictionary<Int32, List<Action<object>>>> m_listeners = new Dictionary<UInt64, SortedDictionary<int, List<Action<object>>>>();
        /// <summary>
        /// FIFO of changes requested during delivery. Only the outermost notify drains it.
        /// </summary>
        private Queue<Operation> m_operations = new Queue<Operation>();
    }
}
