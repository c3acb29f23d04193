/*
 * Inspector data for a set attribute, with _requireCount defaulting to 1.
 */
using UnityEngine;

public class SetEquipmentAtt : MonoBehaviour {
	public EquipmentAtt.EquipmentAttType _type;
	public float _value;
	public int _requireCount = 1;
}
