/*
 * Gives a character its stat growth: each stat is a base value plus a per-level increment.
 * CalculationAttribute adds these amounts onto a CharAttribute, and CalculationGs turns the same
 * amounts into one weighted score.
 */
using UnityEngine;

public class CharBasicAttribute : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    
    }
    
    // Update is called once per frame
    void Update()
    {
    
    }
    
    public float _str_b = 5.0f;
    public float _str_a = 1.0f;
    
    public float _dex_b = 5.0f;
    public float _dex_a = 1.0f;
    
    public float _int_b = 5.0f;
    public float _int_a = 1.0f;
    
    public float _vit_b = 5.0f;
    public float _vit_a = 1.0f;
    
    public float _spd_b = 100.0f;
    
    public float _mana_b = 20.0f;
    public float _mana_a = 10.0f;
    
    /// <summary>
    /// Str, Dex, Int, Vit and Mana are added to, not set, so calling this twice on one object
    /// doubles the bonus. Speed is overwritten. For example, at level 3 with the defaults, Str
    /// grows by 5 + 1*3 = 8.
    /// </summary>
    public void CalculationAttribute(int level , CharAttribute charAttribute )
    {
        charAttribute.Str = charAttribute.Str + _str_b + _str_a*(float)level;
        charAttribute.Dex = charAttribute.Dex + _dex_b + _dex_a*(float)level;
        charAttribute.Int = charAttribute.Int + _int_b + _int_a*(float)level;
        charAttribute.Vit = charAttribute.Vit + _vit_b + _vit_a*(float)level;
        
        charAttribute.Mana = charAttribute.Mana + _mana_b + _mana_a*(float)level;
        
        charAttribute.Speed = _spd_b;
    }
    
    /// <summary>
    /// Each stat term is weighted by 10, and only speed above 100 counts, weighted by 40. At level
    /// 0 with the defaults: (5+5+5+5+20)*10 = 400, plus 0 for speed, gives 400.
    /// </summary>
    public float CalculationGs(int level)
    {
        float gs = 0;
        
        gs = gs + (_str_b + _str_a*(float)level)*10;
        gs = gs + (_dex_b + _dex_a*(float)level)*10;
        gs = gs + (_int_b + _int_a*(float)level)*10;
        gs = gs + (_vit_b + _vit_a*(float)level)*10;
        gs = gs + (_mana_b + _mana_a*(float)level)*10;
        gs = gs + (_spd_b - 100) * 40 ;
        
        return gs;
    }
}
