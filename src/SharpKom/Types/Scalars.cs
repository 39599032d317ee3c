/*
 * Defines value types for the scalar types of Protocol A, plus ARRAY, Time_1 and a Time
 * conversion. The number types wrap byte, ushort or uint and convert implicitly to and from plain
 * integers, so fields can be set with ordinary literals. Narrowing goes through checked casts that
 * throw OverflowException instead of wrapping. Conversions.ToDateTime turns a Time_1 into a
 * DateTime and uses the protocol version to choose how its fields are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SharpKom.Types
{
    /// <summary>Protocol A INT8: a non-negative integer that fits in 8 bits.</summary>
    public struct INT8
    {
        readonly byte value;

        public INT8(uint value)
        {
            // In checked context, 300 throws OverflowException, while 255 fits.
            this.value = checked((byte)value);
        }

        public static implicit operator INT8(byte v) { return new INT8(v); }
        /// <summary>
        /// This conversion is explicit because a uint may not fit, while any byte always fits.
        /// </summary>
        public static explicit operator INT8(uint v) { return new INT8(v); }
        public static implicit operator byte(INT8 v) { return v.value; }
        public override string ToString() { return value.ToString(); }
    }

    /// <summary>Protocol A INT16 (Conf-No, Pers-No): a non-negative integer that fits in 16 bits.</summary>
    public struct INT16 : IEquatable<INT16>
    {
        readonly ushort value;

        public INT16(uint value)
        {
            // 65535 fits, and 70000 throws OverflowException.
            this.value = checked((ushort)value);
        }

        public static implicit operator INT16(uint v) { return new INT16(v); }
        /// <summary>
        /// A negative int such as -1 throws already in the uint cast, before the ushort check.
        /// </summary>
        public static implicit operator INT16(int v) { return new INT16(checked((uint)v)); }
        public static implicit operator INT16(ushort v) { return new INT16(v); }
        public static implicit operator uint(INT16 v) { return v.value; }
        public static bool operator ==(INT16 a, INT16 b) { return a.value == b.value; }
        public static bool operator !=(INT16 a, INT16 b) { return a.value != b.value; }
        public bool Equals(INT16 other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is INT16 && ((INT16)obj).value == value; }
        /// <summary>
        /// The ushort widens to int, so equal values always give equal hashes.
        /// </summary>
        public override int GetHashCode() { return value; }
        public override string ToString() { return value.ToString(); }
    }

    /// <summary>Protocol A INT32 (Text-No, Local-Text-No, Session-No, ...): a non-negative 32-bit integer.</summary>
    public struct INT32 : IEquatable<INT32>
    {
        readonly uint value;

        public INT32(uint value)
        {
            this.value = value;
        }

        public static implicit operator INT32(uint v) { return new INT32(v); }
        /// <summary>
        /// A negative int throws OverflowException in the checked cast to uint.
        /// </summary>
        public static implicit operator INT32(int v) { return new INT32(checked((uint)v)); }
        public static implicit operator uint(INT32 v) { return v.value; }
        /// <summary>
        /// The cast is unchecked, so values above int.MaxValue wrap: 4294967295 becomes -1.
        /// </summary>
        public static implicit operator int(INT32 v) { return unchecked((int)v.value); }
        public static bool operator ==(INT32 a, INT32 b) { return a.value == b.value; }
        public static bool operator !=(INT32 a, INT32 b) { return a.value != b.value; }
        public bool Equals(INT32 other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is INT32 && ((INT32)obj).value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }

    /// <summary>Protocol A BOOL, sent as 0 or 1.</summary>
    public struct BOOL
    {
        readonly bool value;

        public BOOL(bool value)
        {
            this.value = value;
        }

        public static implicit operator BOOL(bool v) { return new BOOL(v); }
        public static implicit operator bool(BOOL v) { return v.value; }
        /// <summary>
        /// Gives the 0 or 1 that the protocol uses, not "True" or "False".
        /// </summary>
        public override string ToString() { return value ? "1" : "0"; }
    }

    /// <summary>One flag of a Protocol A BITSTRING.</summary>
    public struct BIT
    {
        readonly bool value;

        public BIT(bool value)
        {
            this.value = value;
        }

        public static implicit operator BIT(bool v) { return new BIT(v); }
        public static implicit operator bool(BIT v) { return v.value; }
        public static implicit operator BOOL(BIT v) { return new BOOL(v.value); }
        public override string ToString() { return value ? "1" : "0"; }
    }

    /// <summary>Protocol A HOLLERITH: a string, one character per byte (see ReceiveBuffer.defaultEncoding).</summary>
    public struct HOLLERITH
    {
        /// <summary>
        /// The value is null in a default struct, and both the conversion to string and ToString
        /// turn that into "".
        /// </summary>
        readonly string value;

        public HOLLERITH(string value)
        {
            this.value = value;
        }

        public static implicit operator HOLLERITH(string v) { return new HOLLERITH(v); }
        public static implicit operator string(HOLLERITH v) { return v.value ?? ""; }
        public override string ToString() { return value ?? ""; }
    }

    /// <summary>Protocol A ARRAY. <see cref="Valid"/> is false when the server sent only the length.</summary>
    public class ARRAY<T> : IEnumerable<T>
    {
        readonly T[] items;

        public ARRAY(T[] items)
            : this(items, true)
        {
        }

        internal ARRAY(T[] items, bool valid)
        {
            // A null array becomes empty, so Length, the indexer and enumeration still work.
            this.items = items ?? new T[0];
            Valid = valid;
        }

        public int Length { get { return items.Length; } }
        public T this[int index] { get { return items[index]; } }
        public bool Valid { get; private set; }

        /// <summary>
        /// Null passes through as a null ARRAY, not an empty one.
        /// </summary>
        public static implicit operator ARRAY<T>(T[] v) { return v == null ? null : new ARRAY<T>(v); }
        /// <summary>
        /// ToArray copies the list, so later changes to the list are not seen.
        /// </summary>
        public static implicit operator ARRAY<T>(List<T> v) { return v == null ? null : new ARRAY<T>(v.ToArray()); }

        /// <summary>
        /// The cast is needed because an array's public GetEnumerator is the non-generic one.
        /// </summary>
        public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)items).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    /// <summary>Protocol A Time, in the server's time zone, or UTC (see Conversions.ToDateTime).</summary>
    public class Time_1
    {
        /// <summary>
        /// Per ToDateTime, year counts from 1900 and month from 0.
        /// </summary>
        public INT32 seconds;
        public INT32 minutes;
        public INT32 hours;
        public INT32 day;
        public INT32 month;
        public INT32 year;
        public INT32 day_of_week;
        public INT32 day_of_year;
        public BOOL is_dst;
    }

    public static class Conversions
    {
        /// <summary>From version 11 the connection asks for UTC (set-connection-time-format), so the time is made local here.</summary>
        public static DateTime ToDateTime(Time_1 time, int serverProtocolVersion)
        {
            // Null and invalid times both give DateTime.MinValue.
            if (time == null)
                return DateTime.MinValue;
            try
            {
                // The date starts on day 1 and then adds day - 1 days, so a day past the month's
                // end rolls over and one below 1 is clamped. Example: year 100, month 2, day 5
                // gives year 2000, month 3, then four days added. Version 11 and later marks the
                // result Utc, and earlier versions mark it Local.
                var t = new DateTime(1900 + (int)time.year, 1 + (int)time.month, 1, time.hours, time.minutes, time.seconds,
                    serverProtocolVersion >= 11 ? DateTimeKind.Utc : DateTimeKind.Local).AddDays(Math.Max(1, (int)time.day) - 1);
                // Utc values are converted to local time, and Local ones come back unchanged.
                return t.ToLocalTime();
            }
            catch (ArgumentException)
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so out-of-range
                // fields such as hour 25, and AddDays overflow, end here.
                return DateTime.MinValue;
            }
        }
    }
}
