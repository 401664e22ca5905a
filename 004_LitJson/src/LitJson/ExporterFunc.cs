/*
 * Callbacks that write an object to a JsonWriter, as an untyped internal form and a generic public
 * form.
 */
namespace LitJson {

    internal delegate void ExporterFunc (object obj, JsonWriter writer);
    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
}
