// Stand-in for Anti-Cheat Toolkit's ObscuredInt: an int kept in memory. The crypto key is accepted and kept,
// but nothing is encrypted here (there is no decoder), so the value is stored as it is.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        internal static int _crypto_key;

        int _value;

        ObscuredInt(int value)
        {
            _value = value;
        }

        public static void SetNewCryptoKey(int newKey)
        {
            _crypto_key = newKey;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value._value;
        }

        public static ObscuredInt operator ++(ObscuredInt input)
        {
            return new ObscuredInt(input._value + 1);
        }

        public static ObscuredInt operator --(ObscuredInt input)
        {
            return new ObscuredInt(input._value - 1);
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        public string ToString(string format)
        {
            return _value.ToString(format);
        }
    }
}
