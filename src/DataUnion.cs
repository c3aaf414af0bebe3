/*
 * Overlays several numeric views on the same bytes so one value can be read as signed, unsigned or
 * floating point without conversion. Each struct puts every field at offset zero, and Json.NET
 * serializes only the signed integer field; the other views are ignored, so the integer alone
 * carries the whole bit pattern.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;

namespace Bellanor.Core
{
    [StructLayout(LayoutKind.Explicit)]
    public struct DataUnion32
    {
        [FieldOffset(0)]
        public int   sint32;
        /// <summary>
        /// Shares its bits with sint32, so sint32 = -1 reads here as 4294967295.
        /// </summary>
        [FieldOffset(0)]
        [JsonIgnore]
        public uint  uint32;
        /// <summary>
        /// Reinterprets the same bits, so 1.0f stored here reads back through sint32 as 1065353216.
        /// </summary>
        [FieldOffset(0)]
        [JsonIgnore]
        public float float32;

    }

    /// <summary>
    /// Same overlay as DataUnion32, plus an enum view.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct DataUnion32<TEnum> where TEnum : IConvertible, IFormattable, IComparable
    {
        [FieldOffset(0)]
        public int   sint32;
        [FieldOffset(0)]
        [JsonIgnore]
        public uint  uint32;
        [FieldOffset(0)]
        [JsonIgnore]
        public float float32;
        [FieldOffset(0)]
        [JsonIgnore]
        public TEnum enumValue32;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct DataUnion64
    {
        [FieldOffset(0)]
        public long   sint64;
        [FieldOffset(0)]
        [JsonIgnore]
        public ulong  uint64;
        [FieldOffset(0)]
        [JsonIgnore]
        public double float64;

    }

    [StructLayout(LayoutKind.Explicit)]
    public struct DataUnion64<TEnum> where TEnum : IConvertible, IFormattable, IComparable
    {
        [FieldOffset(0)]
        public long   sint64;
        [FieldOffset(0)]
        [JsonIgnore]
        public ulong  uint64;
        [FieldOffset(0)]
        [JsonIgnore]
        public double float64;
        [FieldOffset(0)]
        [JsonIgnore]
        public TEnum enumValue64;
    }
}
