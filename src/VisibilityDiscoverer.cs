/*
 * On Start, and whenever called, reveals VisibilityActivator areas visible from each
 * discoverFromPoints transform. For every activator not yet activated, it casts rays toward that
 * activator's check points, testing only the Wall layer. The first unblocked ray activates the
 * area and skips its remaining points.
 */
using UnityEngine;

public class VisibilityDiscoverer : MonoBehaviour
{
    private static string[] VISIBILITY_BLOCK_LAYER_NAMES = new string[] { "Wall" };

    [SerializeField]
    private Transform[] discoverFromPoints;

    // Start is called before the first frame update
    void Start()
    {
        RunVisibilityDiscovery();
    }

    public void RunVisibilityDiscovery()
    {
        if (discoverFromPoints == null)
        {
            return;
        }

        foreach (Transform disoverPoint in discoverFromPoints)
        {
            Vector3 discoverPointPos = disoverPoint.position;
             foreach(VisibilityActivator va in FindObjectsOfType<VisibilityActivator>())
            {
                if (va.GetIsActivated() == true)
                {
                    continue;
                }

                Transform[] points = va.GetVisibilityCheckPoints();
                if (points == null)
                {
                    continue;
                }

                foreach (Transform point in points)
                {
                    Vector3 pointPos = point.position;
                    Vector3 lineTarget = pointPos - discoverPointPos;

                    // The ray length equals the distance to the check point, so walls beyond the
                    // point do not block it.
                    if (Physics.Raycast(discoverPointPos, lineTarget, out RaycastHit hit, Vector3.Distance(discoverPointPos, pointPos), LayerMask.GetMask(VISIBILITY_BLOCK_LAYER_NAMES)) == false)
                    {
                        va.ActivateVisible();
                        break;
                    }

                    // A blocking wall that belongs to an activator reveals that wall's own area,
                    // while the target area stays hidden unless another ray is clear.
                    VisibilityActivator hitActivator = hit.collider.GetComponentInParent<VisibilityActivator>();
                    if (hitActivator != null)
                    {
                        hitActivator.ActivateVisible();
                    }
                }
            }
        }
    }
}
