using UnityEngine;

/// <summary>
/// One of the twelve slices of the round world. It stands RotPosition x 30 degrees around the
/// world's axis, and holds a garbage bin on one side with Fluffy the cat on the other.
/// </summary>
public class WorldSliceController : MonoBehaviour
{
    // 0 is the slice in front of the truck, 11 the one furthest back
    public int RotPosition;
    public bool SpawnTrash, ClearScene;

    public GameObject GarbageBin;
    public GameObject Fluffy;

    private GameObject _bin;
    private int _shownPosition = -1;

    // Use this for initialization
    void Start()
    {
        TakePlace();

        // The slice in front of the truck at the start gets no bin, so the first bin the truck
        // meets is the one of the slice at position 1.
        if (RotPosition != 0)
        {
            SpawnGarbageBin();
        }
    }

    // Update is called once per frame
    void Update()
    {
        TakePlace();

        // A move has sent this slice to the back: it gets a fresh bin for its next turn in front.
        if (RotPosition == 11 && SpawnTrash && ClearScene)
        {
            // A bin that the truck has taken is left to finish its dump.
            if (_bin != null && _bin.transform.parent == transform)
            {
                Destroy(_bin);
            }
            SpawnGarbageBin();
        }

        SpawnTrash = false;
        ClearScene = false;
    }

    private void TakePlace()
    {
        if (RotPosition != _shownPosition)
        {
            transform.rotation = Quaternion.Euler(RotPosition * 30.0f, 0, 0);
            _shownPosition = RotPosition;
        }
    }

    private void SpawnGarbageBin()
    {
        string side = Random.Range(0, 2) == 0 ? "left" : "right";
        float x = side == "left" ? -2.0f : 2.0f;

        _bin = (GameObject)Instantiate(GarbageBin, Vector3.zero, Quaternion.identity);
        _bin.GetComponent<GarbageBinController>().BinPosition = side;
        _bin.transform.SetParent(transform);
        _bin.transform.localPosition = new Vector3(x, 15.0f, 0.0f);
        _bin.transform.localRotation = Quaternion.identity;
        Fluffy.transform.localPosition = new Vector3(-x, 15.0f, 0.0f);

        // Bins are set up in the order the truck meets them, so the move count indexes this list.
        FindObjectOfType<GameManager>().Positionlist.Add(side);
    }

    void SendFluffytoHeaven(int position)
    {
        Fluffy.GetComponent<Animation>().Play();
    }
}
