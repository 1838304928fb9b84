using UnityEngine;

public class starCollectible : MonoBehaviour {
	
	/// <summary>
	/// A block passing through the star collects it.
	/// </summary>
	void OnTriggerEnter (Collider other) {
		if (other.name.StartsWith("Block")) {
			GameObject.Find("bg").GetComponent<global>().currentLevelStarsCollected++;
			Destroy(gameObject);
		}
	}
}
