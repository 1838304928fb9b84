using UnityEngine;
using System.Collections;

public class DmiteController : MonoBehaviour {
	
	public float countdown = 3.0f;
	
	/// <summary>
	/// The placed dynamite blows up where it lies once the countdown ends.
	/// </summary>
	public void startCountdown () {
		StartCoroutine(explode());
	}
	
	IEnumerator explode () {
		yield return new WaitForSeconds(countdown);
		global game = GameObject.Find("bg").GetComponent<global>();
		game.CreateExplosion(transform.position, 2);
		game.existsDynamite = false;
		Destroy(transform.parent.gameObject);
	}
}
