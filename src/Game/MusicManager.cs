/*
 * Plays one background music clip per scene from an object that survives scene loads. Start marks
 * the object to persist and removes a newer duplicate. After each scene load a clip is picked:
 * index 0 for build index 1, otherwise a random index from 1 to 3. The mute state follows
 * GameData's Music setting whenever SetVolume runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
	public class MusicManager : MonoBehaviour {
	
		private static MusicManager instance = null;
		/// <summary>
		/// When no MusicManager is found, a new object carrying one is created, so this getter
		/// never returns null.
		/// </summary>
		public static MusicManager Instance {
			get {
				if(instance == null){
					instance = FindObjectOfType(typeof(MusicManager)) as MusicManager;
				}
				if(instance == null){
					GameObject go = new GameObject("MusicManager");
					instance = go.AddComponent(typeof(MusicManager)) as MusicManager;
					Debug.Log("Could not locate an MusicManager object. MusicManager was generated automatically.");	
				}
				return instance;
			}
			private set {}
		}
		
		public AudioClip[] musicClip;
		private AudioSource source;
		private int curClip;
		private int level;
		
		void OnLevelWasLoaded() {
			
			source = GetComponent<AudioSource>();
			
			level = SceneManager.GetActiveScene().buildIndex;
			if (level == 1) {curClip = 0;}
			else {curClip = Random.Range(1,4);}
			
			SetVolume();
			PlayAudio();
		}
	
		void Start () {
			DontDestroyOnLoad(this);
			
			// A count above one means an older copy already persists, so the newly loaded one
			// destroys itself.
			if(FindObjectsOfType(GetType()).Length > 1) {
			    Destroy(gameObject);	
			}
			
			source = GetComponent<AudioSource>();
			SetVolume();
			PlayAudio();
		}
		
		public void PlayAudio() {
			source.clip = musicClip[curClip];
			source.Play();
		}
		
		public void SetVolume() {
			if (GameData.Instance.Music == true) {
				source.mute = false;
			} else {
				source.mute = true;
			}
		}
	}
}
