using UnityEngine;

/// <summary>
/// Spawned garbage removes itself after a short time.
/// </summary>
public class GarbageController : MonoBehaviour
{
    private float _lifetime = 3.0f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Drops 0.05 per frame from 3, so the object lasts about 60 frames; the time depends on
        // frame rate, not seconds.
        _lifetime = Mathf.Clamp(_lifetime - 0.05f, 0, 3.0f);
        if(_lifetime == 0)
        {
            Destroy(gameObject);
        }
    }
}
