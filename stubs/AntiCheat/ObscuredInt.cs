// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredInt (Anti-Cheat Toolkit): an int kept
// masked in memory (XOR with a random key chosen per value), read and written as a plain int.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>An int that never sits in memory as its plain value.</summary>
    public struct ObscuredInt : IEquatable<ObscuredInt>, IConvertible
    {
        private static readonly Random _keys = new Random();
        private readonly int _key;
        private readonly int _hidden;

        private ObscuredInt(int value)
        {
            lock (_keys)
            {
                _key = _keys.Next(1, int.MaxValue);
            }
            _hidden = value ^ _key;
        }

        private int Value
        {
            get { return _hidden ^ _key; }
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredInt other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && Equals((ObscuredInt)obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        #region IConvertible (Convert.ToInt32 and the like on a boxed value read the plain int)
        public TypeCode GetTypeCode() { return TypeCode.Int32; }
        public bool ToBoolean(IFormatProvider provider) { return Value != 0; }
        public byte ToByte(IFormatProvider provider) { return Convert.ToByte(Value); }
        public char ToChar(IFormatProvider provider) { return Convert.ToChar(Value); }
        public DateTime ToDateTime(IFormatProvider provider) { return ((IConvertible)Value).ToDateTime(provider); }
        public decimal ToDecimal(IFormatProvider provider) { return Value; }
        public double ToDouble(IFormatProvider provider) { return Value; }
        public short ToInt16(IFormatProvider provider) { return Convert.ToInt16(Value); }
        public int ToInt32(IFormatProvider provider) { return Value; }
        public long ToInt64(IFormatProvider provider) { return Value; }
        public sbyte ToSByte(IFormatProvider provider) { return Convert.ToSByte(Value); }
        public float ToSingle(IFormatProvider provider) { return Value; }
        public string ToString(IFormatProvider provider) { return Value.ToString(provider); }
        public object ToType(Type conversionType, IFormatProvider provider) { return Convert.ChangeType(Value, conversionType, provider); }
        public ushort ToUInt16(IFormatProvider provider) { return Convert.ToUInt16(Value); }
        public uint ToUInt32(IFormatProvider provider) { return Convert.ToUInt32(Value); }
        public ulong ToUInt64(IFormatProvider provider) { return Convert.ToUInt64(Value); }
        #endregion
    }
}
