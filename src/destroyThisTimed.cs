using UnityEngine;

public class destroyThisTimed : MonoBehaviour
{
    public float destroyTime;

    // Use this for initialization
    void Start()
    {
        // Destroys the whole GameObject destroyTime seconds after Start; 0 destroys it at the end
        // of this frame.
        Destroy(gameObject, destroyTime);
    }
}
