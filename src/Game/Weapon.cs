/*
 * Lets a weapon be held by a StickMan arm or lie loose and be picked up. Setting picked to false
 * drops it: damage is turned off, collisions with the former holder return, the hinge is released
 * and the tag becomes Weapon. A loose weapon that has been down for about a second attaches to an
 * empty arm it touches. That arm must belong to a live StickMan with a different tag, and pickup
 * turns damage back on and ignores collisions with the new holder. Other non-wall contacts are
 * ignored until the next pickup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class Weapon : MonoBehaviour
    {
        private bool _Picked = false;
        public Vector2 Pos;
        public Vector2 Anchor;
        public bool composite;
        /// <summary>
        /// Seconds since the last drop. It is held at 0 every frame while picked.
        /// </summary>
        private float droppedTime;
        private Rigidbody2D body;
        private Transform tform;
        private Transform coll_tform;
        private HingeJoint2D joint;
        /// <summary>
        /// Colliders this weapon ignored while loose, turned back on at the next pickup.
        /// </summary>
        private List<Collider2D> ignoredColls;
        Collider2D[] colliders;

        /// <summary>
        /// The setter acts only on false; setting true just records the flag.
        /// </summary>
        public bool picked
        {
            get { return _Picked; }
            set
            {
                _Picked = value;
                if (_Picked == false)
                {
                    transform.GetComponent<DamageDealer>().active = false;
                    // This must run before SetParent(null) below, while tform.root is still the
                    // holder. Afterwards the root would be the weapon itself. Composite parts get
                    // theirs back in the loop below.
                    colliders = tform.root.GetComponentsInChildren<Collider2D>();
                    foreach (var i in colliders)
                    {
                        // Restores collision between the weapon's main collider and every collider
                        // under the old holder.
                        Physics2D.IgnoreCollision(i, tform.GetComponent<Collider2D>(), false);
                    }
                    // Composite parts are retagged, disarmed and allowed to hit the old holder
                    // again, while still ignoring the weapon's main collider.
                    if (composite)
                    {
                        Transform[] wpTforms = GetComponentsInChildren<Transform>();
                        foreach (var j in wpTforms)
                        {
                            j.tag = "Weapon";
                            if (j.GetComponent<DamageDealer>()!=null) j.GetComponent<DamageDealer>().active = false;
                            if (j.GetComponent<Collider2D>() != null)
                            {
                                foreach (var i in colliders)
                                    Physics2D.IgnoreCollision(i, j.GetComponent<Collider2D>(), false);
                                Physics2D.IgnoreCollision(j.GetComponent<Collider2D>(), tform.GetComponent<Collider2D>(), true);
                            }
                        }
                    }
                    // The hinge is disconnected and disabled before unparenting, so nothing joins
                    // the weapon to the arm once it is loose.
                    transform.GetComponent<HingeJoint2D>().connectedBody = null;
                    transform.GetComponent<HingeJoint2D>().enabled = false;
                    this.transform.SetParent(null);
                    transform.tag = "Weapon";
                }
            }
        }

        void Start()
        {
            ignoredColls = new List<Collider2D>();
            tform = transform;
            body = GetComponent<Rigidbody2D>();
            joint = GetComponent<HingeJoint2D>();
            // tform must already be cached when picked is later set to false, because that path
            // reads it.
            picked = true;
        }

        void Update()
        {
            if (picked == false)
            {
                // Pickup below needs more than 0.99 seconds of this, so a weapon dropped this
                // moment cannot be grabbed again at once.
                droppedTime += Time.deltaTime;
            }
            else droppedTime = 0f;
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            coll_tform = coll.transform;
            // Walls never cause a pickup and are never added to the ignored list.
            if (picked == false && coll_tform.tag != "Wall")
            {
                // Only an object whose name contains Arm, that holds no Weapon, whose tag differs
                // from the weapon's and whose root has a StickMan can pick it up. Any other
                // contact is ignored from then on.
                if (coll_tform.name.Contains("Arm") && 
                    coll_tform.GetComponentInChildren<Weapon>() == null &&
                    tform.tag != coll_tform.tag && coll_tform.root.GetComponent<StickMan>()!=null)
                {
                    // If the arm qualifies but the weapon has been loose 0.99 seconds or less, or
                    // the StickMan is dead, nothing happens and the contact is not ignored.
                    if (droppedTime>0.99f && (coll_tform.root.GetComponent<StickMan>().dead==false))
                    {
                        tform.tag = coll_tform.tag;
                        picked = true;
                        coll_tform.GetComponentInParent<StickMan>().PickUp(this, coll_tform);
                        // Parenting here makes tform.root the new holder, which the collider loops
                        // below depend on.
                        tform.SetParent(coll_tform);
                        if (composite)
                        {
                            Transform[] wpTforms = GetComponentsInChildren<Transform>();
                            foreach (var j in wpTforms)
                            {
                                j.tag = coll_tform.tag;
                                if (j.GetComponent<DamageDealer>() != null) j.GetComponent<DamageDealer>().active = true;
                                colliders = tform.root.GetComponentsInChildren<Collider2D>();
                                if (j.GetComponent<Collider2D>() != null)
                                {
                                    Physics2D.IgnoreCollision(j.GetComponent<Collider2D>(), tform.GetComponent<Collider2D>(), true);
                                    foreach (var k in colliders)
                                    {
                                        Physics2D.IgnoreCollision(k, j.GetComponent<Collider2D>(), true);
                                    }
                                }
                            }
                        }
                        // Contacts ignored while loose can collide with the held weapon again.
                        if (ignoredColls.Count > 0)
                        {
                            foreach (var item in ignoredColls)
                                Physics2D.IgnoreCollision(tform.GetComponent<Collider2D>(), item, false);
                            ignoredColls.Clear();
                        }
                        // Moves the body to the arm's Pos offset in world space and zeroes its
                        // local rotation. The hinge then joins at Anchor, with the connected
                        // anchor at the arm's origin.
                        body.MovePosition(coll_tform.TransformPoint(Pos));
                        tform.localRotation = Quaternion.identity;
                        joint.connectedBody = coll_tform.GetComponent<Rigidbody2D>();
                        joint.anchor = Anchor; joint.connectedAnchor = Vector2.zero;
                        joint.enabled = true;
                        // Every collider under the new holder ignores the weapon's main collider,
                        // so the weapon and its wielder do not collide.
                        colliders = tform.root.GetComponentsInChildren<Collider2D>();
                        foreach (var i in colliders)
                        {
                            Physics2D.IgnoreCollision(i, tform.GetComponent<Collider2D>(), true);
                        }
                        transform.GetComponent<DamageDealer>().active = true;
                    }
                }
                else IgnoreCollision(coll.collider);
            }
        }

        /// <summary>
        /// Each collider is recorded once and its collision with this weapon's main collider is
        /// turned off.
        /// </summary>
        private void IgnoreCollision(Collider2D ignored)
        {
            if (ignoredColls.Contains(ignored) == false)
            {
                ignoredColls.Add(ignored);
            }
            Physics2D.IgnoreCollision(tform.GetComponent<Collider2D>(), ignored, true);
        }
    }
}
