/*
 * Drives the in-game booster buttons for heal, extra weapon and power-up. Start places the panel
 * on the side away from the joystick and shows each button only when its saved count is nonzero.
 * Each click handler finds the player's StickMan and applies the effect. It then decrements that
 * booster in GameData, saves, and hides the button. The power-up raises unarmed hit power for ten
 * seconds, and a scheduled Invoke then resets it.
 */
using UnityEngine;
using Game;
using UnityEngine.UI;

namespace GUI
{
    public class BoostersPanel : MonoBehaviour
    {
        public GameObject healParticlesPrefab;
        public GameObject powerParticlesPrefab;
        public GameObject[] weaponPrefabs;
        private Button[] boosterButtons;
        private PlayerController playerC;
        private StickMan playerS;
        private Transform[] parts;
        private DamageDealer[] DmgDealers;
        private GameObject[] powerUpParticles;
        private GameObject weaponObj;

        void Start()
        {
            SetPosition();
            // Index 0 is heal, 1 is weapon and 2 is power, both here and in the click handlers, so
            // the order of the child buttons must match.
            boosterButtons = GetComponentsInChildren<Button>();
            boosterButtons[0].gameObject.SetActive(GameData.Instance.healBoosters == 0 ? false : true);
            boosterButtons[1].gameObject.SetActive(GameData.Instance.weaponBoosters == 0 ? false : true);
            boosterButtons[2].gameObject.SetActive(GameData.Instance.powerBoosters == 0 ? false : true);
        }

        void SetPosition()
        {
            // With joyOnLeft false the panel is anchored to the middle of the left edge and moved
            // 48 units inward. With it true, it is anchored to the right edge and moved -48 units.
            if (!GameData.Instance.joyOnLeft)
            {
                GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0.5f);
                GetComponent<RectTransform>().anchorMax = new Vector2(0f, 0.5f);
                RectTransform rt = (RectTransform)transform;
                rt.anchoredPosition = new Vector3(48, 0, 0);
            }
            else
            {
                GetComponent<RectTransform>().anchorMin = new Vector2(1f, 0.5f);
                GetComponent<RectTransform>().anchorMax = new Vector2(1f, 0.5f);
                RectTransform rt = (RectTransform)transform;
                rt.anchoredPosition = new Vector3(-48, 0, 0);
            }
        }

        public void onHealClick()
        {
            if (GameData.Instance.healBoosters > 0)
            {
                // The player is resolved at click time. StickMan is taken from the
                // PlayerController's own object or one of its parents.
                playerC = FindObjectOfType<PlayerController>();
                playerS = playerC.GetComponentInParent<StickMan>();
                // At full health nothing happens and the booster is not spent.
                if (playerS.curhp == playerS.maxHP)
                    return;
                if (playerS != null && playerS.dead == false)
                {
                    HealPlayer();
                    GameData.Instance.healBoosters--;
                    GameData.Instance.SaveGame();
                    boosterButtons[0].gameObject.SetActive(false);
                }
            }
        }

        public void onWeaponClick()
        {
            if (GameData.Instance.weaponBoosters > 0)
            {
                // The upper bound is exclusive, so with 3 prefabs id is 0, 1 or 2.
                int id = Random.Range(0, weaponPrefabs.Length);
                playerC = FindObjectOfType<PlayerController>();
                playerS = playerC.GetComponentInParent<StickMan>();
                if (playerS != null && playerS.dead == false)
                {
                    // The right hand is filled first, then the left. With both hands armed the
                    // method returns without spending the booster.
                    if (playerS.R_Weapon == null)
                    {
                        SpawnWeapon(id, false);
                    }
                    else
                    if (playerS.L_Weapon == null)
                    {
                        SpawnWeapon(id, true);
                    }
                    else return;
                    GameData.Instance.weaponBoosters--;
                    GameData.Instance.SaveGame();
                    boosterButtons[1].gameObject.SetActive(false);
                }
            }
        }

