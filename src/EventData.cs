/*
 * Mutable reference box for one struct value, so events can keep numbers and enums in their object
 * dictionary.
 */
using System;
using UnityEngine;

namespace TalsaTo {
    public class EventData<DataType> where DataType : struct, IConvertible {
        public EventData() {
        }

        public void setData(DataType data) {
            m_data = data;
        }

        public DataType data {
            get {
                return m_data;
            }
        }

        private DataType m_data;
    }
}
