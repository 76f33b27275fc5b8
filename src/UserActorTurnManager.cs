/*
 * Tracks the current hero's turn: which actor is acting, whether movement has been rolled, and how
 * many steps remain. It follows the UserTurnStarted and UserTurnEnded events from EventManager and
 * resets this state on both. Internal methods roll movement and spend one step at a time.
 */
using Assets.hero_quest.Scripts.Game;
using System;
using UnityEngine;

public class UserActorTurnManager : MonoBehaviour
{
    private UserActor currentTurnActor;
    private bool hasMoved;
    private bool hasRolledMovement;
    private int movementRemaining;

    public UserActor GetUserTurnActor()
    {
        return currentTurnActor;
    }

    public bool HasMoved()
    {
        return hasMoved;
    }

    public bool HasRolledMovement()
    {
        return hasRolledMovement;
    }
    public int MovementRemaining()
    {
        return movementRemaining;
    }

    internal void RollMovement()
    {
        hasMoved = true;
        hasRolledMovement = true;
        movementRemaining = 0;
        // Sums two calls to Random.Range(1, 7), whose integer upper bound is exclusive, so each
        // roll is 1 to 6 and the total is 2 to 12. Rolling also marks the actor as having moved.
        for (int i = 0; i < 2; i++)
        {
            movementRemaining+=UnityEngine.Random.Range(1, 7);
        }

        Debug.Log($"{currentTurnActor.gameObject.name} has rolled {movementRemaining} for movement");
    }

    void Awake()
    {
        EventManager.AddListener<UserTurnStartedEvent>(HandleUserTurnStarted);
        EventManager.AddListener<UserTurnEndedEvent>(HandleUserTurnEnded);
    }

    private void OnDestroy()
    {
        EventManager.RemoveListener<UserTurnStartedEvent>(HandleUserTurnStarted);
        EventManager.RemoveListener<UserTurnEndedEvent>(HandleUserTurnEnded);
    }

    private void HandleUserTurnEnded(UserTurnEndedEvent etv)
    {
        Debug.Log("Hero Turn Ended: " + etv.actor.gameObject.name);
        currentTurnActor = null;
        ResetTurnState();
    }

    private void HandleUserTurnStarted(UserTurnStartedEvent evt)
    {
        Debug.Log("Hero Turn Started: " + evt.actor.gameObject.name);
        currentTurnActor = evt.actor;
        ResetTurnState();
    }

    private void ResetTurnState()
    {
        hasMoved = false;
        hasRolledMovement = false;
        movementRemaining = 0;
    }

    internal void DecrementMovementRemaining()
    {
        // Stops at zero, so the count never goes negative.
        if (movementRemaining == 0)
        {
            return;
        }
        movementRemaining--;
    }
}
