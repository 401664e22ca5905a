// Stand-in for the UnityScript runtime (UnityScript.Lang): Array, UnityScript's growable list of objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public Array() { }
        public Array(params object[] values) { items.AddRange(values); }
        Array(IEnumerable values) { foreach (object v in values) items.Add(v); }

        public static implicit operator Array(System.Array values) { return values == null ? null : new Array((IEnumerable)values); }

        /// <summary>
        /// length only reads here; UnityScript's Array also lets it be set to resize the array.
        /// </summary>
        public int length { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } set { items[index] = value; } }

        public int Add(object value) { items.Add(value); return items.Count; }
        public void Clear() { items.Clear(); }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}
