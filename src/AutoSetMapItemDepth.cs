using UnityEngine;

/// <summary>
/// Sets widget depth from its bottom edge, 10 units above, once at start only.
/// </summary>
public class AutoSetMapItemDepth : MonoBehaviour
{
	void Start()
	{
		var w = GetComponent<UIWidget>();
		w.depth = Utils.GetMapItemDepth(transform.localPosition.y - w.height / 2.0f + 10f);
	}

	// Update is called once per frame
	void Update()
	{
	}
}
