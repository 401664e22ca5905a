/*
 * Declares an attribute name/value pair and callback signatures for element start, element end and
 * element character data.
 */
namespace xmlthing
{
    // util structs and delegates
    public struct attr
    {
        public string attrName;
        public string attrVal;
    }

    public delegate void OnElementStartD(string name, string ns, int numAttribs, System.Array attribs);

    public delegate void OnElementEndD(string name);

    public delegate void OnElementDataD(string name, string CData);
}
