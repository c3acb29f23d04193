using UnityEngine;

public class HufuDebuffer : MonoBehaviour {
	/// <summary>
	/// Keys matched against key to choose the debuff kind.
	/// </summary>
	public const string Sub_hp = "Sub_hp";
	public const string Stun = "Stun";
	public const string Stun_Subhp = "Stun_SubHp";

	public float _value;
	public float _duration;
	public string key;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
