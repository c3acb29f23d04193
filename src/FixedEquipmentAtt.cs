/*
 * Inspector-filled equipment attribute: its type, value and _repeatCount, default 1.
 */
using UnityEngine;

public class FixedEquipmentAtt : MonoBehaviour {
	public EquipmentAtt.EquipmentAttType _type;
	public float _value;
	public int _repeatCount = 1;
}
