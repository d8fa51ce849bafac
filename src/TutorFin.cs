using UnityEngine;

public class TutorFin : MonoBehaviour
{

    public bool _TutorFin;


    private Animator Anim;

    // Start is called before the first frame update
    void Start()
    {
        Anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // This is true only while layer 0's current state is named "1", so it drops back to false
        // once that state is left.
        _TutorFin = Anim.GetCurrentAnimatorStateInfo(0).IsName("1");
    }
}
