/*
 * Declares LitJson's per-member reflection record, the exporter, importer and wrapper-factory
 * delegate shapes, and a condition enum.
 */
using System;
using System.Reflection;

namespace LitJson
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }

    /// <summary>
    /// Each public generic delegate has an internal object-typed counterpart of the same shape.
    /// </summary>
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
    internal delegate object ImporterFunc(object input);
    public delegate IJsonWrapper WrapperFactory();

    enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
