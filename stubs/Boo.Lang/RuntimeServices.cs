// Stand-in for the UnityScript runtime (Boo.Lang.Runtime): RuntimeServices, the late-bound member access,
// conversions and operators of duck-typed code, done by reflection.
using System;
using System.Linq;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        /// <summary>
        /// Boo's runtime hands a target that implements IQuackFu to its QuackGet, and SetProperty
        /// and Invoke to QuackSet and QuackInvoke. This stub never does that and reaches every
        /// member by reflection.
        /// </summary>
        public static object GetProperty(object target, string name)
        {
            if (target == null) throw new NullReferenceException("'" + name + "' of null");
            Type type = target.GetType();
            PropertyInfo p = FindProperty(type, name);
            if (p != null && p.CanRead) return p.GetValue(target, null);
            FieldInfo f = FindField(type, name);
            if (f != null) return f.GetValue(target);
            // UnityScript gives built-in arrays a `length`.
            if (target is Array array && name == "length") return array.Length;
            throw new MissingMemberException(type.FullName, name);
        }

        public static object SetProperty(object target, string name, object value)
        {
            if (target == null) throw new NullReferenceException("'" + name + "' of null");
            Type type = target.GetType();
            PropertyInfo p = FindProperty(type, name);
            if (p != null && p.CanWrite)
            {
                p.SetValue(target, Coerce(value, p.PropertyType), null);
                return value;
            }
            FieldInfo f = FindField(type, name);
            if (f != null)
            {
                f.SetValue(target, Coerce(value, f.FieldType));
                return value;
            }
            throw new MissingMemberException(type.FullName, name);
        }

        public static object Invoke(object target, string name, object[] args)
        {
            if (target == null) throw new NullReferenceException("'" + name + "' of null");
            args = args ?? new object[0];
            Type type = target as Type ?? target.GetType();
            MethodInfo m = BestMethod(type.GetMethods(Members).Where(x => x.Name == name), args);
            if (m == null) throw new MissingMethodException(type.FullName, name);
            return m.Invoke(m.IsStatic ? null : target, CoerceArgs(m, args));
        }

        public static bool ToBool(object value)
        {
            if (value == null) return false;
            if (value is bool b) return b;
            if (value is string s) return s.Length > 0;
            if (IsNumber(value)) return Convert.ToDouble(value) != 0;
            MethodInfo op = FindConversion(value.GetType(), value.GetType(), typeof(bool));
            if (op != null) return (bool)op.Invoke(null, new[] { value });
            return true;
        }

        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType == typeof(object) || toType.IsInstanceOfType(value)) return value;
            Type from = value.GetType();
            if (toType == typeof(bool)) return ToBool(value);
            if (IsNumber(value) && (toType.IsPrimitive || toType.IsEnum))
                return toType.IsEnum ? Enum.ToObject(toType, value) : Convert.ChangeType(value, toType);
            if (value is Enum && toType.IsPrimitive) return Convert.ChangeType(value, toType);
            MethodInfo op = FindConversion(from, toType, toType);
            if (op != null) return op.Invoke(null, new[] { value });
            throw new InvalidCastException("Cannot cast from '" + from.FullName + "' to '" + toType.FullName + "'.");
        }

        public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
        {
            if (operatorName == "op_Addition" && (lhs is string || rhs is string))
                return Convert.ToString(lhs) + Convert.ToString(rhs);
            if (IsNumber(lhs) && IsNumber(rhs)) return Arithmetic(operatorName, lhs, rhs);
            object[] args = { lhs, rhs };
            var ops = new[] { lhs?.GetType(), rhs?.GetType() }.Where(t => t != null).Distinct()
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)).Where(x => x.Name == operatorName);
            MethodInfo m = BestMethod(ops, args);
            if (m == null)
                throw new ArgumentException(operatorName + " not applicable to '" + lhs?.GetType() + "' and '" + rhs?.GetType() + "'.");
            return m.Invoke(null, CoerceArgs(m, args));
        }

        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == rhs) return true;
            if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
            foreach (Type t in new[] { lhs?.GetType(), rhs?.GetType() })
            {
                if (t == null) continue;
                MethodInfo m = BestMethod(t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).Where(x => x.Name == "op_Equality"), new[] { lhs, rhs });
                if (m != null) return (bool)m.Invoke(null, CoerceArgs(m, new[] { lhs, rhs }));
            }
            return lhs != null && lhs.Equals(rhs);
        }

        public static int NormalizeArrayIndex(Array array, int index)
        {
            return index < 0 ? index + array.Length : index;
        }

        public static float UnboxSingle(object value) { return Convert.ToSingle(value); }
        public static bool UnboxBoolean(object value) { return value is bool b ? b : ToBool(value); }
        public static int UnboxInt32(object value) { return Convert.ToInt32(value); }

        public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
        public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }

        static bool IsNumber(object v)
        {
            return v != null && v.GetType().IsPrimitive && !(v is bool) && !(v is char) && !(v is IntPtr);
        }

        static object Arithmetic(string op, object lhs, object rhs)
        {
            bool real = lhs is float || lhs is double || rhs is float || rhs is double;
            if (real)
            {
                double a = Convert.ToDouble(lhs), b = Convert.ToDouble(rhs);
                bool dbl = lhs is double || rhs is double;
                switch (op)
                {
                    case "op_Addition": return dbl ? (object)(a + b) : (float)(a + b);
                    case "op_Subtraction": return dbl ? (object)(a - b) : (float)(a - b);
                    case "op_Multiply": return dbl ? (object)(a * b) : (float)(a * b);
                    case "op_Division": return dbl ? (object)(a / b) : (float)(a / b);
                    case "op_Modulus": return dbl ? (object)(a % b) : (float)(a % b);
                }
                return Compare(op, a.CompareTo(b));
            }
            long x = Convert.ToInt64(lhs), y = Convert.ToInt64(rhs);
            bool wide = lhs is long || rhs is long;
            switch (op)
            {
                case "op_Addition": return wide ? (object)(x + y) : (int)(x + y);
                case "op_Subtraction": return wide ? (object)(x - y) : (int)(x - y);
                case "op_Multiply": return wide ? (object)(x * y) : (int)(x * y);
                case "op_Division": return wide ? (object)(x / y) : (int)(x / y);
                case "op_Modulus": return wide ? (object)(x % y) : (int)(x % y);
            }
            return Compare(op, x.CompareTo(y));
        }

        static object Compare(string op, int c)
        {
            switch (op)
            {
                case "op_LessThan": return c < 0;
                case "op_LessThanOrEqual": return c <= 0;
                case "op_GreaterThan": return c > 0;
                case "op_GreaterThanOrEqual": return c >= 0;
                case "op_Equality": return c == 0;
                case "op_Inequality": return c != 0;
            }
            throw new ArgumentException(op + " not applicable to numbers.");
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperties(Members | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
                if (p != null) return p;
            }
            return null;
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        static MethodInfo FindConversion(Type from, Type to, Type result)
        {
            foreach (Type t in new[] { from, to })
                for (Type s = t; s != null; s = s.BaseType)
                    foreach (MethodInfo m in s.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
                        if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && result.IsAssignableFrom(m.ReturnType)
                            && m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
                            return m;
            return null;
        }

        // The method whose parameters take the arguments best: exact types first, then conversions.
        static MethodInfo BestMethod(System.Collections.Generic.IEnumerable<MethodInfo> candidates, object[] args)
        {
            MethodInfo best = null;
            int bestScore = -1;
            foreach (MethodInfo m in candidates)
            {
                if (m.IsGenericMethodDefinition) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length < args.Length || ps.Skip(args.Length).Any(p => !p.IsOptional)) continue;
                int score = 0;
                for (int i = 0; i < args.Length && score >= 0; i++)
                {
                    Type pt = ps[i].ParameterType;
                    object a = args[i];
                    if (a == null) score += pt.IsValueType ? -1000 : 2;
                    else if (pt == a.GetType()) score += 3;
                    else if (pt.IsInstanceOfType(a)) score += 2;
                    else if ((IsNumber(a) && pt.IsPrimitive && pt != typeof(bool)) || FindConversion(a.GetType(), pt, pt) != null) score += 1;
                    else score = -1;
                }
                if (score > bestScore) { best = m; bestScore = score; }
            }
            return best;
        }

        static object[] CoerceArgs(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] result = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                result[i] = i < args.Length ? Coerce(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            return result;
        }
    }
}
