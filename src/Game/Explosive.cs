/*
 * A bomb that explodes when it touches a living player's part while the level is active. It spawns
 * an explosion effect and sound, then checks every rigidbody with a StickPart within 4 units whose
 * tag differs from rootTag. Each of those gets blood. Living fighters' parts take 25 damage, and
 * dead fighters' parts get a falloff push. Finally it points the camera at the hit and destroys
 * itself.
 */
using System.Collections;
using UnityEngine;

namespace Game
{
    public class Explosive : MonoBehaviour
    {
        public float explosionPower = 10f;
        public float explosionRadius = 2f;

        public GameObject bloodParticlesPrefab;
        public GameObject explosionPrefab;

        /// <summary>
        /// Parts with this tag are skipped by the blast.
        /// </summary>
        internal string rootTag;
        internal bool activated = false;

        private Rigidbody2D coll_rbody;
        private GameObject explosion;
        private Vector2 hitPoint;
        private DamageReceiver coll_dmgr;
        private Camera2DFollow cam_script;
        private Transform coll_tform;

        void Start()
        {
            cam_script = FindObjectOfType<Camera2DFollow>();
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            if (!LevelManager.Instance.active)
                return;

            hitPoint = coll.contacts[0].point;
            coll_tform = coll.transform;
            coll_rbody = coll_tform.GetComponent<Rigidbody2D>();
            coll_dmgr = coll_tform.GetComponent<DamageReceiver>();

            // The player-tagged collider is expected to have a StickMan at its root.
            if (coll_tform.CompareTag("Player") && !coll_tform.root.GetComponent<StickMan>().dead)
                Explode(this.transform.position, explosionRadius);
        }

        private void Explode(Vector3 center, float radius)
        {
            //Instantiate an explosive particles on the explosion
            GameObject curExplosion = Instantiate(explosionPrefab, transform.position + new Vector3(0f, 0f, -0.1f), bloodParticlesPrefab.transform.rotation);
            Destroy(curExplosion, 1f);
            SoundManager.Instance.PlayExplosion();

            //Find all objects that have a rigidbody, and calculate the explosion force and direction on each
            Rigidbody2D[] rigidbodies = (Rigidbody2D[])FindObjectsOfType(typeof(Rigidbody2D));
            foreach (Rigidbody2D other in rigidbodies)
                if (Vector2.Distance(other.transform.position, transform.position) < 4f && other.transform.tag != rootTag && other.transform.GetComponent<StickPart>() != null)
                {
                    GameObject blood = Instantiate(bloodParticlesPrefab, other.transform.position + new Vector3(0f, 0f, -0.1f), bloodParticlesPrefab.transform.rotation);
                    // Blood is parented to the collided transform, so it follows that object, not
                    // the part it spawned on.
                    blood.transform.SetParent(coll_tform);
                    Destroy(blood, 2f);

                    if (!other.transform.root.GetComponent<StickMan>().dead)
                    {
                        if (other.GetComponent<DamageReceiver>() != null)
                            other.GetComponent<DamageReceiver>().ReceiveDamage(25f);
                    }
                    else
                    {
                        // Dead parts are made non-kinematic so the force below can move them.
                        other.isKinematic = false;
                        AddExplosionForce(other, explosionPower, center, radius);
                    }
                }

            cam_script.hitPosition = hitPoint;
            Destroy(this.gameObject);
        }

        public static void AddExplosionForce(Rigidbody2D body, float expForce, Vector3 expPosition, float expRadius)
        {
            Vector3 dir = body.transform.position - expPosition;
            // Falloff is linear: with radius 2, a body 0.5 away gets 1 - 0.25 = 0.75, so power 10
            // gives a force of 7.5.
            float calc = 1 - (dir.magnitude / expRadius);
            if (calc <= 0)
                calc = 0;

            body.AddForce(dir.normalized * expForce * calc);
        }

        private IEnumerator SlowMo(float Length, float Scale)
        {
            LevelManager.Instance.slowMoOn = true;
            if (!GameData.Instance.TwoPlayersMode)
                cam_script.ZoomIn = true;
            Time.timeScale = Scale;
            yield return new WaitForSeconds(Length);
            Time.timeScale = 1f;
            cam_script.ZoomIn = false;
            LevelManager.Instance.slowMoOn = false;
        }
    }
}
