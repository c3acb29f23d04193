// Stand-in for Anti-Cheat Toolkit's ObscuredBool: a bool kept in memory. The crypto key is accepted and kept,
// but nothing is encrypted here (there is no decoder).
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredBool
    {
        internal static byte _crypto_key;

        bool _value;

        ObscuredBool(bool value)
        {
            _value = value;
        }

        public static void SetNewCryptoKey(byte newKey)
        {
            _crypto_key = newKey;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value._value;
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }
}
