/*
 * Token kinds: none, object and array bounds, property names, four scalar kinds, booleans and
 * null.
 */
namespace LitJson {

public enum JsonToken {
	None,

	ObjectStart,
	PropertyName,
	ObjectEnd,

	ArrayStart,
	ArrayEnd,

	Int,
	Long,
    Double,
	String,

	Boolean,
	Null
}

}
