/*
 * Inspector data for an equipment set; GetDescName localizes _descname.
 */
using UnityEngine;

public class SetEquipment : MonoBehaviour {
	public int _id;
	public string _descname;
	
	public string GetDescName()
	{
		return Localization.Get(_descname);
	}
}
