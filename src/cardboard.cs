using UnityEngine;

public class cardboard : MonoBehaviour {
	
	public float burnTime = 2.0f;
	bool burning;
	
	/// <summary>
	/// Catches fire once, then burns away.
	/// </summary>
	public void flameOn () {
		if (burning) return;
		burning = true;
		transform.Find("Flame").renderer.enabled = true;
		Destroy(gameObject, burnTime);
	}
}
