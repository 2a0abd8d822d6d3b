/*
 * Destroys its own GameObject desTime seconds after it becomes enabled.
 */
using UnityEngine;

public class DestroyItem : MonoBehaviour {
    public float desTime;

    private void OnEnable()
    {
        DestroyThis();
    }
    
    void DestroyThis()
    {
        Destroy(gameObject, desTime);
    }
}
