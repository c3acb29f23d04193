/*
 * Holds inspector-filled prefab lists of fixed and set equipment; the id lookups return the first
 * prefab whose component id matches, or null, and FindByLevel picks uniformly at random among
 * eligible prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class FixedEquipmentDB : MonoBehaviour {
	
	public List<GameObject> _db = new List<GameObject>();
	public List<GameObject> _setDb = new List<GameObject>();

	/// <summary>
	/// Assigned in the constructor, so it refers to the last DB constructed.
	/// </summary>
	public static FixedEquipmentDB Instance = null;
	
	public FixedEquipmentDB()
	{
		Instance = this;
	}
	
	public GameObject FindBySetId(int id)
	{
		foreach(GameObject go in _setDb)
		{
			if(go.GetComponent<SetEquipment>()._id == id)
				return go;
		}
		
		return null;
	}
	
	public GameObject FindById(int id)
	{
		foreach(GameObject go in _db)
		{
			if(go.GetComponent<FixedEquipment>()._id == id)
				return go;
		}
		
		return null;
	}
	
	/// <summary>
	/// isSet keeps only pieces whose (_setId &gt; 0) equals it, and _neverDrop pieces never
	/// qualify; with equal false, drop levels 1, 3 and 5 at level 4 give a random pick of the first
	/// two, and no match returns null.
	/// </summary>
	public GameObject FindByLevel(int level, bool isSet, bool equal=false)
	{
		List<GameObject> gos = new List<GameObject>();
		
		foreach(GameObject go in _db)
		{
			if((go.GetComponent<FixedEquipment>()._setId>0) != isSet)
				continue;
			
			if(equal)
			{
				if(go.GetComponent<FixedEquipment>()._dropLevel == level && !go.GetComponent<FixedEquipment>()._neverDrop)
					gos.Add(go);
			}
			else
			{
				if(go.GetComponent<FixedEquipment>()._dropLevel <= level && !go.GetComponent<FixedEquipment>()._neverDrop)
					gos.Add(go);
			}
		}
		
		if(gos.Count > 0)
			return gos[Random.Range(0, gos.Count)];
		else
			return null;
	}
	
	void Start () {
	
	}
}
