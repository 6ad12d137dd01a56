/*
 * Mutable reference box for a nullable struct, so an event can store an optional value, null
 * included, as an object and refill it.
 */
using System;
using UnityEngine;

namespace TalsaTo {
    public class EventDataNullable<OneNullable> where OneNullable : struct {
        public EventDataNullable() {
        }

        public void setData(System.Nullable<OneNullable> data) {
            m_data = data;
        }

        public System.Nullable<OneNullable> data {
            get {
                return m_data;
            }
        }

        private System.Nullable<OneNullable> m_data;
    }
}
