/// <summary>
/// Column kinds of an exported table. The values are the type bytes the .xdt file stores, the same
/// as AssetData.FieldType: a text area is a wide (UTF-16) string.
/// </summary>
public enum DataType : byte
{
	Int = 1,
	Float = 2,
	String = 3,
	TextArea = 4
}
