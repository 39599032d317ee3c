/*
 * Serializes Protocol A values by reflection. Write appends each value to a StringBuilder as a
 * space-prefixed token, and Read pulls the same shapes back from a ReceiveBuffer. Both methods
 * test a type in the same order (scalars, HOLLERITH, enums, ARRAY, then bit string, selection and
 * record) and recurse into element, tail and field types. Fields supplies the field order that
 * WriteFields and ReadFields both rely on, and it caches that order per type. Write and Read must
 * therefore stay symmetric for any type they handle.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Text;
using SharpKom.Server;

namespace SharpKom.Types
{
    /// <summary>Marks an alternative of a SELECTION (nested in the selection's class) with its selector.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectorAttribute : Attribute
    {
        public SelectorAttribute(int number)
        {
            Number = number;
        }

        public int Number { get; private set; }
    }

    /// <summary>
    /// Writes and reads Protocol A values by their .NET type: the scalars, ARRAY, enums (as INT32),
    /// bit strings (classes whose fields are all BIT), selections (classes with [Selector] nested
    /// classes, the tail in the property Item) and structures (public fields in declaration order).
    /// </summary>
    internal static class Wire
    {
        /// <summary>
        /// Shared by every Write and Read. It is concurrent, and GetOrAdd may run the factory twice
        /// under a race, but both runs give the same array.
        /// </summary>
        static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();

        /// <summary>The public fields that the type itself declares, in declaration order; a request's response is not one of them.</summary>
        internal static FieldInfo[] Fields(Type t)
        {
            // Reflection promises no field order, so the fields are sorted by metadata token,
            // which follows their declaration order. DeclaredOnly leaves out inherited fields. A
            // field named response is neither written nor read.
            return fieldCache.GetOrAdd(t, type => type
                .GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(f => f.Name != "response").OrderBy(f => f.MetadataToken).ToArray());
        }

        static bool IsBitString(Type t)
        {
            var fields = Fields(t);
            // The Length check keeps an empty class from counting as a bit string, so such a class
            // is handled as a record and writes nothing.
            return fields.Length > 0 && fields.All(f => f.FieldType == typeof(BIT));
        }

        static Type[] Alternatives(Type t)
        {
            // Only public nested types that carry the attribute directly count as alternatives.
            return t.GetNestedTypes().Where(n => n.IsDefined(typeof(SelectorAttribute), false)).ToArray();
        }

        static int Selector(Type t)
        {
            // Indexing [0] throws if the type has no SelectorAttribute, so callers pass only
            // marked alternatives.
            return ((SelectorAttribute)t.GetCustomAttributes(typeof(SelectorAttribute), false)[0]).Number;
        }

        internal static void Write(StringBuilder sb, Type t, object v)
        {
            if (t == typeof(INT8) || t == typeof(INT16) || t == typeof(INT32) || t == typeof(BOOL))
                sb.Append(' ').Append(v);
            else if (t == typeof(HOLLERITH))
            {
                string s = v.ToString();
                // The length prefix counts bytes in the receive encoding, not characters. In an
                // encoding that takes two bytes for one character, a two-character string
                // containing one such character is prefixed 3H.
                sb.Append(' ').Append(ReceiveBuffer.defaultEncoding.GetByteCount(s)).Append('H').Append(s);
            }
            else if (t.IsEnum)
                sb.Append(' ').Append(Convert.ToInt64(v));
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ARRAY<>))
            {
                Type e = t.GetGenericArguments()[0];
                // A null array is written as a zero count with empty braces.
                var items = ((System.Collections.IEnumerable)v ?? new object[0]).Cast<object>().ToArray();
                sb.Append(' ').Append(items.Length).Append(" {");
                foreach (object item in items)
                    Write(sb, e, item);
                sb.Append(" }");
            }
            else
            {
                if (v == null)
                    v = Activator.CreateInstance(t);
                if (IsBitString(t))
                {
                    // The bits are appended with no separators, so the whole string forms one
                    // token.
                    sb.Append(' ');
                    foreach (var f in Fields(t))
                        sb.Append(f.GetValue(v));
                }
                else if (Alternatives(t).Length > 0)
                {
                    object alternative = t.GetProperty("Item").GetValue(v);
                    PropertyInfo tail = alternative.GetType().GetProperty("Item");
                    // The selector comes from the attribute on the alternative's class, and the
                    // tail is written by that class's declared Item property type.
                    sb.Append(' ').Append(Selector(alternative.GetType()));
                    Write(sb, tail.PropertyType, tail.GetValue(alternative));
                }
                else
                    WriteFields(sb, t, v);
            }
        }

        internal static void WriteFields(StringBuilder sb, Type t, object v)
        {
            foreach (var f in Fields(t))
                Write(sb, f.FieldType, f.GetValue(v));
        }

        internal static object Read(Type t, ReceiveBuffer r)
        {
            if (t == typeof(INT8))
                return new INT8((uint)r.ReadNumber());
            if (t == typeof(INT16))
                return new INT16((uint)r.ReadNumber());
            if (t == typeof(INT32))
                return new INT32(unchecked((uint)r.ReadNumber()));
            if (t == typeof(BOOL))
                return new BOOL(r.ReadNumber() != 0);
            if (t == typeof(HOLLERITH))
                return new HOLLERITH(r.ReadHollerith());
            if (t.IsEnum)
                return Enum.ToObject(t, r.ReadNumber());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ARRAY<>))
            {
                Type e = t.GetGenericArguments()[0];
                int n = (int)r.ReadNumber();
                // A count not followed by "{" (elements left out, such as "3 *") gives an empty
                // array. The flag passed to the constructor is true when the elements were present
                // or the count was zero, so "0 *" gives true and "3 *" gives false.
                bool valid = r.ReadToken() == "{";
                var items = Array.CreateInstance(e, valid ? n : 0);
                if (valid)
                {
                    for (int i = 0; i < n; i++)
                        items.SetValue(Read(e, r), i);
                    // Consumes the closing brace without checking what it is.
                    r.ReadToken();
                }
                // Builds the ARRAY through its non-public (Array, bool) constructor.
                return Activator.CreateInstance(t, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { items, valid || n == 0 }, null);
            }
            object v = Activator.CreateInstance(t);
            if (IsBitString(t))
            {
                string bits = r.ReadToken();
                var fields = Fields(t);
                // The loop stops at whichever runs out first, the fields or the characters in the
                // token.
                for (int i = 0; i < fields.Length && i < bits.Length; i++)
                    fields[i].SetValue(v, new BIT(bits[i] == '1'));
            }
            else if (Alternatives(t).Length > 0)
            {
                long selector = r.ReadNumber();
                Type a = Alternatives(t).FirstOrDefault(n => Selector(n) == selector);
                if (a == null)
                    throw new System.IO.InvalidDataException("Unknown selector " + selector + " for " + t.Name + ".");
                object alternative = Activator.CreateInstance(a);
                PropertyInfo tail = a.GetProperty("Item");
                tail.SetValue(alternative, Read(tail.PropertyType, r));
                t.GetProperty("Item").SetValue(v, alternative);
            }
            else
                ReadFields(t, v, r);
            return v;
        }

        internal static void ReadFields(Type t, object v, ReceiveBuffer r)
        {
            foreach (var f in Fields(t))
                f.SetValue(v, Read(f.FieldType, r));
        }
    }
}
