// Stand-in for Anti-Cheat Toolkit's ObscuredFloat: a float kept in memory. The crypto key is accepted and
// kept, but nothing is encrypted here (there is no decoder).
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredFloat
    {
        internal static int _crypto_key;

        float _value;

        ObscuredFloat(float value)
        {
            _value = value;
        }

        public static void SetNewCryptoKey(int newKey)
        {
            _crypto_key = newKey;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value._value;
        }
    }
}
