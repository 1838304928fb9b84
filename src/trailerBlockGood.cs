/*
 * Plays a scripted eye sequence on the Eyes child: each eyeQueue row holds a wait in seconds and
 * an eye code, and after the wait the eyes blink for blinkTime before showing the texture that
 * code selects.
 */
using UnityEngine;

public class trailerBlockGood : MonoBehaviour {
	
	float blinkTime = 0.1f;
	float waitTime;
	float[,] eyeQueue = new float[,]{{2, 0},  {4, 0}};	
	string nextEyes;
	int curQueue;
	
	void Awake () {
		waitTime = Time.time + eyeQueue[curQueue,0];
		nextEyes = string.Empty;
	}
	
	void Update () {		
		// Each row waits, blinks and looks once; a waitTime of -1 means the queue is done.
		if (Time.time > waitTime && waitTime >= 0 && curQueue < eyeQueue.GetLength(0)) {
			// An empty nextEyes means the blink is due; otherwise the blink has finished. Row {2,
			// 0} blinks at 2 s and shows eye_normal at 2.1 s.
			if (nextEyes.Equals(string.Empty)) {
				transform.Find("Eyes").renderer.material.mainTexture = (Texture2D)Resources.Load("eye_blink");				
				float eyeCode = eyeQueue[curQueue,1];
				if (eyeCode > 3)
					nextEyes = "eye_up";
				else if (eyeCode > 2)
					nextEyes = "eye_down";
				else if (eyeCode > 1)
					nextEyes = "eye_left";
				else if (eyeCode > 0)
					nextEyes = "eye_right";
				else
					nextEyes = "eye_normal";
				waitTime = Time.time + blinkTime;
			}
			else {				
				transform.Find("Eyes").renderer.material.mainTexture = (Texture2D)Resources.Load(nextEyes);				
				if (curQueue < eyeQueue.GetLength(0) - 1) {
					curQueue++;					
					waitTime = Time.time + eyeQueue[curQueue, 0];	
				}
				else
					waitTime = -1;
				nextEyes = string.Empty;
			}
		}
	}
}
