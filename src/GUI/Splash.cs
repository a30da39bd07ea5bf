/*
 * Component with an empty Start, so it has no runtime effect.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
 
namespace GUI {
    public class Splash : MonoBehaviour {
		
	void Start () {
	}
 

	}
}
