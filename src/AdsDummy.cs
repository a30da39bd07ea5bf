/*
 * Keeps one AdsDummy component alive across scene loads. The Instance getter returns a cached or
 * found copy, or creates a new GameObject to hold one, and a copy enabled while another exists
 * destroys its own GameObject.
 */
using UnityEngine;

public class AdsDummy : MonoBehaviour {

    private static AdsDummy instance = null;
    public static AdsDummy Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(AdsDummy)) as AdsDummy;
            }
            if (instance == null)
            {
                GameObject obj = new GameObject("AdsDummy");
                instance = obj.AddComponent(typeof(AdsDummy)) as AdsDummy;
                Debug.Log("Could not locate an AdsDummy object. AdsDummy was generated automatically.");
            }
            return instance;
        }

        private set { }
    }
    
	void OnEnable () {
		DontDestroyOnLoad(this);
		// Every copy marks itself persistent first; if more than one AdsDummy then exists, this
		// object is destroyed.
		if (FindObjectsOfType(GetType()).Length>1) {
			Destroy(gameObject);
		}
	}
}
