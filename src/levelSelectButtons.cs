/*
 * Stores one level number, written by setLevel and read back by getLevel.
 */
using UnityEngine;

public class levelSelectButtons : MonoBehaviour {
    
    /// <summary>
    /// Holds 0 until setLevel is first called.
    /// </summary>
    int levelToLoad; 

    public void setLevel(int level) { 
        levelToLoad = level;
    }

    public int getLevel() {
        return levelToLoad;
    }
}