        public void onPowerUpClick()
        {
            if (GameData.Instance.powerBoosters > 0)
            {
                playerC = FindObjectOfType<PlayerController>();
                playerS = playerC.GetComponentInParent<StickMan>();
                if (playerS != null && playerS.dead == false)
                {
                    PowerUp();
                    GameData.Instance.powerBoosters--;
                    GameData.Instance.SaveGame();
                    boosterButtons[2].gameObject.SetActive(false);
                }
            }
        }

        void HealPlayer()
        {
            // Restores HP to the maximum. The particles are parented to the player so they follow
            // it, and they are destroyed after 2 seconds.
            playerS.curhp = playerS.maxHP;
            GameObject healParticles = Instantiate(healParticlesPrefab, playerC.transform.position, Quaternion.identity);
            healParticles.transform.SetParent(playerC.transform);
            Destroy(healParticles, 2f);
        }

        void PowerUp()
        {
            // Only DamageDealers without a Weapon component are boosted to 50. Each one gets a
            // particle effect offset -0.1 on local z that is destroyed after 10 seconds, the same
            // delay as the reset below.
            DmgDealers = playerS.GetComponentsInChildren<DamageDealer>();
            int i = 0;
            foreach (var item in DmgDealers)
            {
                if (item.transform.GetComponent<Weapon>() == null)
                {
                    item.hitPower = 50f;
                    powerUpParticles = new GameObject[DmgDealers.Length];
                    powerUpParticles[i] = Instantiate(powerParticlesPrefab, item.transform.position, Quaternion.identity);
                    powerUpParticles[i].transform.SetParent(item.transform);
                    powerUpParticles[i].transform.localPosition = new Vector3(0, 0, -0.1f);
                    Destroy(powerUpParticles[i], 10f);
                    i++;
                }
            }
            // Invoke finds SetNormalPower by its name, so renaming that method silently stops the
            // reset.
            Invoke("SetNormalPower", 10f);
        }

        void SetNormalPower()
        {
            // Dealers are fetched again at reset time, and every one without a Weapon component
            // goes back to 25.
            DmgDealers = playerS.GetComponentsInChildren<DamageDealer>();
            foreach (var item in DmgDealers)
            {
                if (item.transform.GetComponent<Weapon>() == null)
                {
                    item.hitPower = 25f;
                }
            }
        }

        void SpawnWeapon(int WeaponID, bool InLeftHand)
        {
            // Walks the whole player hierarchy for the child named R_Arm or L_Arm. The break means
            // only the first match gets a weapon.
            parts = playerS.transform.GetComponentsInChildren<Transform>();
            foreach (Transform item in parts)
            {
                if ((InLeftHand && item.name == "L_Arm" || !InLeftHand && item.name == "R_Arm"))
                {
                    // The spawned weapon takes the player's tag, and composite weapons retag every
                    // child. Weapon compares these tags when an arm touches a loose weapon.
                    weaponObj = SimplePool.Spawn(weaponPrefabs[WeaponID], item.position, Quaternion.identity);
                    weaponObj.transform.tag = playerS.transform.tag;
                    if (weaponObj.GetComponent<Weapon>().composite)
                    {
                        Transform[] wpTforms = weaponObj.GetComponentsInChildren<Transform>();
                        foreach (var j in wpTforms)
                        {
                            j.tag = playerS.transform.tag;
                        }
                    }
                    // After parenting, local scale is reset and the weapon sits at its own Pos
                    // offset. Its hinge joins the arm's Rigidbody2D at its Anchor. The StickMan
                    // hand slot is filled last, so later clicks see that hand as taken.
                    weaponObj.transform.SetParent(item);
                    weaponObj.transform.localScale = Vector3.one;
                    weaponObj.transform.localPosition = weaponObj.GetComponent<Weapon>().Pos;
                    weaponObj.GetComponent<HingeJoint2D>().connectedBody = item.GetComponent<Rigidbody2D>();
                    weaponObj.GetComponent<HingeJoint2D>().anchor = weaponObj.GetComponent<Weapon>().Anchor;
                    if (InLeftHand) playerS.L_Weapon = weaponObj.GetComponent<Weapon>();
                    else playerS.R_Weapon = weaponObj.GetComponent<Weapon>();
                    break;
                }
            }
        }
    }
}
