/*
 * Breaks a stone in stages when it is hit hard, either by a sudden change in speed measured each
 * frame or by a strong collision. Both paths respond the same way: a sound, a shard effect removed
 * after one second, and a damage count that swaps which Cracked child is visible and destroys the
 * stone once it passes 3.
 */
using UnityEngine;

public class stone : MonoBehaviour {
	
	private int damage; 
	float velocity;
	public float impact_strength;
	public float collision_strength;
	
	public Transform shards;
	
	void Awake () {
		damage = 0;
		rigidbody.useConeFriction = false;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 bottomPoint = transform.TransformPoint( new Vector3(0,-0.2f,0));
		Vector3 relativeVel = rigidbody.GetPointVelocity (bottomPoint);
		float currVel = relativeVel.magnitude;
		// velocity holds last frame's speed, so diff is the change per frame; on the first frame
		// velocity is 0 and diff is the whole speed.
		float diff = Mathf.Abs (currVel - velocity);
		if (diff > impact_strength) {
			audio.pitch = Random.value + 0.5f;
			// Volume and pitch both end up as the excess over the threshold, e.g. impact_strength
			// 2 and diff 3 give 0.5.
			audio.volume = audio.pitch = (diff - impact_strength)/impact_strength;
			if (!AudioListener.pause)
				audio.Play ();
			Transform shardsTransform = (Transform)Instantiate(shards, transform.position, Quaternion.identity);			
			Destroy (shardsTransform.gameObject, 1);	
			damage++;
			if (damage > 3)
				Destroy (transform.gameObject);
			// Damage 1 hides the stone's own renderer in favour of Cracked1; later hits hide the
			// previous Cracked child only if the next one exists.
			if (damage == 1 && transform.Find("Cracked"+damage) != null){
				transform.renderer.enabled = false;
				transform.Find("Cracked"+damage).renderer.enabled = true;
			}else if (transform.Find("Cracked"+damage) != null){					
				transform.Find("Cracked"+(damage-1)).renderer.enabled = false;
				transform.Find("Cracked"+damage).renderer.enabled = true;
			}
		}
		velocity = currVel;
	}
	
	void OnCollisionEnter( Collision col ) {
  		float energyOfImpact = Vector3.Dot( col.contacts[0].normal, col.relativeVelocity ) * rigidbody.mass;	
		if (energyOfImpact > collision_strength) {
			audio.pitch = Random.value + 0.5f;
			audio.volume = audio.pitch = (energyOfImpact - collision_strength)/collision_strength;
			if (!AudioListener.pause)
				audio.Play ();
			Transform shardsTransform = (Transform)Instantiate(shards, transform.position, Quaternion.identity);			
			Destroy (shardsTransform.gameObject, 1);	
			damage++;
			if (damage > 3)
				Destroy (transform.gameObject);
			if (damage == 1 && transform.Find("Cracked"+damage) != null){
				transform.renderer.enabled = false;
				transform.Find("Cracked"+damage).renderer.enabled = true;
			}else if (transform.Find("Cracked"+damage) != null){					
				transform.Find("Cracked"+(damage-1)).renderer.enabled = false;
				transform.Find("Cracked"+damage).renderer.enabled = true;
			}
		}
	}
}
