/*
 * Pairs the text of one floating battle message with a StatusType, from which
 * BattleMessageShowControl chooses the label's size, colours and motion.
 */
using UnityEngine;

public class BattleStatusMessage
{
    public enum StatusType
    {
        None,
        Buffer,
        Debuffer,
        Damage,
        Damage_Double,
        Heal,
        Heal_Double,
        Add_mana,
        Add_mana_Double,
        Abs_damage,
        Add_act,
        Sub_act,
        Damage_mana,
        Add_Hudun,
        Sub_Hudun,
        Debuffer_Double,
    }

    public StatusType _statusType;
    public string _message;
}
