/*
 * Plays an object's own sounds through one AudioSource: a looping idle clip, hit and friction
 * clips on fast contact, and an activation clip on request. All clips share that source, so a
 * collision clip starts only when nothing is playing, and Update restarts the idle loop once the
 * source falls silent. Every frame, mute follows the global Sound setting, the level's pause state
 * and idleEnabled.
 */
using UnityEngine;
using GUI;
using Game;

namespace Game
{
	public class SoundController : MonoBehaviour {
		
		public AudioClip idleSound;
		public AudioClip hitSound;
		public AudioClip frictionSound;
		public AudioClip activationSound;
		
		AudioSource audioComponent;
	
		Rigidbody2D body;
		
		public float hitVelocity = 1;
		
		public bool randomPitch = true;
	
		internal bool idleEnabled = true;
		
		void Start () {
			audioComponent = GetComponent<AudioSource>();
			// The random pitch falls between 0.8 and 1.0, so copies of the same object sound
			// slightly different.
			if (randomPitch){audioComponent.pitch = Random.value * 0.2f + 0.8f;}
			if(GetComponent<Rigidbody2D>() != null){
				body = GetComponent<Rigidbody2D>();
			}
		}
		
		void OnCollisionEnter2D(Collision2D coll) {
			if ((hitSound)&&(GameData.Instance.Sound)){
				// Either speed above hitVelocity or a spin above 20 degrees per second counts as a
				// hit; the object's Rigidbody2D is read once in Start.
				if(body.velocity.magnitude > hitVelocity || body.angularVelocity > 20) {
					audioComponent.clip = hitSound;
					audioComponent.loop = false;
					if(!audioComponent.isPlaying){
						audioComponent.Play();
					}
				}
			}
		}
		
		void OnCollisionStay2D(Collision2D coll) {
			if ((frictionSound)&&(GameData.Instance.Sound)){
				if(body.velocity.magnitude > hitVelocity || body.angularVelocity > 20) {
					audioComponent.clip = frictionSound;
					audioComponent.loop = false;
					if(!audioComponent.isPlaying){
						audioComponent.Play();
					}
				}
			}
		}
		
		public void Activate() {
			if ((activationSound)&&(GameData.Instance.Sound)) {
				audioComponent.mute = false;
				audioComponent.clip = activationSound;
				audioComponent.loop = false;
				audioComponent.Play();
			}
		}
		
		void Update() {
			
			if (GameData.Instance.Sound){
				if ((idleSound)&&(idleEnabled)&&(!audioComponent.isPlaying)){
					audioComponent.clip = idleSound;
					audioComponent.loop = true;
					audioComponent.Play();
				}
				
				// The pause check runs before the idleEnabled check, so an object whose idle loop
				// is disabled stays muted even while the game is running.
				if (LevelManager.Instance) {
					if (LevelManager.Instance.paused ) {
						audioComponent.mute = true;
					} else {
						audioComponent.mute = false;
					}
				}
				
				if((idleSound)&&(!idleEnabled)) {
					audioComponent.mute = true;
				}
			} else {
				audioComponent.mute = true;
			}
		}
	}
}
