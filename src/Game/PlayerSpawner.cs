/*
 * Spawns the hero chosen for player one or two from the pool at the spawner's position during
 * Awake, links it to an HP bar and the level's player count, and then arms it. GameData's p1Hero
 * and p2Hero index heroPrefabs, and p1Weapon and p2Weapon index weaponPrefabs, where 0 means no
 * weapon. Every child transform of the hero, and of a composite weapon, takes the spawner's tag.
 */
using UnityEngine;
using GUI;

namespace Game
{
	public class PlayerSpawner : MonoBehaviour {
		
		public GameObject[] heroPrefabs;
		public GameObject[] weaponPrefabs;
		
		public HPIndicator HPBar;
		public bool secondPlayer;
		
		Transform[] parts;
		
		GameObject playerObj;
		GameObject weaponObj;
		
		void Awake () {
			
			if(!secondPlayer) {
				playerObj = SimplePool.Spawn(heroPrefabs[GameData.Instance.p1Hero],transform.position,Quaternion.identity);
            } else {
				playerObj = SimplePool.Spawn(heroPrefabs[GameData.Instance.p2Hero],transform.position,Quaternion.identity);
			}
			
			playerObj.GetComponent<StickMan>()._hpIndicator = HPBar;
			playerObj.GetComponent<StickMan>().spawned = true;
			playerObj.GetComponentInChildren<PlayerController>().secondPlayer = secondPlayer;
			// This count is only provisional, because CheckForWin resets it and recomputes it from
			// the stickmen in the scene.
			LevelManager.Instance.playersAlive++;
			
			parts = playerObj.transform.GetComponentsInChildren<Transform>();
			foreach(Transform part in parts){
				part.tag = transform.tag;
			}
			
			if ((GameData.Instance.p1Weapon>0)&&(!secondPlayer)){
				SpawnWeapon(GameData.Instance.p1Weapon, false);
			} else if ((GameData.Instance.p2Weapon>0)&&(secondPlayer)){
				// Player two holds the weapon in the left hand except in endless mode, and player
				// one always uses the right hand.
				SpawnWeapon(GameData.Instance.p2Weapon, !GameData.Instance.EndlessMode);
			}
		}
		
		void SpawnWeapon(int WeaponID, bool InLeftHand){
			parts = playerObj.transform.GetComponentsInChildren<Transform>();
			
			foreach(Transform part in parts) {
				// Because && binds tighter than ||, this matches L_Arm for a left-hand weapon or
				// R_Arm for a right-hand one; break stops after the first matching arm.
				if((InLeftHand)&&(part.name == "L_Arm") || (!InLeftHand)&&(part.name == "R_Arm")){
					weaponObj = SimplePool.Spawn(weaponPrefabs[WeaponID],part.position,
						weaponPrefabs[WeaponID].transform.rotation); //spawn weapon
					
					weaponObj.GetComponent<Weapon>().picked = true;
					weaponObj.transform.tag = transform.tag; //set spawner tag
					if (weaponObj.GetComponent<Weapon>().composite){
						Transform[] partstemp = weaponObj.GetComponentsInChildren<Transform>();
						foreach(Transform parttemp in partstemp) {
							parttemp.tag = transform.tag; //if weapon composite, it should choose parent tag
						}
					}
					
					weaponObj.transform.SetParent(part); //set weapon as the child of arm
					weaponObj.transform.localScale = Vector3.one;
					weaponObj.transform.localPosition = weaponObj.GetComponent<Weapon>().Pos;
					// The hinge ties the weapon to the arm's Rigidbody2D so it swings with the arm
					// around the Weapon's Anchor; the local position is set after parenting, so
					// Pos is relative to the arm.
					weaponObj.GetComponent<HingeJoint2D>().connectedBody = part.GetComponent<Rigidbody2D>(); //connect weapon to the stickman
					weaponObj.GetComponent<HingeJoint2D>().anchor = weaponObj.GetComponent<Weapon>().Anchor;
					// Recording the weapon on the StickMan lets Hit drop it later through
					// DropWeapons.
					if (InLeftHand){
						playerObj.GetComponent<StickMan>().L_Weapon = weaponObj.GetComponent<Weapon>(); //set L_Weapon variable
					} else{
						playerObj.GetComponent<StickMan>().R_Weapon = weaponObj.GetComponent<Weapon>(); //set R_Weapon variable
					}
					break;
				}
			}
		}
	}
}
