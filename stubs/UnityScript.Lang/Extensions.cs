// Stand-in for the UnityScript runtime (UnityScript.Lang): Extensions, the `length` UnityScript gives a built-in array.
namespace UnityScript.Lang
{
    public static class Extensions
    {
        public static int get_length(System.Array a) { return a.Length; }
    }
}
