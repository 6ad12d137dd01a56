/*
 * Converts game models to and from LitJson trees and JSON text. Each subclass supplies toJson and
 * fromJson, and the string methods and ToString are built on those two. The protected helpers turn
 * lists, arrays and arrays of lists of models into JSON arrays, and turn them back using a factory
 * delegate that the caller passes in. A dirty flag lets subclasses record unsaved changes until
 * resetIsDirty clears it.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
    public abstract class BaseModel
    {
        /// <summary>
        /// Subclasses set this when their state changes, and resetIsDirty clears it; the base class
        /// itself never sets it.
        /// </summary>
        protected bool m_isDirty;

        protected BaseModel()
        {
        }

        public abstract JsonData toJson();
        public abstract void fromJson(JsonData jsonData);

        /// <summary>
        /// Serializes whatever tree the subclass's toJson builds; ToString also routes here, so
        /// printing a model shows its JSON.
        /// </summary>
        public string toJsonString()
        {
            return JsonMapper.ToJson(toJson());
        }

        public void fromJsonString(string stringData)
        {
            // LitJson throws on malformed text while parsing, so fromJson is never reached with a
            // partial tree.
            JsonData jsonData = JsonMapper.ToObject(stringData);
            fromJson(jsonData);
        }

        public virtual bool isDirty
        {
            get { return m_isDirty; }
        }

        public virtual void resetIsDirty()
        {
            m_isDirty = false;
        }

        /// <summary>
        /// Builds an array of arrays with one inner array per list; for example, lists holding 3
        /// models and 0 models give [[a,b,c],[]], so the list positions stay aligned for
        /// toListArray.
        /// </summary>
        protected JsonData fromListArray<T>(List<T>[] data) where T : BaseModel
        {
            JsonData ret = new JsonData();
            // The type is set explicitly so that an empty input still yields a JSON array.
            ret.SetJsonType(JsonType.Array);
            for (int i = 0; i < data.Length; i++)
            {
                List<T> models = data[i];
                JsonData inner = new JsonData();
                inner.SetJsonType(JsonType.Array);
                for (int j = 0; j < models.Count; j++)
                {
                    T item = models[j];
                    inner.Add(item.toJson());
                }
                ret.Add(inner);
            }
            return ret;
        }

        protected JsonData fromList<T>(List<T> data) where T : BaseModel
        {
            JsonData ret = new JsonData();
            ret.SetJsonType(JsonType.Array);
            for (int i = 0; i < data.Count; i++)
            {
                T item = data[i];
                ret.Add(item.toJson());
            }
            return ret;
        }

        protected JsonData fromArray<T>(T[] data) where T : BaseModel
        {
            JsonData ret = new JsonData();
            ret.SetJsonType(JsonType.Array);
            for (int i = 0; i < data.Length; i++)
            {
                T item = data[i];
                // Null slots are dropped, so a 4-slot array with one null yields 3 entries, and
                // every element after the gap shifts down one index; toArray on that output
                // returns 3 elements.
                if (item != null)
                {
                    ret.Add(item.toJson());
                }
            }
            return ret;
        }

        /// <summary>
        /// The inverse of fromListArray: it expects a JSON array whose entries are themselves
        /// arrays, and it calls create once for each inner element.
        /// </summary>
        protected List<T>[] toListArray<T>(JsonData jsonData, Func<JsonData, T> create) where T : BaseModel
        {
            int count = jsonData.Count;
            List<T>[] ret = new List<T>[count];
            for (int i = 0; i < count; i++)
            {
                ret[i] = new List<T>();
                JsonData inner = jsonData[i];
                for (int j = 0; j < inner.Count; j++)
                {
                    T item = create(inner[j]);
                    ret[i].Add(item);
                }
            }
            return ret;
        }

        protected List<T> toList<T>(JsonData jsonData, Func<JsonData, T> create) where T : BaseModel
        {
            List<T> ret = new List<T>();
            for (int i = 0; i < jsonData.Count; i++)
            {
                T item = create(jsonData[i]);
                ret.Add(item);
            }
            return ret;
        }

        /// <summary>
        /// The result has the same length as the JSON array, and create decides how each element
        /// becomes a model.
        /// </summary>
        protected T[] toArray<T>(JsonData jsonData, Func<JsonData, T> create) where T : BaseModel
        {
            int count = jsonData.Count;
            T[] ret = new T[count];
            for (int i = 0; i < jsonData.Count; i++)
            {
                T item = create(jsonData[i]);
                ret[i] = item;
            }
            return ret;
        }

        public override string ToString()
        {
            return toJsonString();
        }
    }

    public abstract class BaseModelHavingNotifyEvent : BaseModel
    {
        protected BaseModelHavingNotifyEvent()
        {
        }

        protected static void notify<AnEvent>(AnEvent anEvent) where AnEvent : EventBase<AnEvent>, new()
        {
            NotifyEventComponent.notify<AnEvent>(anEvent);
        }
    }
}
