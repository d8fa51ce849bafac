/*
 * Drives an enemy archer that aims at the player and fires on its own timer. Start reads HP from
 * Game_Control.Evil_HP, makes the ragdoll kinematic and computes an aim angle toward the object
 * named Archery_Character_AnimPos(Clone). Update eases the arms toward the current aim and force
 * and calls Shout every 1.3 to 2 s. RigOn takes arrow damage and, at zero HP, frees the ragdoll,
 * stops later updates and hits, and asks Game_Control for a new enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Evil_STickman : MonoBehaviour
{
    public GameObject HPObj;
    Rigidbody[] m_rigidbodies;
    [SerializeField] GameObject Left_Hand;
    [SerializeField] GameObject Right_Hand_1;
    [SerializeField] GameObject Right_Hand_2;
    [SerializeField] GameObject Right_Hand_3;
    [SerializeField] GameObject Row_General;
    [SerializeField] GameObject Row_New;
    [SerializeField] GameObject Bow;
    [SerializeField] float Rotation_Hand;
    [SerializeField] float Force_Shot;
    bool Shouting;
    public int HP = 2;
    bool Deadb;
    public float Ang;
    float Shout_Time;
    public float timeShout;
    public int MaxHP;

    public Animator Shout_Anim;
    public SpriteRenderer Shout_Sprite;
    public Sprite Shout_Body;
    public Sprite Shout_Head;

    void Start()
    {
        MaxHP = GameObject.Find("Main Camera").GetComponent<Game_Control>().Evil_HP;
        HP = MaxHP;
        m_rigidbodies = GetComponentsInChildren<Rigidbody>();
        foreach (var Rb in m_rigidbodies)
        {
            Rb.GetComponent<Rigidbody>().isKinematic = true;
        }
        ARchery = GameObject.Find("Archery_Character_AnimPos(Clone)").transform.position;
        // Ang is minus the atan, in degrees, of the height difference (player y + 1) over the x
        // difference. E.g. a player 10 to the left and 2 higher gives atan(-0.2) ≈ -11.3, so Ang ≈
        // 11.3.
        Ang = -Mathf.Atan((ARchery.y + 1 - transform.position.y) / (ARchery.x - transform.position.x)) * Mathf.Rad2Deg;
        // Integer Random.Range excludes its max, so the aim offset is -20 to 19 degrees and the
        // force 50 to 99; the float delay range 0.3 to 1 includes both ends.
        Rotation_Hand = Ang + Random.Range(-20, 20);
        Force_Shot = Random.Range(50, 100);
        timeShout = Random.Range(0.3f, 1f);
    }
    Vector3 ARchery;
    void Update()
    {
        if (!Deadb)
        {
            Vector3 angle_Hand = new Vector3(0, 75, Rotation_Hand);
            // Lerp with 0.03 moves 3% of the remaining rotation each frame, so the arms ease into
            // the new aim at a speed that depends on frame rate.
            Left_Hand.transform.localRotation = Quaternion.Lerp(Left_Hand.transform.localRotation, Quaternion.Euler(angle_Hand), 0.03f);

            angle_Hand = new Vector3(-Rotation_Hand * 0.3f, -100 + Force_Shot * 0.4f, -Rotation_Hand);
            Right_Hand_1.transform.localRotation = Quaternion.Lerp(Right_Hand_1.transform.localRotation, Quaternion.Euler(angle_Hand), 0.03f);

            angle_Hand = new Vector3(Force_Shot * 0.5f, -50 - Force_Shot, 0);
            Right_Hand_2.transform.localRotation = Quaternion.Lerp(Right_Hand_2.transform.localRotation, Quaternion.Euler(angle_Hand), 0.03f);
            Bow.transform.position = Right_Hand_3.transform.position;

            // A shot fires once Shout_Time passes timeShout + 1, so shots come 1.3 to 2 s apart,
            // and then the delay is re-rolled.
            if (Shout_Time > timeShout + 1)
            {
                Shout();
                timeShout = Random.Range(.3f, 1f);
                Shout_Time = 0;
            }
            else
            {
                Shout_Time += Time.deltaTime;
            }
        }
    }
    public void RigOn(int _HP)
    {
        if (!Deadb)
        {
            // Damage equal to the player's body-hit amount, 1 + Force_Arrow, shows the body
            // sprite; any other amount shows the head sprite.
            if (_HP == 1 + GameObject.Find("Archery_Character_AnimPos(Clone)").gameObject.GetComponentInParent<Controller.Character_Control>().Force_Arrow)
            {
                Shout_Sprite.sprite = Shout_Body;
            }
            else
            {
                Shout_Sprite.sprite = Shout_Head;
            }
            Shout_Anim.SetTrigger("Shout");
            HP -= _HP;
            if (HP > 0)
            {
                HPObj.transform.localScale = new Vector3(HPObj.transform.localScale.x, HPObj.transform.localScale.y, HPObj.transform.localScale.z / (HP + _HP) * HP);
            }
            else
            {
                HPObj.transform.localScale = new Vector3(HPObj.transform.localScale.x, HPObj.transform.localScale.y, 0);
            }
            if (HP <= 0)
            {
                // Setting Deadb below blocks later RigOn calls and stops Update, so a dead enemy
                // neither shoots nor takes hits.
                GameObject.Find("Main Camera").GetComponent<Game_Control>().Create_Evil();
                foreach (var Rb in m_rigidbodies)
                {
                    Rb.GetComponent<Rigidbody>().isKinematic = false;
                    Deadb = true;
                }
            }
        }
    }
    GameObject _Row;
    void Shout()
    {
        _Row = Object.Instantiate(Row_New, new Vector3(Row_General.transform.position.x, Row_General.transform.position.y, Row_General.transform.position.z + 0.1f), Row_General.transform.rotation);
        Debug.Log(Force_Shot);
        // Rot gets the current Force_Shot as an argument before the field is re-rolled, so the
        // arrow flies with the force the arms were posed with. The next aim offset is -15 to 14.
        StartCoroutine(Rot(Force_Shot));
        Rotation_Hand = Ang + Random.Range(-15, 15);
        Force_Shot = Random.Range(50, 100);
    }
    IEnumerator Rot(float Force_Shot)
    {
        yield return new WaitForSeconds(0f);
        _Row.GetComponent<Rigidbody>().AddRelativeForce(Vector3.up * Force_Shot / 5, ForceMode.Impulse);
        _Row.GetComponent<Arrow>().IsStartR = true;
    }
    void Rot_Hand(Vector2 P1, Vector2 P2)
    {
        float D_Y = P2.y - P1.y;
        float D_X = P2.x - P1.x;
        Rotation_Hand = -(Mathf.Asin(D_Y / D_X) * 54);
    }
}
