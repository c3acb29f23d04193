/*
 * Holds one offer as a type and two integer parameters. It rolls random offers and converts them
 * to and from a JSONObject with the fields type, param1 and param2.
 */
using UnityEngine;

public class DropSpringItemInfo {

	public eDropSpringItemType _type;
	public int _param1;
	public int _param2;

	public static DropSpringItemInfo GetRandomDropSpringItem()
	{
		DropSpringItemInfo item = new DropSpringItemInfo();
		
		// Each type gets a quarter of the range. param2 stays 0 except for equipment.
		float random = Random.Range(0, 1f);
		
		if(random <= 0.25f)
		{
			//type为eDropSpringItemType.Equipment时，使用param1放key，param2放star等级
			item._type = eDropSpringItemType.Equipment;
			item._param1 = (int)EquipmentGenerator.Instance.GeneratorType();
			// Integer Random.Range excludes its maximum, so stars run 4 to 6, consume items 0 to
			// 17, gems 200 to 207 and HuFu types 1 to 28.
			item._param2 = Random.Range(4, 7);
		}
		else if(random <= 0.5f)
		{
			item._type = eDropSpringItemType.ConsumeItem;
			item._param1 = Random.Range(0, 18);
		}
		else if(random <= 0.75f)
		{
			item._type = eDropSpringItemType.Gem;
			item._param1 = Random.Range(200, 208);
		}
		else
		{
			item._type = eDropSpringItemType.HuFu;
			item._param1 = Random.Range(1, 29);
		}
		
		return item;
	}
	
	
	public static JSONObject Save(DropSpringItemInfo info)
	{
		JSONObject save = new JSONObject();
		save.AddField("type", (int)info._type);
		save.AddField("param1", info._param1);
		save.AddField("param2", info._param2);
		return save;
	}
	
	public static DropSpringItemInfo Load(JSONObject json)
	{
		DropSpringItemInfo reval = new DropSpringItemInfo();
		// A missing field keeps its default: type 0 and parameters 0.
		if(json.HasField("type"))
			reval._type = (eDropSpringItemType)((int)json["type"].n);
		if(json.HasField("param1"))
			reval._param1 = (int)json["param1"].n;
		if(json.HasField("param2"))
			reval._param2 = (int)json["param2"].n;
		return reval;
	}
}
