/*
 * Steers an enemy stick figure by adding lift and side forces each physics step. It chases the
 * last living player found in LevelManager.players and tends to hover about three units above
 * them. It detours to a tagged weapon within 8 units while a hand is empty. When spikes exist, a
 * coroutine casts a ray along the velocity every 0.04 s. While spikes are ahead, it supplies axis
 * values that the chase leaves alone.
 */
using System.Collections;
using UnityEngine;

namespace Game
{
    public class EnemyAI : MonoBehaviour
    {
        private Transform playerTarget;
        private Rigidbody2D body;

        public float liftForce = 30f;
        public float moveForce = 15f;

        private float hAxis, vAxis;
        private Vector2 upForce, sideForce;

        private StickMan stickMan;

        private bool SpikesOnLevel;
        private bool SpikesAhead;
        private bool DroppedWeapons;
        private Vector2 WeaponPos;


        private void Start()
        {
            body = GetComponent<Rigidbody2D>();
            stickMan = transform.root.GetComponent<StickMan>();
            // Checked once at start, so spikes added later never start the avoidance coroutine.
            SpikesOnLevel = GameObject.FindGameObjectWithTag("Spikes");

            if (SpikesOnLevel)
                StartCoroutine("AvoidSpikes");
        }

        void FixedUpdate()
        {
            if (LevelManager.Instance.paused || LevelManager.Instance.completed || LevelManager.Instance.active != true)
                return;

            // Each living player overwrites the target, so the last one in the list wins. If none
            // are alive, the previous target is kept.
            foreach (PlayerController player in LevelManager.Instance.players)
                if (player.GetComponentInParent<StickMan>() != null && player.GetComponentInParent<StickMan>().dead == false)
                    playerTarget = player.transform;

            if (stickMan.dead)
                return;

            // While spikes lie ahead, AvoidSpikes steers instead of the chase.
            if (!SpikesAhead)
            if(playerTarget.position.y > transform.position.y + 3f)
                if (Mathf.Abs(playerTarget.position.x - transform.position.x) < 1.5f)
                {
                    // This branch runs when the target is more than 3 units higher and within 1.5
                    // sideways. The slight downward axis holds the enemy while it lines up
                    // horizontally.
                    hAxis = Mathf.Clamp(playerTarget.position.x - transform.position.x, -1f, 1f);
                    vAxis = -0.05f;
                }
                else
                {
                    hAxis = Mathf.Clamp(playerTarget.position.x - transform.position.x, -1f, 1f);
                    // Vertical axis is clamp(dy + 3, 0.1, 1). An enemy 2.5 above the target gets
                    // 0.5, and one 3 or more above gets the minimum lift of 0.1.
                    vAxis = Mathf.Clamp(playerTarget.position.y - transform.position.y + 3, 0.1f, 1f);
                }
            else
                {
                    hAxis = Mathf.Clamp(playerTarget.position.x - transform.position.x, -1f, 1f);
                    vAxis = Mathf.Clamp(playerTarget.position.y - transform.position.y + 3, 0.1f, 1f);
                }

            // Weapon steering runs after all the above, so it overrides even the spike-avoidance
            // axes.
            if (FindWeapons())
                PickupWeapon();

            upForce = vAxis * liftForce * Vector2.up;
            sideForce = hAxis * moveForce * Vector2.right;

            body.AddForce(upForce + sideForce);
        }

        private IEnumerator AvoidSpikes()
        {
            while (!stickMan.dead)
            {
                Vector2 direction = body.velocity.normalized;
                RaycastHit2D Hit = Physics2D.Raycast(transform.position, direction, 12f);

                SpikesAhead = Hit.collider != null && Hit.transform.GetComponent<DamageDealer>() != null && Hit.collider.transform.tag == "Spikes";
                if (SpikesAhead)
                {
                    // Moving straight down with spikes 2 units away gives 2, clamped to 0.6 of
                    // lift. Moving upward gives no lift. The horizontal axis is likewise clamped
                    // to between 0 and 0.2.
                    vAxis = -direction.y * (Hit.point - body.position).magnitude;
                    vAxis = Mathf.Clamp(vAxis, 0f, 0.6f);

                    hAxis = -direction.x * (Hit.point - body.position).magnitude;
                    hAxis = Mathf.Clamp(hAxis, 0f ,0.2f);
                }          
                yield return new WaitForSeconds(0.04f);
            }
        }

        private bool FindWeapons()
        {
            // Only the first object found with the Weapon tag is considered.
            GameObject Wpn = GameObject.FindGameObjectWithTag("Weapon");
            if (Wpn == null)
                return false;

            if (stickMan.L_Weapon == null || stickMan.R_Weapon == null)
            {
                WeaponPos = Wpn.transform.position;
                return true;
            }

            return false;
        }

        private void PickupWeapon()
        {
            // Beyond 8 units FindWeapons still reports a weapon, but the axes stay as the chase
            // set them.
            if (Vector3.Distance(WeaponPos, transform.position) < 8f)
            {
                hAxis = Mathf.Clamp(WeaponPos.x - transform.position.x, -1f, 1f);
                vAxis = Mathf.Clamp(WeaponPos.y - transform.position.y, -1f, 1f);
            }
        }
    }
}
