using UnityEngine;
using GUI;
using Game;

namespace Game
{
	/// <summary>
	/// Root of a fighter: owns HP, death, colouring and held weapons. Death breaks the body apart
	/// and triggers a win check.
	/// </summary>
	public class StickMan : MonoBehaviour {
				
		public HPIndicator _hpIndicator;
		
		#region Properties
		
		public float maxHP = 100;
		public float curhp {
			get {
				return CurHP;
			}
			set {
				CurHP = value;
				
				// HP is clamped at 0. Every set at or below 0 sets dead again, which reruns
				// DestroyMan.
				if (CurHP <= 0) {
					CurHP = 0;	
					dead = true;
				}
				if (_hpIndicator) {
					// The indicator takes a 0..1 fraction. For example, 25 of 100 HP gives 0.25.
					_hpIndicator.hpvalue = CurHP / maxHP;
				}
			}
		}
		public bool dead {
			get {
				return Dead;
			}
			set {
				Dead = value;
				
				// Setting dead to false does nothing, and the parts are not joined again.
				if (Dead)
                    DestroyMan();					
			}
		}
		
		#endregion
		
		#region Colorizing
		
		public Color colorOnDark;
		public Color colorOnWhite;
		private Color colorizeColor;
		public bool colorizeHead = false;
		public bool colorizeBody = false;
		
		private Component[] childrens;
	
		#endregion
		
		
		#region Weaponry
		public Weapon L_Weapon;
		public Weapon R_Weapon;
		
		#endregion
						
		bool Dead = false;
				
		internal bool enemy = false; //enemy or playable character
		internal bool spawned = false; //is stickman spawned on level
		
		private float CurHP;
		
		void Awake () {
			childrens = GetComponentsInChildren<Component>();
			
			if (GameData.Instance.backgroundStyle == 0) {
				colorizeColor = colorOnDark;
			} else {
				colorizeColor = colorOnWhite;
			}
						
			foreach (Component curComponent in childrens) {
				// The side is decided by the last controller component found. Without one, the
				// stickman counts as a player.
				if (curComponent.GetType() == typeof(PlayerController)) {
					enemy = false;
				} else if (curComponent.GetType() == typeof(EnemyAI)) {
					enemy = true;	
				}
				
				// Unless colorizeHead is set, head components are not coloured.
				bool skipColor = !colorizeHead && curComponent.transform.name.Contains("Head");
				
				if (colorizeBody && !skipColor && curComponent.transform.GetComponent<StickPart>() != null) {
					if (curComponent.GetType() == typeof(SpriteRenderer)) { //body colorizing
						curComponent.transform.GetComponent<SpriteRenderer>().color = colorizeColor;
					}
					if (curComponent.GetType() == typeof(LineRenderer)) { //line colorizing
						curComponent.transform.GetComponent<LineRenderer>().SetColors(colorizeColor, colorizeColor);
					}
				}
				
				if (curComponent is Collider2D){
					if (L_Weapon != null){
						Physics2D.IgnoreCollision(curComponent.GetComponent<Collider2D>(), L_Weapon.transform.GetComponent<Collider2D>(), true); //if collider is of picked weapon, do not count collision with any other stickman body part
					}
					if (R_Weapon != null){
						Physics2D.IgnoreCollision(curComponent.GetComponent<Collider2D>(), R_Weapon.transform.GetComponent<Collider2D>(), true); //if collider is of picked weapon, do not count collision with any other stickman body part
					}
				}
				if (curComponent.GetType() == typeof(Rigidbody2D)) {
					// Masses scale with the root's x scale. For example, 1 kg at scale 1.5 becomes
					// 1.5 kg.
					curComponent.transform.GetComponent<Rigidbody2D>().mass = curComponent.transform.GetComponent<Rigidbody2D>().mass * transform.localScale.x;
				}
			}
			
		}
				
		void Start () {
			if (_hpIndicator) {
				_hpIndicator.color = colorizeColor;
			}
			curhp = maxHP;
		}
		
		public void Hit(float damage) {
			// Any hit, even for zero damage, drops both held weapons.
			curhp -= damage;
			DropWeapons();
		}
		
		void DestroyMan () {
            childrens = GetComponentsInChildren<Component>();
			
			foreach (Component curComponent in childrens) {
				// Exact type comparison, so subclasses of these types are not matched.
				if (curComponent.GetType() == typeof(DamageReceiver)) { //disable DamageReceiver if it exist
					curComponent.transform.GetComponent<DamageReceiver>().active = false;
				}
				if (curComponent.GetType() == typeof(DamageDealer)) { //disable DamageDealer if it exist
					curComponent.transform.GetComponent<DamageDealer>().active = false;
				}
				if (curComponent.GetType() == typeof(EnemyAI)) { //disable Enemy AI
					curComponent.transform.GetComponent<EnemyAI>().enabled = false;
				}
				if (curComponent.GetType() == typeof(Weapon)) { //drop weapon
					curComponent.transform.SetParent(null);
				}
				if (curComponent as StickPart) {
					StickPart stickPart = curComponent.GetComponent<StickPart>();
					if (stickPart.breakJointOnDeath) {
						if(stickPart.transform.GetComponent<LineRenderer>()) {
						    stickPart.transform.GetComponent<LineRenderer>().enabled = false; //remove line rendered between parts of body
						}
					    if(stickPart.transform.GetComponent<Joint2D>()) {
						    stickPart.transform.GetComponent<Joint2D>().enabled = false; //remove joint
					    }
						if(stickPart.transform.GetComponent<Rigidbody2D>()) {
							// Each breakable part with a body gets an impulse of 40 away from the
							// root, applied at the root's position. A part sitting exactly on the
							// root gets no push.
							curComponent.transform.GetComponent<Rigidbody2D>().AddForceAtPosition(((curComponent.transform.position - transform.position).normalized) * 40, transform.position, ForceMode2D.Impulse);
						}
					}
				}
			}
			// The body stays as debris for 5 seconds. Until then, CheckForWin relies on the dead
			// flag.
			Destroy(gameObject, 5); //destroy after 5 seconds
			LevelManager.Instance.CheckForWin();
		}
		
		public void PickUp(Weapon weapon, Transform Arm) { //Set current weapon in arm
			// Arms named anything other than R_Arm or L_Arm are ignored.
			if(Arm.name == "R_Arm") {
				R_Weapon = weapon;
			} else if (Arm.name == "L_Arm") {
				L_Weapon = weapon;
			}
		}
		
		void DropWeapons() {
			if (L_Weapon != null){ //check if stickman holds weapon in L hand
				L_Weapon.picked = false; //drop it
				L_Weapon = null; //and set L_Weapon to null
			}
			if (R_Weapon != null){ //check if stickman holds weapon in R hand
				R_Weapon.picked = false; //drop it
				R_Weapon = null; //and set R_Weapon to null
			}
		}
		
		void Despawn () {
			SimplePool.Despawn(gameObject);
		}
	}
}
