// Stand-in for the UnityScript runtime (UnityScript.Lang): UnityRuntimeServices, the late-bound calls of UnityScript code.
using System;
using System.Collections;
using System.Reflection;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        public abstract class ValueTypeChange
        {
            public readonly object Target;
            public readonly object Value;
            protected ValueTypeChange(object target, object value) { Target = target; Value = value; }
            public abstract bool Propagate();
        }

        // A value-type copy read from target.member and changed: written back to the member.
        public class MemberValueTypeChange : ValueTypeChange
        {
            public readonly string Member;
            public MemberValueTypeChange(object target, string member, object value) : base(target, value) { Member = member; }
            public override bool Propagate()
            {
                try { RuntimeServices.SetProperty(Target, Member, Value); return true; }
                catch (MissingMemberException) { return false; }
            }
        }

        // Writes changed value-type copies back along a chain (inner first); stops at a reference or a failed write.
        public static void PropagateValueTypeChanges(ValueTypeChange[] changes)
        {
            foreach (ValueTypeChange change in changes)
                if (!(change.Value is ValueType) || !change.Propagate()) break;
        }

        public static IEnumerator GetEnumerator(object obj)
        {
            if (obj == null) return new object[0].GetEnumerator();
            if (obj is IList list) return new ListUpdateableEnumerator(list);
            if (obj is IEnumerable e) return e.GetEnumerator();
            if (obj is IEnumerator r) return r;
            throw new ArgumentException("Cannot iterate over '" + obj.GetType() + "'.");
        }

        // A for-in loop over a list writes a changed value-type loop variable back into the list.
        public static void Update(IEnumerator e, object newValue)
        {
            (e as ListUpdateableEnumerator)?.Update(newValue);
        }

        // A call on a duck-typed target; a script's coroutine method called so is started, as UnityScript does.
        public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
        {
            object result = RuntimeServices.Invoke(target, name, args);
            if (result is IEnumerator routine && target != null && scriptBaseType.IsInstanceOfType(target) && name != "StartCoroutine" && name != "StartCoroutine_Auto")
            {
                MethodInfo start = target.GetType().GetMethod("StartCoroutine", new[] { typeof(IEnumerator) });
                if (start != null) return start.Invoke(target, new object[] { routine });
            }
            return result;
        }

        class ListUpdateableEnumerator : IEnumerator
        {
            readonly IList list;
            int index = -1;
            public ListUpdateableEnumerator(IList list) { this.list = list; }
            public object Current { get { return list[index]; } }
            public bool MoveNext() { return ++index < list.Count; }
            public void Reset() { index = -1; }
            public void Update(object newValue)
            {
                if (newValue is ValueType && !Equals(list[index], newValue)) list[index] = newValue;
            }
        }
    }
}
