/*
 * Plays the assigned clip on this object's Animation component at start.
 */
using UnityEngine;

public class AnimationUI : MonoBehaviour
{
    public AnimationClip AC;

    void Start()
    {
        GetComponent<Animation>().Play(AC.name);
    }

    void Update()
    {
        
    }
}
