/*
 * Keeps one persistent AudioSource for interface and game-event sounds. Every Play method does
 * nothing while GameData's Sound setting is off. Short effects use PlayOneShot and can overlap.
 * The gong and explosion replace the source's clip and restart it, so each cuts the other off.
 */
using UnityEngine;

namespace Game
{
	public class SoundManager : MonoBehaviour {
		
		public AudioClip failSound;
		public AudioClip winSound;
		public AudioClip[] hitSounds;
		public AudioClip clickSound;
		public AudioClip gongSound;
		public AudioClip noDamageSound;
		public AudioClip explosionSound;
		
		private static SoundManager instance = null;
		/// <summary>
		/// When no SoundManager is found, a new object carrying one is created, so callers always
		/// get an instance.
		/// </summary>
		public static SoundManager Instance {
			get {
				if(instance == null){
					instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
				}
				if(instance == null){
					GameObject go = new GameObject("SoundManager");
					instance = go.AddComponent(typeof(SoundManager)) as SoundManager;
					Debug.Log("Could not locate an SoundManager object. SoundManager was generated automatically.");	
				}
				return instance;
			}
			private set {}
		}
		
		private AudioSource source;
		
		void Awake () {
			DontDestroyOnLoad(this);
			
			// When a later scene brings its own SoundManager, only the new copy runs Awake, sees
			// more than one, and destroys itself, leaving the persisted one.
			if(FindObjectsOfType(GetType()).Length > 1) {
			    Destroy(gameObject);	
			}
			
			source = GetComponent<AudioSource>();
		}
		
		public void PlayWin () {
			if (GameData.Instance.Sound == true){ source.PlayOneShot(winSound);}			
		}
		
		public void PlayFail () {
			if (GameData.Instance.Sound == true){ source.PlayOneShot(failSound);}				
		}
		
		public void PlayHit () {
			if (GameData.Instance.Sound == true){
				// Integer Random.Range excludes its maximum, so any index from 0 to Length-1 can
				// be chosen.
				int rand = Random.Range(0, hitSounds.Length);
				source.PlayOneShot(hitSounds[rand]);
			}	
		}
		
		public void PlayClick () {
			if (GameData.Instance.Sound == true){ source.PlayOneShot(clickSound);}	
		}
		
		public void PlayNoDamage () {
			if (GameData.Instance.Sound == true){ source.PlayOneShot(noDamageSound);}	
		}
		
		public void PlayGong () {
			if (GameData.Instance.Sound == true){ source.clip = gongSound; source.Play();}	
		}
		
		public void PlayExplosion () {
			if (GameData.Instance.Sound == true){ source.clip = explosionSound; source.Play();}	
		}
	}
}
