using UnityEngine;

/// <summary>
/// Unity still calls the empty Update every frame while this is enabled.
/// </summary>
public class MovementValidator : MonoBehaviour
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
