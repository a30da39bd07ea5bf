/*
 * Resolves contacts between a weapon or body part and other colliders. Contacts with the same tag,
 * walls, weapons or dead fighters are ignored, as are contacts while this dealer is inactive.
 * Otherwise a DamageReceiver takes damage scaled by body part, with blood, sound and hit text, or
 * only sparks when it is armored against bare arms. Both bodies are then pushed apart, and slow
 * motion starts if a player is involved. After each hit, a coroutine switches off the dealer and
 * the receiver for 0.2 s, and Update keeps every dealer off once the level is completed.
 */
using System.Collections;
using UnityEngine;
using GUI;

namespace Game
{
    public class DamageDealer : MonoBehaviour
    {
        /// <summary>
        /// The first four members line up with DamageReceiver.elements, so casts between the two
        /// enums match head to head. Members from spikes on count as steel arms.
        /// </summary>
        public enum elements
        {
            head,
            torso,
            hand,
            leg,
            stick,
            nunchaku,
            spikes,
            saw,
            axe,
            lightsaber
        }

        public elements damager_type;

        public float hitPower = 30f;
        public bool active = true;

        public GameObject hitParticlesPrefab;
        public GameObject bloodParticlesPrefab;
        public GameObject hitTextPrefab;

        private float damage_koef;
        private float force = 45f;

        /// <summary>
        /// Indexed by the receiver's body part: with hitPower 30, a head takes 30 and a torso, hand
        /// or leg takes 15.
        /// </summary>
        private float[] damage_koefs = {1.0f, 0.5f, 0.5f, 0.5f};
        /// <summary>
        /// Indexed by damager_type, with head and torso both reading Butt, so a torso striking an
        /// arm shows "Arm Butt".
        /// </summary>
        private string[] parts_hits = {"Butt", "Butt", "Punch", "Kick", "Stick", "Nunchaku", "Spikes", "Saw", "Axe", "Lightsaber"};
        private string[] parts_names = {"Head", "Body", "Arm", "Leg"};

        private Vector2 screenPoint;

        private Camera cam;
        private Camera2DFollow cam_script;
        private EnemyAI ai_script;

        private string hitString;

        private Transform tform;
        private Transform coll_tform;
        private Rigidbody2D rbody;
        private Rigidbody2D coll_rbody;
        private DamageReceiver coll_dmgr;
        private DamageDealer coll_dmgd;
    

        private void Start()
        {
			tform = transform;         

			rbody = tform.GetComponent<Rigidbody2D>();
			cam_script = FindObjectOfType<Camera2DFollow>();	
			cam = cam_script.GetComponent<Camera>();
        }


