/*
 * Sets the TextMesh text, shows it, fades it out after one second, then hides it and restores full
 * alpha so it can be reused.
 */
using UnityEngine;

public class textScripts : MonoBehaviour {
	
	public void removeText () {
		renderer.enabled = false;
		iTween.FadeTo(gameObject, iTween.Hash("time",1, "alpha",1));
	}
	
	public void showTextAndRemove (string text) {
		GetComponent<TextMesh>().text = text;
		renderer.enabled = true;
		iTween.FadeTo(gameObject, iTween.Hash("delay",1, "time", 1, "alpha",0, "onComplete", "removeText"));
	}
}
