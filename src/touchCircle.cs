using UnityEngine;

public class touchCircle : MonoBehaviour {	
	
	/// <summary>
	/// Grows and shrinks endlessly; 1.2 × 0.835 = 1.002, so the scale creeps up each cycle.
	/// </summary>
	public void growCircle () {		
		iTween.ScaleBy(gameObject, iTween.Hash("x",1.2f,"y",1.2f,"time", 1.0f, "oncomplete", "shrinkCircle"));
    }
	
	public void shrinkCircle () {		
		iTween.ScaleBy(gameObject, iTween.Hash("x",.835f,"y",.835f,"time",1.0f, "oncomplete", "growCircle"));
    }
}
