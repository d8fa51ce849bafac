/*
 * Runs the player archer. It reads unlocked items from PlayerPrefs into arrow damage and maximum
 * HP, poses the arms each frame, and turns a touch drag into a shot. A touch begin records the
 * start point; while the touch is held, drag length sets Force_Shot and drag slope sets
 * Rotation_Hand through Rot_Hand. On touch end, Shout spawns an Arrow and Rot pushes it on a later
 * frame. Arrows call RigOn, which shrinks the HP bar and, on the hit that empties it, frees the
 * ragdoll and calls Game_Control.LoseF after 3 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Controller
{
    public class Character_Control : MonoBehaviour
    {
        public GameObject Tutor;
        public Game_Control GM;
        SoundMeneger SM;
        public GameObject HPObj;
        public int HP;
        [SerializeField] GameObject Left_Hand;
        [SerializeField] GameObject Right_Hand_1;
        [SerializeField] GameObject Right_Hand_2;
        [SerializeField] GameObject Right_Hand_3;
        [SerializeField] GameObject Row_General;
        [SerializeField] GameObject Row_New;
        [SerializeField] GameObject Bow;
        [SerializeField] float Rotation_Hand;
        [SerializeField] float Force_Shot;
        Vector2 Start_POs;
        Vector2 Current_POs;
        Vector2 Fin_Pos;
        public bool ShoutB;
        public float TEst_1;
        public float TEst_2;
        public float TEst_3;
        public bool isCheat;
        public int MaxHP;
        public int Force_Arrow;

        int Left_Angle_z = -30;
        int Right_1_Angle_z = 30;
        int Right_1_Angle_y = -100;
        int Right_2_Angle_y = 30;

        Rigidbody[] m_rigidbodies;
        public Vector3 VK;
        public bool b2;
        bool b;

        private void Start()
        {
            // A Start value of 0 shows the tutorial and sets Time.timeScale to 0, which freezes
            // timed and physics updates until the scale is changed again.
            if (PlayerPrefs.GetInt("Start") == 0)
            {
                GameObject.Find("Main Camera").GetComponent<Game_Control>().TutorialF();
                Time.timeScale = 0;
            }

            // ArrowF and HpF must run before HP = MaxHP, since HpF is what sets MaxHP.
            ArrowF();
            HpF();
            GM = GameObject.Find("Main Camera").GetComponent<Game_Control>();
            SM = GameObject.Find("SoundManager").GetComponent<SoundMeneger>();
            HP = MaxHP;
            // Every child rigidbody starts kinematic, so the ragdoll follows the rig until RigOn
            // frees it at zero HP.
            m_rigidbodies = GetComponentsInChildren<Rigidbody>();
            foreach (var Rb in m_rigidbodies)
            {
                Rb.GetComponent<Rigidbody>().isKinematic = true;
            }
        }
        /// <summary>
        /// Picks the damage bonus from the first of Item_0 to Item_4 whose stored value is 2,
        /// checked in that order, giving 1, 2, 3, 5 or 7, or 0 if none match. E.g. Item_1 and
        /// Item_3 both at 2 gives 2.
        /// </summary>
        void ArrowF()
        {
            if (PlayerPrefs.GetInt("Item_0") == 2)
            {
                Force_Arrow = 1;
            }
            else
            {
                if (PlayerPrefs.GetInt("Item_1") == 2)
                {
                    Force_Arrow = 2;
                }
                else
                {
                    if (PlayerPrefs.GetInt("Item_2") == 2)
                    {
                        Force_Arrow = 3;
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("Item_3") == 2)
                        {
                            Force_Arrow = 5;
                        }
                        else
                        {
                            if (PlayerPrefs.GetInt("Item_4") == 2)
                            {
                                Force_Arrow = 7;
                            }
                            else
                            {
                                Force_Arrow = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same first-match rule for Item_5 to Item_8, giving MaxHP 3, 4, 6 or 8, and 2
        /// when none is at 2.
        /// </summary>
        void HpF()
        {
            if (PlayerPrefs.GetInt("Item_5") == 2)
            {
                MaxHP = 3;
            }
            else
            {
                if (PlayerPrefs.GetInt("Item_6") == 2)
                {
                    MaxHP = 4;
                }
                else
                {
                    if (PlayerPrefs.GetInt("Item_7") == 2)
                    {
                        MaxHP = 6;
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("Item_8") == 2)
                        {
                            MaxHP = 8;
                        }
                        else
                        {
                            MaxHP = 2;
                        }
                    }
                }
            }
        }

        void Update()
        {
            // The bow snaps to the Right_Hand_3 position each frame. The arm rotations below are
            // rebuilt from Rotation_Hand and Force_Shot, which are both 0 when no drag is active.
            Bow.transform.position = Right_Hand_3.transform.position;

            Vector3 angle_Hand = new Vector3(0 - 10, 30 + 15, Left_Angle_z + Rotation_Hand);
            Left_Hand.transform.localRotation = Quaternion.Euler(angle_Hand);
            angle_Hand = new Vector3(Right_1_Angle_z + Rotation_Hand * 0.4f, -125 + Force_Shot, Right_1_Angle_z - Rotation_Hand * 0.6f);
            Right_Hand_1.transform.localRotation = Quaternion.Euler(angle_Hand);
            angle_Hand = new Vector3(0 - Force_Shot * 0.5f, -40 - Force_Shot, 40);
            Right_Hand_2.transform.localRotation = Quaternion.Euler(angle_Hand);

            // Only the first touch is read for its phase, while positions come from
            // Input.mousePosition.
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    if (PlayerPrefs.GetInt("Start") == 0)
                    {
                        GameObject.Find("Main Camera").GetComponent<Game_Control>().TutorialF();
                    }
                    else
                    {
                        SM.Arrow_1F();
                        ShoutB = true;
                        Start_POs = Input.mousePosition;
                        // This 100 does not last: the ShoutB block below runs in the same frame
                        // and replaces it with the drag length, which is 0 at the start point.
                        Force_Shot = 100;
                    }
                }
            }

            if (Input.touchCount > 0)
            {
                // Shout runs before the else branch below zeroes Force_Shot, so it still sees the
                // force from the last held frame. A touch that ends while Start is 0 fires
                // nothing.
                if (Input.GetTouch(0).phase == TouchPhase.Ended && PlayerPrefs.GetInt("Start") == 1)
                {
                    ShoutB = false;
                    Fin_Pos = Input.mousePosition;
                    Shout();
                }
            }
            if (ShoutB)
            {
                Current_POs = Input.mousePosition;
                // Force is the drag length in pixels over 5, e.g. a 300 px drag gives 60. Aiming
                // updates only once the force passes 1, about 5 px of drag.
                Force_Shot = Vector2.Distance(Start_POs, Current_POs) / 5f;
                if (Force_Shot > 1)
                {
                    Rot_Hand(Start_POs, Current_POs);
                }
            }
            else
            {
                Force_Shot = 0;
                Rotation_Hand = 0;
            }
        }
        private void Shout()
        {
            // Force is capped at 100, so the impulse in Rot is at most 100 / 5 = 20.
            if (Force_Shot > 100)
            {
                Force_Shot = 100;
            }
            // Only a horizontal drag of more than 10 px in either direction fires; a tiny or
            // purely vertical drag spawns no arrow.
            if (Start_POs.x - Current_POs.x < -10 || Start_POs.x - Current_POs.x > 10)
            {
                // The arrow spawns 0.1 further along z than Row_General, with its rotation, and
                // takes the item damage bonus.
                _Row = Object.Instantiate(Row_New, new Vector3(Row_General.transform.position.x, Row_General.transform.position.y, Row_General.transform.position.z + 0.1f), Row_General.transform.rotation);
                _Row.GetComponent<Arrow>().Force_Shout = Force_Arrow;
                Debug.Log(Force_Shot);
                StartCoroutine(Rot(Force_Shot));
            }
        }
        GameObject _Row;
        IEnumerator Rot(float Force_Shot)
        {
            // Waiting zero seconds still resumes on a later frame rather than inside this Update.
            yield return new WaitForSeconds(0f);
            // AddRelativeForce uses the arrow's local up, so the launch direction follows the
            // spawn rotation; e.g. Force_Shot 60 gives an impulse of 12.
            _Row.GetComponent<Rigidbody>().AddRelativeForce(Vector3.up * Force_Shot / 5, ForceMode.Impulse);
            _Row.GetComponent<Arrow>().IsStartR = true;
        }
        /// <summary>
        /// Aim angle is Asin of the vertical over horizontal drag, times 54. The ratio is clamped to
        /// -1 to 1, so a steep or vertical drag aims at the limit instead of giving NaN.
        /// </summary>
        void Rot_Hand(Vector2 P1, Vector2 P2)
        {
            float D_Y = P2.y - P1.y;
            float D_X = P2.x - P1.x;
            // E.g. a drag 100 px right and 50 px up gives Asin(0.5) ≈ 0.52 rad, so Rotation_Hand ≈
            // -28.
            Rotation_Hand = -(Mathf.Asin(Mathf.Clamp(D_Y / D_X, -1, 1)) * 54);
        }

        /*Cheat*/
        public void CheatF()
        {
            isCheat = !isCheat;
        }
        /*Cheat*/
        public void RigOn(int _HP)
        {
            // HP can go below zero. The bar's z scale is cut in proportion: e.g. HP 4 hit by 1
            // leaves 3, so z becomes z / 4 * 3, and a hit that reaches zero sets z to 0.
            HP -= _HP;
            if (HP > 0)
            {
                HPObj.transform.localScale = new Vector3(HPObj.transform.localScale.x, HPObj.transform.localScale.y, HPObj.transform.localScale.z / (HP + _HP) * HP);
            }
            else
            {
                HPObj.transform.localScale = new Vector3(HPObj.transform.localScale.x, HPObj.transform.localScale.y, 0);
            }
            // At zero HP the ragdoll goes limp, and LoseF is called 3 seconds later, once: later
            // hits on the fallen body start no more.
            if (HP <= 0 && HP + _HP > 0)
            {
                foreach (var Rb in m_rigidbodies)
                {
                    Rb.GetComponent<Rigidbody>().isKinematic = false;
                }
                StartCoroutine(Show_Lose());
            }
        }
        IEnumerator Show_Lose()
        {
            yield return new WaitForSeconds(3);
            GM.LoseF();
        }

        /// <summary>
        /// Refills HP from MaxHP and resets the bar to the fixed scale (1, 0.8, 0.7), which RigOn
        /// later shrinks along z. The ragdoll rigidbodies are left as they are.
        /// </summary>
        public void Restart_HP()
        {
            HP = MaxHP;
            HPObj.transform.localScale = new Vector3(1, .8f, .7f);
        }
    }
}
