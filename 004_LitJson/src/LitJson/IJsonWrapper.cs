/*
 * Contract for a JSON value that is at once a list and an ordered dictionary. It offers a test for
 * each kind, typed getters and setters for each scalar JsonType, a way to read or change the kind,
 * and output either as a string or onto a JsonWriter.
 */
using System.Collections;
using System.Collections.Specialized;

namespace LitJson {
public interface IJsonWrapper : IList, ICollection, IEnumerable,
                                IOrderedDictionary, IDictionary {

    bool IsArray   { get; }
    bool IsBoolean { get; }
    bool IsDouble  { get; }
    bool IsInt     { get; }
    bool IsLong    { get; }
    bool IsObject  { get; }
    bool IsString  { get; }

    bool   GetBoolean ();
    double GetDouble  ();
    int    GetInt     ();
    JsonType GetJsonType ();
    long   GetLong    ();
    string GetString  ();

    void SetBoolean (bool val);
    void SetDouble  (double val);
    void SetInt     (int val);
    void SetJsonType (JsonType type);
    void SetLong    (long val);
    void SetString  (string val);


    string ToJson ();
	void ToJson ( JsonWriter writer );
}

}
