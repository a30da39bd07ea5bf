/*
 * Turns one player's stick input into forces on a body part's Rigidbody2D every physics step.
 * secondPlayer chooses the P1 or P2 axis name prefix in Start. No force is applied once the root
 * StickMan is dead or while active is false.
 */
using CnControls;
using UnityEngine;

namespace Game
{
	public class PlayerController : MonoBehaviour {
		
		Rigidbody2D body;
		
		public float liftForce = 30;
		public float moveForce = 15;
		
		float hAxis;
		float vAxis;
		
		Vector2 upForce;
		Vector2 sideForce;
		
		public bool secondPlayer;
		string playerStringAxis;
		
		public bool active = true;
		
		StickMan stickman;


		// Use this for initialization
		void Start () {
			
			body = GetComponent<Rigidbody2D>();
			
			stickman = transform.root.GetComponent<StickMan>();
			
			if (secondPlayer){
				playerStringAxis = "P2";
			} else {
				playerStringAxis = "P1";
			}
			
		}
		
		// Update is called once per frame
		void FixedUpdate () {
			
			if(stickman.dead)
				return;
			
			if (active) {
				
				hAxis = CnInputManager.GetAxis(playerStringAxis + "Horizontal");
				vAxis = CnInputManager.GetAxis(playerStringAxis + "Vertical");
				
				// Axis values below 0.1 in magnitude count as no input on that axis.
				if(Mathf.Abs(vAxis) < 0.1f) {
					upForce = Vector2.zero;
				} else {
					upForce = vAxis * liftForce * Vector2.up; 
				}
					
				// Downward force is capped; for example, with liftForce 30 and vAxis -0.5 the
				// force is -15, which is below -6, so it becomes a fixed (0, -0.2) push.
				if(upForce.y < -0.2f * liftForce) {
					upForce = new Vector2(0, -0.2f);	
				}
				
				if(Mathf.Abs(hAxis) < 0.1f) {
					sideForce = Vector2.zero;
				} else {
					sideForce = hAxis * moveForce * Vector2.right;
				}
				
				body.AddForce(upForce + sideForce);
			}
		}
	}
}
