// Stand-in for the UnityScript runtime (Boo.Lang): GenericGeneratorEnumerator<T>, the state machine of a generated coroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
    public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
    {
        protected T _current;
        protected int _state;

        public T Current { get { return _current; } }
        object IEnumerator.Current { get { return _current; } }

        public abstract bool MoveNext();

        public void Reset() { throw new NotSupportedException(); }

        public void Dispose() { }

        // Records the next state and the value yielded to the caller.
        protected bool Yield(int state, T value)
        {
            _state = state;
            _current = value;
            return true;
        }
    }
}
