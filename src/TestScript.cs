/*
 * Each left-button press spawns a Row_New copy 0.1 units past Row_General along z, with the same
 * rotation, and makes it the current _Row. Release pushes that copy and flags its Arrow component
 * to start. _Row must be assigned before the first frame because Update reads it right away.
 */
using UnityEngine;

public class TestScript : MonoBehaviour
{

    public GameObject Row_General;
    public GameObject Row_New;

    public GameObject _Row;

    public Vector3 VK;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        VK = _Row.transform.rotation.eulerAngles;


        if (Input.GetMouseButtonDown(0))
        {
            _Row = Instantiate(Row_New, new Vector3(Row_General.transform.position.x, Row_General.transform.position.y, Row_General.transform.position.z + 0.1f), Row_General.transform.rotation);
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Vector3.up * 1 / 5 uses vector division, giving (0, 0.2, 0), so a single 0.2 impulse
            // along the copy's own up axis.
            _Row.GetComponent<Rigidbody>().AddRelativeForce(Vector3.up * 1 / 5, ForceMode.Impulse);

            _Row.GetComponent<Arrow>().IsStartR = true;

        }
    }
}
