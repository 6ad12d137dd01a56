/*
 * Declares LitJson mapping types: a Condition enum, exporter, factory and importer delegates, and
 * the flags enum JsonIgnoreWhen, where Serializing | Deserializing combine to 3.
 */
using System;

namespace LitJson {
    internal enum Condition {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }

    internal delegate void ExporterFunc (object obj, JsonWriter writer);

    [Flags]
    public enum JsonIgnoreWhen {
        Never = 0,
        Serializing = 1,
        Deserializing = 2,
    }

    internal delegate object FactoryFunc ();

    public delegate T FactoryFunc<T> ();

    internal delegate object ImporterFunc (object input);

}
