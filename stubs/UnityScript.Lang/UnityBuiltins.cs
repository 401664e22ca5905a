// Stand-in for the UnityScript runtime (UnityScript.Lang): UnityBuiltins, UnityScript's global functions.
namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static int parseInt(float value) { return (int)value; }
    }
}
