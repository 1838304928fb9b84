/*
 * Breaks a glass object when either the change in its speed at a point below its centre between
 * frames, or a collision's impact along the contact normal, exceeds a threshold. It then plays a
 * randomly pitched sound, spawns shards that are removed after one second, and hides itself before
 * being destroyed.
 */
using UnityEngine;

public class glass : MonoBehaviour {
	
	public float impact_strength;
	public float collision_strength;
	public Transform shards;
	private float velocity;
	
	void Awake(){
		rigidbody.useConeFriction=false;
	}
	
	void Update(){
		Vector3 point=transform.TransformPoint(new Vector3(0,-0.2f,0));
		float vel=rigidbody.GetPointVelocity(point).magnitude;
		
		// A sudden speed jump breaks it, for example 5 to 1 with impact_strength 3; the renderer
		// check stops a repeat break.
		if ((Mathf.Abs(vel-velocity)>impact_strength)&&transform.renderer.enabled){
			audio.pitch=Random.value+0.5f;
			audio.volume=(audio.pitch=Random.value*1.3f+0.7f);
			if (!AudioListener.pause) audio.Play();
			
			Transform s;
			s=(Transform) Instantiate(shards,transform.position,Quaternion.identity);
			Destroy(s.gameObject,1f);
			// Hiding it and disabling its collider leave the sound playing until the object is
			// destroyed two seconds later.
			transform.renderer.enabled=false;
			transform.collider.enabled=false;
			Destroy(transform.gameObject,2);
		}
		velocity=vel;
	}
	
	void OnCollisionEnter(Collision col){
		// Relative speed along the contact normal times mass: 3 m/s with mass 2 gives 6.
		float impact=Vector3.Dot(col.contacts[0].normal,col.relativeVelocity)*rigidbody.mass;
		if ((impact>collision_strength)&&transform.renderer.enabled){
			audio.pitch=Random.value+0.5f;
			audio.volume=(audio.pitch=Random.value*1.3f+0.7f);
			if (!AudioListener.pause) audio.Play();
			
			Transform s;
			s=(Transform) Instantiate(shards,transform.position,Quaternion.identity);
			Destroy(s.gameObject,1f);
			transform.renderer.enabled=false;
			transform.collider.enabled=false;
			Destroy(transform.gameObject,2);
		}
	}
}
