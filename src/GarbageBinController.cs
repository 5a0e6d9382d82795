/*
 * Drives a garbage bin that a truck collects. When an object named GarbageTruck first enters its
 * trigger, the bin rides on the truck and plays its tipping animation while the truck's arms
 * animate. Once that animation ends, Update detaches the bin, spawns the Garbage prefab below it,
 * and flings the prefab's children and the bin toward a dump-direction marker. It then starts a
 * countdown that FixedUpdate runs until the bin is destroyed, with _triggered, _dumped and _delete
 * keeping each stage to one pass, in that order.
 */
using System;
using UnityEngine;

public class GarbageBinController : MonoBehaviour
{
    public string BinPosition;
    public GameObject Garbage;
    private GameObject _dumpDir;
    private bool _triggered = false;
    private bool _dumped = false;

    private bool _delete = false;
    private float _delTime = 5.0f;

    // Use this for initialization
    void Start()
    {
        // Only "right" and "left" pick a dump-direction marker; any other value leaves _dumpDir
        // null, and Update reads it when the bin dumps.
        if (BinPosition == "right")
        {
            _dumpDir = GameObject.Find("DumpDirection_Right");
        }
        else if (BinPosition == "left")
        {
            _dumpDir = GameObject.Find("DumpDirection_Left");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_dumped && !gameObject.GetComponent<Animation>().isPlaying)
        {
            transform.parent = null;
            GameObject dumped = (GameObject)Instantiate(Garbage, new Vector3(transform.position.x, transform.position.y - 0.5f, transform.position.z), Quaternion.identity);
            foreach (Transform t in dumped.transform)
            {
                t.GetComponent<Rigidbody>().AddForce((_dumpDir.transform.position - transform.position) + t.position + (UnityEngine.Random.insideUnitSphere * 100));
            }

            gameObject.GetComponent<Rigidbody>().isKinematic = false;
            gameObject.GetComponent<Rigidbody>().AddForce((_dumpDir.transform.position - transform.position) * 750);
            _dumped = false;

            _delete = true;
        }
    }

    void FixedUpdate()
    {
        if (_delete)
        {
            // Counts down 0.1 per physics step, so the starting 5.0 lasts about 50 fixed steps;
            // the clamp pins the float at exactly 0, so the equality check below can fire despite
            // rounding.
            _delTime = Mathf.Clamp(_delTime - 0.1f, 0, 5.0f);
            if(_delTime == 0)
            {
                _delete = false;
                Destroy(gameObject);
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (!_triggered)
        {
            if (col.name == "GarbageTruck")
            {
                _triggered = true;
                gameObject.transform.FindChild("Arrow").gameObject.SetActive(false);                
                gameObject.transform.SetParent(col.transform);
                gameObject.transform.position = new Vector3(transform.position.x, transform.position.y, col.transform.position.z);
                gameObject.GetComponent<Animation>()["Garbage"].speed = 2.0f;
                gameObject.GetComponent<Animation>().Play();
                col.transform.GetChild(0).FindChild("TruckArms").GetComponent<Animation>().Stop();
                col.transform.GetChild(0).FindChild("TruckArms").GetComponent<Animation>().Play();
                _dumped = true;
            }
        }
    }
}
