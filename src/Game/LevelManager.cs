/*
 * Tracks whether a level is running, paused, slowed or finished, and ends the round when one side
 * has no living fighters. Start collects the scene's stickmen, controllers, AIs and joysticks,
 * hides second-player objects outside two-player mode, zeroes global gravity and leaves everything
 * inactive. Setting active later enables the controllers and restores gravity. A StickMan's death
 * calls CheckForWin, which recounts survivors and sets isWin before completed, because completed
 * hands isWin to StopGame. Pausing saves the current time scale, so resuming returns to it,
 * including a slowed scale.
 */
using UnityEngine;
using GUI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CnControls;

namespace Game
{
	public class LevelManager : MonoBehaviour {
	
		private static LevelManager instance = null;
		/// <summary>
		/// Lazily finds the first LevelManager in the scene and caches it. It creates nothing, so
		/// it yields null when no LevelManager exists, which is why SoundController tests it.
		/// </summary>
		public static LevelManager Instance {
			get {
				if(instance == null){
					instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;
				}
				return instance;
			}
			private set {}
		}
		
		public UIPanel pausePanel;
		public UIPanel resultPanel;
		public GameObject endTextPrefab;
		
		public Camera mainCamera;
	
		/// <summary>
		/// PlayerSpawner increments playersAlive as heroes appear, and CheckForWin resets it and
		/// recounts it from scratch.
		/// </summary>
		internal int playersAlive;
		internal int enemiesAlive;
		
		bool Active = false;
		bool Paused = false;
		bool Completed = false;
		bool IsWin = false;
		bool SlowMo = false;
						
		private float curTimeScale = 1;		
		
		private Canvas canvas;
		internal StickMan[] stickmen;
		internal PlayerController[] players;
		internal EnemyAI[] enemies;
		internal SimpleJoystick[] joysticks;
		
		#region Properties

		public bool active {
			get {
				return Active;	
			}
			set {
				Active = value;
				// Turning the level on lifts the zero gravity set in Start, but only when gravity
				// is still exactly zero, so any other nonzero value is left alone.
				SetControllersStatus(Active);
				
				if (Active && Physics2D.gravity == Vector2.zero)
					Physics2D.gravity = new Vector2(0, -9.81f);
			}
		}
			
		public bool paused {
			get {
				return Paused;	
			}
			set {
				Paused = value;
				
				if (Paused)
					PauseGame();
				else
					ResumeGame();
			}
		}
				
		public bool completed {
			get { 
				return Completed;	
			}
			set {
				// Only the change to completed stops the game, so a second report adds no second
				// end text.
				bool stop = value && !Completed;
				Completed = value;
				
				if (stop) 
					StopGame(isWin);
			}
		}

		public bool slowMoOn {
			get {
				return SlowMo;	
			}
			set {
				SlowMo = value;
				
				// While the level is active, slow motion turns the controllers off and ending it
				// turns them back on; while inactive, only the flag changes.
				if (active)				
					SetControllersStatus(!SlowMo);					
			}
		}		
		
		public bool isWin {
			get { 
				return IsWin;	   
			}
			set {
				IsWin = value;
			}
		}
		
		#endregion
		
		
	
		void Start () {
			
			canvas = FindObjectOfType<Canvas>();
			
			stickmen = FindObjectsOfType<StickMan>();
			players = FindObjectsOfType<PlayerController>();
			enemies = FindObjectsOfType<EnemyAI>();
			joysticks = FindObjectsOfType<SimpleJoystick>();
			
			Physics2D.gravity = Vector2.zero; //global gravity is 0, due to zero gravity in movement
			
			// Outside two-player mode, only joysticks flagged for the second player are hidden;
			// the first player's stay visible.
			foreach(SimpleJoystick joystick in joysticks) {
				if(joystick.secondPlayer){
					joystick.gameObject.SetActive(GameData.Instance.TwoPlayersMode);
				}
			}
			
			foreach(PlayerController player in players) {
				if(player.secondPlayer){
					player.transform.root.gameObject.SetActive(GameData.Instance.TwoPlayersMode);
				}
			}
			
			// Level number is the build index minus the count of non-level scenes. For example,
			// build index 7 with 5 such scenes gives 2.
			switch (SceneManager.GetActiveScene().buildIndex - GameData.Instance.nonLevelScenes) {
				case 2: Debug.Log("Level2"); break;
				case 10: Debug.Log("Level10"); break;
				case 24: Debug.Log("Level24"); break;
			}
			
			// Going through the properties runs their side effects: active=false disables every
			// controller, paused=false runs ResumeGame and sets the time scale to the stored value
			// (1 before any pause), and completed=false clears the flag without stopping anything.
			active = false;
			paused = false;
			completed = false;	
		}
				
		
		void PauseGame () {
			// Storing the scale before zeroing it keeps slow motion across a pause; for example, a
			// scale of 0.3 is 0.3 again after resuming.
			curTimeScale = Time.timeScale;
			Time.timeScale = 0;
			pausePanel.Show();
		}
		
		void ResumeGame () {
			Time.timeScale = curTimeScale;
		}
		
		void StopGame (bool isWin) {
			foreach(SimpleJoystick joystick in joysticks) {
				joystick.gameObject.SetActive(false);
			}
			
			// The end text is centred on the canvas by zeroing its anchored position after
			// parenting.
			GameObject endText = Instantiate(endTextPrefab);
			endText.transform.SetParent(canvas.transform);
			RectTransform rect = endText.transform as RectTransform;
			rect.anchoredPosition = Vector2.zero;
		}
		
		public void CheckForWin () {
			
			enemiesAlive = 0;
			playersAlive = 0;
			
			// Refetching picks up objects spawned or destroyed since Start; a stickman that died
			// in the last five seconds is still found, which is why the dead flag is checked.
			stickmen = FindObjectsOfType<StickMan>();
			players = FindObjectsOfType<PlayerController>();
			enemies = FindObjectsOfType<EnemyAI>();
		
			// Single-player and endless rounds count fighters by side; in endless mode only the
			// loss of every player ends the round.
			if((!GameData.Instance.TwoPlayersMode)||(GameData.Instance.EndlessMode)) {
				
				foreach(StickMan sm in stickmen) {
					if ((!sm.enemy)&&(!sm.dead))
						playersAlive++;
					if ((sm.enemy)&&(!sm.dead))
						enemiesAlive++;
				}
		
				// For example, one living player and zero living enemies outside endless mode
				// gives a win, while zero living players is a loss whatever the enemy count.
				if (playersAlive == 0) {
					isWin = false;
					completed = true;	
					active = false;
					
				} else if (enemiesAlive == 0 && !GameData.Instance.EndlessMode) {
					isWin = true;	
					completed = true;
					active = false;
				}
			} else {
				
				// In two-player versus play, the result is from the first player's side: the
				// second player's death is a win, and the first player's is a loss.
				foreach(PlayerController pc in players) {
					if((pc.secondPlayer) && (pc.transform.root.GetComponent<StickMan>().dead)) {
						isWin = true;	
						completed = true;
						active = false;
					} else if((!pc.secondPlayer) && (pc.transform.root.GetComponent<StickMan>().dead)) {
						isWin = false;	
						completed = true;
						active = false;
					}
				}
				
			}
		}
		
		private void SetControllersStatus(bool Status) {
			foreach(PlayerController pc in players) {
				pc.enabled = Status;
			}
			
			foreach(EnemyAI ai in enemies) {
				// The test skips EnemyAI components whose objects have been destroyed, because
				// Unity's overloaded bool check treats them as false.
				if(ai) {
					ai.enabled = Status;
				}
			}
		}
	}
}
