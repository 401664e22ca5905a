// Stand-in for the UnityScript runtime (Boo.Lang): GenericGenerator<T>, the enumerable a generated coroutine wrapper is.
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
    public abstract class GenericGenerator<T> : IEnumerable<T>
    {
        public abstract IEnumerator<T> GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
