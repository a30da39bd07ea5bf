/*
 * Draws a two-point line from a body part to whatever its joint connects to, updated after each
 * frame's movement. Awake looks for a relative, hinge or fixed joint, in that order, and
 * LateUpdate hides the line once no joint or connected body remains.
 */
using UnityEngine;

namespace Game
{
	public class StickPart : MonoBehaviour {
		
		LineRenderer line;
		Joint2D joint;
		
		public bool breakJointOnDeath = true;
		
		void Awake() {
			line = GetComponent<LineRenderer>();
		
			if(GetComponent<RelativeJoint2D>() != null) {
				joint = GetComponent<RelativeJoint2D>();	
			} else if (GetComponent<HingeJoint2D>() != null) {
				joint = GetComponent<HingeJoint2D>();	
			} else if (GetComponent<FixedJoint2D>() != null) {
				joint = GetComponent<FixedJoint2D>();	
			}
			
			if (line) {
				line.SetVertexCount(2);
				// The width scales with the root's x scale; for example, a root scale of 2 gives a
				// width of 0.62.
				line.SetWidth(0.31f * transform.root.localScale.x, 0.31f * transform.root.localScale.x);
			}
		}	
		
		void LateUpdate () {
			if(line) {
				if(joint && joint.connectedBody) {
					line.SetPosition(0, transform.position);
					line.SetPosition(1, joint.connectedBody.transform.position);
				} else {
					line.enabled = false;
				}
			}
		}
	}
}
