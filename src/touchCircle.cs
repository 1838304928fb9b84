using UnityEngine;

public class touchCircle : MonoBehaviour {	
	
	/// <summary>
	/// Grows and shrinks endlessly; the shrink undoes the grow, so the scale stays the same each cycle.
	/// </summary>
	public void growCircle () {		
		iTween.ScaleBy(gameObject, iTween.Hash("x",1.2f,"y",1.2f,"time", 1.0f, "oncomplete", "shrinkCircle"));
    }
	
	public void shrinkCircle () {		
		iTween.ScaleBy(gameObject, iTween.Hash("x",1/1.2f,"y",1/1.2f,"time",1.0f, "oncomplete", "growCircle"));
    }
}
