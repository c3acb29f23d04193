/*
 * Inspector-filled record for one fixed equipment piece; a _setId above 0 marks a set piece, and
 * GetDescName localizes _descname.
 */
using UnityEngine;

public class FixedEquipment : MonoBehaviour {
	public int _id;
	public int _setId = 0;
	public int _dropLevel;
	public Equipment.EquipmentType _type;
	public string _descname;
	public int _price;
	public string _icon;
	public bool _neverDrop;
	public int _randomAttrCount;
	
	public string GetDescName()
	{
		return Localization.Get(_descname);
	}
}
