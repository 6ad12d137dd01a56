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

    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

    /// <summary>
    /// Flags: Serializing | Deserializing (3) ignores both ways. Never (0) sets no bit.
    /// </summary>
    [Flags]
    public enum JsonIgnoreWhen {
        Never = 0,
        Serializing = 1,
        Deserializing = 2,
    }

    internal delegate object FactoryFunc ();

    public delegate T FactoryFunc<T> ();

    internal delegate object ImporterFunc (object input);

    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);

    public delegate IJsonWrapper WrapperFactory ();
    /// <summary>
    /// None is 0, so an unset JsonType field reads as None.
    /// </summary>
    public enum JsonType {
        None,

        Object,
        Array,
        String,
        Natural,
        Real,
        Boolean
    }
}
