/*
 * Component marking a user-controlled hero and exposing the Transform set as its center of mass.
 */
using UnityEngine;

public class UserActor : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Provides the tranform of the center of mass of this user actor.")]
    private Transform centerMass;
    public Transform CenterMass { get { return centerMass; } }

}
