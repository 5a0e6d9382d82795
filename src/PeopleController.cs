/*
 * Walks this object back and forth between WalkPositions[0] and WalkPositions[1] on a curved path,
 * taking WalkingTime seconds per leg. Each frame the position is rebuilt from the time since the
 * leg started, and the rotation eases toward the leg's end rotation. On arrival the object snaps
 * to the end point, takes a fixed rotation, restarts the timer and flips _forward.
 */
using UnityEngine;

public class PeopleController : MonoBehaviour
{
    private float _startTime;

    public GameObject[] WalkPositions;
    public GameObject ReverseRotationStart;
    public GameObject ReverseRotationEnd;

    private bool _forward = true;

    private const float WalkingTime = 5.0f;

    // Use this for initialization
    void Start()
    {
        _startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (_forward)
        {
            // The arc's centre is the midpoint of the two points pushed 14 units down; slerping
            // the endpoints' offsets from that centre bends the path up into an arch instead of a
            // straight line.
            Vector3 center = (WalkPositions[0].transform.position + WalkPositions[1].transform.position) * 0.5F;
            center -= new Vector3(0, 14, 0);
            Vector3 riseRelCenter = WalkPositions[0].transform.position - center;
            Vector3 setRelCenter = WalkPositions[1].transform.position - center;
            // Example: 2.5 s into a leg gives 0.5, halfway along the arc; Vector3.Slerp clamps
            // values above 1, so the walker holds at the end point.
            float fracComplete = (Time.time - _startTime) / WalkingTime;
            transform.position = Vector3.Slerp(riseRelCenter, setRelCenter, fracComplete);
            transform.position += center;
            transform.rotation = Quaternion.Lerp(transform.rotation, WalkPositions[1].transform.rotation, Time.deltaTime / 3);

            if(Vector3.Distance(transform.position, WalkPositions[1].transform.position) < 0.1f)
            {
                transform.position = WalkPositions[1].transform.position;
                transform.rotation = ReverseRotationEnd.transform.rotation;
                _startTime = Time.time;
                _forward = false;
            }
        }
        else
        {
            Vector3 center = (WalkPositions[1].transform.position + WalkPositions[0].transform.position) * 0.5F;
            center -= new Vector3(0, 14, 0);
            Vector3 riseRelCenter = WalkPositions[1].transform.position - center;
            Vector3 setRelCenter = WalkPositions[0].transform.position - center;
            float fracComplete = (Time.time - _startTime) / WalkingTime;
            transform.position = Vector3.Slerp(riseRelCenter, setRelCenter, fracComplete);
            transform.position += center;
            transform.rotation = Quaternion.Lerp(transform.rotation, ReverseRotationStart.transform.rotation, Time.deltaTime / 3);

            if (Vector3.Distance(transform.position, WalkPositions[0].transform.position) < 0.1f)
            {
                transform.position = WalkPositions[0].transform.position;
                transform.rotation = WalkPositions[0].transform.rotation;
                _startTime = Time.time;
                _forward = true;
            }
        }
    }
}
