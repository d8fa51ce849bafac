/*
 * Controls one arrow from launch to impact. The shooter spawns it, pushes it and sets IsStartR,
 * and from then on the arrow turns to face its velocity each physics step. Its collider stays off
 * for 0.2 s, and the object is destroyed 5 s after Start whatever happens. On its first collision
 * with anything not tagged arrow, it sticks to the hit object, plays a sound and damages a Player
 * or Evil ragdoll found among that object's parents. Head hits cost one more point than body hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Arrow : MonoBehaviour
{
    SoundMeneger SM;

    Rigidbody rb;
    bool Collis;
    bool Shout;
    /// <summary>
    /// Extra damage added to every hit. The player's Shout copies Force_Arrow into it, a value from
    /// 0 to 7.
    /// </summary>
    public int Force_Shout;
    /// <summary>
    /// The shooter sets this only after the launch impulse, so turning toward the velocity starts
    /// once the arrow is moving.
    /// </summary>
    public bool IsStartR;

    void Start()
    {
        SM = GameObject.Find("SoundManager").GetComponent<SoundMeneger>();
        StartCoroutine(Life_Time());
        StartCoroutine(Start_Col());
        rb = gameObject.GetComponent<Rigidbody>();
        // The collider starts off and Start_Col turns it on after 0.2 s, so the arrow cannot
        // collide while it is still near its spawn point.
        GetComponent<CapsuleCollider>().enabled = false;
    }
    IEnumerator Start_Col()
    {
        yield return new WaitForSeconds(0.2f);
        GetComponent<CapsuleCollider>().enabled = true;
    }
    IEnumerator Life_Time()
    {
        yield return new WaitForSeconds(5);
        Destroy(gameObject);   
    }
    private void FixedUpdate()
    {
        if (!Collis)
        {
            if (IsStartR)
            {
                gameObject.transform.rotation = Quaternion.LookRotation(rb.velocity);
            }
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        // Hits on other arrows are ignored, and Shout lets only the first remaining hit take
        // effect.
        if (collision.gameObject.tag != "arrow")
        {
            if (!Shout)
            {
                Shout = true;
                SM.Arrow_2F();
                // The arrow is frozen, its collider disabled and it is parented to the hit object,
                // so it stays stuck and moves with that body part. Collis stops the in-flight
                // rotation.
                Collis = true;
                GetComponent<Rigidbody>().isKinematic = true;
                GetComponent<CapsuleCollider>().enabled = false;
                gameObject.transform.parent = collision.gameObject.transform;
                Collider[] colliders;
                // Head hits cost 2 + Force_Shout, and any tag other than Head or Block costs 1 +
                // Force_Shout; e.g. Force_Shout 5 gives 7 or 6. Block hits deal no damage.
                if (collision.gameObject.tag == "Head")
                {
                    // GetComponentsInParent includes the hit object itself, and RigOn and the push
                    // run once for each collider in that chain tagged Player.
                    colliders = collision.gameObject.GetComponentsInParent<Collider>();
                    {
                        foreach (var Col in colliders)
                        {
                            if (Col.gameObject.tag == "Player")
                            {
                                collision.gameObject.GetComponentInParent<Controller.Character_Control>().RigOn(2 + Force_Shout);
                                collision.gameObject.GetComponent<Rigidbody>().AddForce(rb.velocity * 100);
                            }
                        }
                    }
                }   
                else
                {
                    if (collision.gameObject.tag != "Block")
                    {
                        colliders = collision.gameObject.GetComponentsInParent<Collider>();
                        {
                            foreach (var Col in colliders)
                            {
                                if (Col.gameObject.tag == "Player")
                                {
                                    collision.gameObject.GetComponentInParent<Controller.Character_Control>().RigOn(1 + Force_Shout);
                                    collision.gameObject.GetComponent<Rigidbody>().AddForce(rb.velocity * 100);
                                }
                            }
                        }
                    }
                    else
                    {
                        GetComponent<Rigidbody>().isKinematic = true;
                    }
                }
                
                // The same split repeats for Evil-tagged parents, so every hit checks both kinds
                // of target and damages whichever ragdoll owns the collider.
                if (collision.gameObject.tag == "Head")
                {
                    colliders = collision.gameObject.GetComponentsInParent<Collider>();
                    {
                        foreach (var Col in colliders)
                        {
                            if (Col.gameObject.tag == "Evil")
                            {
                                collision.gameObject.GetComponentInParent<Evil_STickman>().RigOn(2 + Force_Shout);
                                collision.gameObject.GetComponent<Rigidbody>().AddForce(rb.velocity * 100);
                            }
                        }
                    }
                }
                else
                {
                    if (collision.gameObject.tag != "Block")
                    {
                        colliders = collision.gameObject.GetComponentsInParent<Collider>();
                        {
                            foreach (var Col in colliders)
                            {
                                if (Col.gameObject.tag == "Evil")
                                {
                                    collision.gameObject.GetComponentInParent<Evil_STickman>().RigOn(1 + Force_Shout);
                                    collision.gameObject.GetComponent<Rigidbody>().AddForce(rb.velocity * 100);
                                }
                            }
                        }
                    }
                    else
                    {
                        GetComponent<Rigidbody>().isKinematic = true;
                    }
                }
            }
        }
    }
}