        private void Update()
        {
            // This runs every frame, so it also cancels any reactivation made by IgnoreCollision
            // after completion.
            if (LevelManager.Instance.completed)
                active = false;
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            coll_tform = coll.transform;
            coll_rbody = coll.transform.GetComponent<Rigidbody2D>();
            coll_dmgr = coll_tform.GetComponent<DamageReceiver>();
            coll_dmgd = coll_tform.GetComponent<DamageDealer>();

            // The first contact point places every effect and sets the push direction below.
            Vector2 contactPos = coll.contacts[0].point;

            // These contacts return before anything else runs, so they get no push and no slow
            // motion either.
            if (tform.tag == coll_tform.tag || coll_tform.tag == "Wall" || coll_tform.tag == "Weapon" || !active)
                return;

            // If either fighter's root StickMan is dead, nothing happens.
            if (coll_tform.root != null && coll_tform.root.GetComponent<StickMan>() != null)
            {
                if (coll_tform.root.GetComponent<StickMan>().dead)
                    return;

                if (tform.root.GetComponent<StickMan>() != null && tform.root.GetComponent<StickMan>().dead)
                    return;
            }

            // A lightsaber meeting a lightsaber sparks and plays the clash sound, and the rest of
            // the method still runs.
            if (damager_type == elements.lightsaber && coll_dmgd != null && coll_dmgd.damager_type == damager_type)
            {
                GameObject hitParticles = Instantiate(hitParticlesPrefab, contactPos, Quaternion.FromToRotation(Vector3.up, coll.contacts[0].normal));
                Destroy(hitParticles, 1f);
                SoundManager.Instance.PlayNoDamage();
            }

            if (coll_dmgr != null && coll_dmgr.active)
            {
                // Types below spikes are body parts, stick and nunchaku. These only spark on
                // receivers marked onlyForSteelArms.
                if (damager_type < elements.spikes && coll_dmgr.onlyForSteelArms)
                {
                    GameObject hitParticles = Instantiate(hitParticlesPrefab, contactPos, Quaternion.FromToRotation(Vector3.up, coll.contacts[0].normal));
                    Destroy(hitParticles, 1f);
                    SoundManager.Instance.PlayNoDamage();
                }
                else
                {
                    coll_dmgr.ReceiveDamage(hitPower * damage_koefs[(int)coll_dmgr.body_part]);
                    GameObject bloodParticles = Instantiate(bloodParticlesPrefab, contactPos, Quaternion.identity);
                    Destroy(bloodParticles, 1);
                    SoundManager.Instance.PlayHit();

                    if (hitTextPrefab)
                    {
                        // A head striking a head gives "Head Bounce". The enum cast works because
                        // head is 0 in both enums.
                        if (coll_dmgr.body_part == (DamageReceiver.elements)damager_type && damager_type == elements.head)
                            hitString = "Head Bounce";
                        else
                            hitString = parts_names[(int)coll_dmgr.body_part] + " " + parts_hits[(int)damager_type];

                        ShowHitText(contactPos, hitString);
                    }

                    // Without this pause, a contact that stays touching could count as several
                    // hits.
                    StartCoroutine(IgnoreCollision(coll_dmgr, 0.2f));
                }
            }

            if (coll_dmgd != null && coll_dmgd.active && coll_dmgd.damager_type == elements.stick)
            {
                GameObject hitParticles = Instantiate(hitParticlesPrefab, contactPos, Quaternion.FromToRotation(Vector3.up, coll.contacts[0].normal));
                Destroy(hitParticles, 1f);
                SoundManager.Instance.PlayNoDamage();
            }

            if (coll_rbody != null)
            {
                // Pushes the struck body away from the contact point with an impulse of 45.
                Vector2 hitDirection = (coll_rbody.position - contactPos).normalized;
                coll_rbody.AddForceAtPosition(hitDirection * force, contactPos, ForceMode2D.Impulse);
            }

            if (rbody != null)
            {
                Vector2 contactDirection = (rbody.position - contactPos).normalized;
                // A dealer that carries a Weapon component gets no recoil of its own.
                if (tform.GetComponent<Weapon>() == null)
                    rbody.AddForceAtPosition(contactDirection * force, contactPos, ForceMode2D.Impulse);
            }

            if (tform.tag == "Player" || coll_tform.tag == "Player")
            {
                cam_script.hitPosition = contactPos;
                // WaitForSeconds runs on scaled time, so a pause of 0.3 at scale 0.35 lasts about
                // 0.86 s of real time.
                StartCoroutine(SlowMo(0.3f, 0.35f));
            }

        }

        private void ShowHitText(Vector2 Pos, string Text)
        {
            GameObject hitText = Instantiate(hitTextPrefab);
            hitText.GetComponent<Popup>().collisionPoint = Pos;
            hitText.GetComponent<Popup>().popupString = Text;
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

        /// <summary>
        /// Spikes and saws stay active so they can keep hurting other parts. After the wait, each
        /// side turns back on only if its root StickMan exists and is alive, so a dead fighter's
        /// parts stay off.
        /// </summary>
        private IEnumerator IgnoreCollision(DamageReceiver DmgRec, float Length)
        {
            DmgRec.active = false;
            if (damager_type != elements.spikes && damager_type != elements.saw)
                active = false;
            yield return new WaitForSeconds(Length);
            if (transform.root.GetComponent<StickMan>() != null && transform.root.GetComponent<StickMan>().dead != true)
                active = true;
            if (DmgRec.transform.root.GetComponent<StickMan>() != null && DmgRec.transform.root.GetComponent<StickMan>().dead != true)
                DmgRec.active = true;
        }
    }
}
