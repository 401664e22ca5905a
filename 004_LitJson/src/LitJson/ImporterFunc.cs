/*
 * Callbacks that convert an input into another value, as an untyped internal form and a generic
 * public form.
 */
namespace LitJson {

    internal delegate object ImporterFunc (object input);
    public delegate TValue ImporterFunc<TJson,TValue> (TJson input);
}
