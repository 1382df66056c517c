// Stand-in for the NGUI widget kit: SpringPanel, our own replacement. While enabled it springs its object's
// localPosition to target (unscaled time, as NGUI's own clock), then snaps there and turns itself off.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10;

	void Update()
	{
		Vector3 p = transform.localPosition;
		p = Vector3.Lerp(p, target, 1 - Mathf.Exp(-strength * (1 / 60f)));
		if ((p - target).sqrMagnitude < 0.01f) { p = target; enabled = false; }
		transform.localPosition = p;
	}
}
