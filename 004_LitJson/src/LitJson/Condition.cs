/*
 * Five internal states: inside an array or object, at a property or not, and at a value.
 */
namespace LitJson {

    internal enum Condition {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
