using UnityEngine;

/// <summary>
/// An empty MonoBehaviour; its Start and Update do nothing.
/// </summary>
public class UnlockableItemSO : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
