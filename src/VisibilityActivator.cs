/*
 * Hides a set of objects on Awake and reveals them once when ActivateVisible is called, for
 * example by VisibilityDiscoverer after it finds a clear line of sight. isActivated turns later
 * calls into no-ops.
 */
using UnityEngine;

public class VisibilityActivator : MonoBehaviour
{
    [SerializeField]
    private GameObject[] activateObjects;

    [SerializeField]
    private Transform[] visibilityCheckPoints;

    private bool isActivated;
    public Transform[] GetVisibilityCheckPoints()
    {
        return visibilityCheckPoints;
    }

    public bool GetIsActivated()
    {
        return isActivated;
    }

    private void Awake()
    {
        if (activateObjects == null)
        {
            return;
        }

        foreach (GameObject obj in activateObjects)
        {
            obj.SetActive(false);
        }
    }

    public void ActivateVisible()
    {
        if(isActivated)
        {
            return;
        }

        if (activateObjects == null)
        {
            return;
        }

        foreach (GameObject obj in activateObjects)
        {
            obj.SetActive(true);
        }

        // Set only after objects were shown; with a null array the flag stays false.
        isActivated = true;
    }
}
