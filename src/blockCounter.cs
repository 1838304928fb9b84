using UnityEngine;

public class blockCounter : MonoBehaviour {
	
	/// <summary>
	/// A bad block blown off the screen counts toward the win, a good one toward the loss.
	/// </summary>
	void OnBecameInvisible () {
		global game = GameObject.Find("bg").GetComponent<global>();
		if (tag == "BlockBad") {
			game.blockBadCount--;
		} else {
			game.blockGoodCount++;
		}
		Destroy(gameObject);
	}
}
