/// <summary>
/// Holds one attribute entry: a string key, whose constants each spell their own name, plus value,
/// effect value, duration and chance numbers that nothing in this class reads.
/// </summary>
public class AdditionAttribute
{
    public const string Deep_damage = "Deep_damage"; //护盾穿透
    public const string Resurrect_self = "Resurrect_self"; // 复活自己
    public const string Sub_speed = "Sub_speed"; // 降低速度
    public const string Sub_damage = "Sub_damage"; // 降低伤害
    public const string Sub_phy_res = "Sub_phy_res"; // 降低物理抗性(护盾抗性)
    public const string Dead_explode = "Dead_explode"; // 死亡爆炸

    public const string Sub_armor = "Sub_armor";
    public float _value;
    public float _effectValue;

    public float _duration;
    public float _chance;

    public string key;
}
