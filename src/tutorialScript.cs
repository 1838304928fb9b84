using UnityEngine;
using System.Collections;

public class tutorialScript : MonoBehaviour {
	
	public bool tutorialPlaying;
	public float tutorialTime = 3.0f;
	
	/// <summary>
	/// Blocks play while the circle shows where to tap: over the level's first bad block.
	/// </summary>
	public void playTutorial (int world, int tutorial) {
		tutorialPlaying = true;
		GameObject circle = GameObject.Find("touchCircle");
		GameObject target = GameObject.FindGameObjectWithTag("BlockBad");
		Vector3 pos = target.transform.position;
		circle.transform.position = new Vector3(pos.x, circle.transform.position.y, pos.z);
		circle.renderer.enabled = true;
		circle.GetComponent<touchCircle>().growCircle();
		StartCoroutine(endTutorial());
	}
	
	IEnumerator endTutorial () {
		yield return new WaitForSeconds(tutorialTime);
		tutorialPlaying = false;
	}
}
