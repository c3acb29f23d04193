/*
 * A pickup that reports its type to MapControl on first contact and then destroys itself. Contact
 * is ignored until _delay_effect has counted down to zero, and _used keeps a second contact before
 * the deferred Destroy from reporting twice.
 */
using UnityEngine;

public class MapHpMpControl : MapItemControlBase {

	public eMapItemType _type;
    private bool _used = false;
    public float _delay_effect = 0;

	void Start ()
	{
        base.Start();
	}

	void Update ()
    {
        if (_delay_effect > 0)
        {
            _delay_effect -= Time.deltaTime;
        }

        CustomUpdate();
    }

    protected override void OnMeetPlayer()
    {
        if (_delay_effect > 0)
        {
            return;
        }

        if (!_used)
        {
            _used = true;
            MapControl.Instance.OnMeetMapItem(_type);
            Destroy(gameObject);
        }
    }
}
