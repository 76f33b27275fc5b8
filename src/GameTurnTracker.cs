/*
 * Cycles turns through the serialized userActors in array order and then through one enemy phase,
 * broadcasting start and end events at each change. Start opens the first hero's turn. After the
 * last hero, EndCurrentPlayerTurn starts the enemy phase, and EndEnemyTurn returns play to the
 * first actor. The isEnemyTurn flag makes each end method ignore calls made in the wrong phase.
 */
using Assets.hero_quest.Scripts.Game;
using UnityEngine;

public class GameTurnTracker : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Collection of all of the current user controlled actors in turn order.")]
    private UserActor[] userActors;

    private UserActor currentActor;
    private bool isEnemyTurn;

    // Start is called before the first frame update
    void Start()
    {
        InitializeUserActorTurn();
    }

    private void InitializeUserActorTurn()
    {
        if (userActors == null)
        {
            return;
        }

        currentActor = userActors[0];
        NotifyUserTurnStarted();
    }

    public void EndCurrentPlayerTurn()
    {
        if (userActors == null)
        {
            return;
        }

        if (isEnemyTurn)
        {
            return;
        }

        // If the array holds duplicates, the loop keeps the last match. For example, with [A, B,
        // A] and A current, the index is 2 and the enemy phase follows.
        int actorIndex = -1;
        for (int i = 0; i < userActors.Length; i++)
        {
            if (userActors[i] == currentActor)
            {
                actorIndex = i;
            }
        }

        if (actorIndex == -1)
        {
            return;
        }

        NotifyUserTurnEnded();

        actorIndex++;

        // With three actors, ending the turn at index 2 gives 3, which equals Length, so the enemy
        // phase starts instead of indexing past the end.
        if (actorIndex == userActors.Length)
        {
            StartEnemyTurn();
            return;
        }

        StartPlayerTurn(userActors[actorIndex]);
    }

    public void EndEnemyTurn()
    {
        if (userActors == null)
        {
            return;
        }

        if (isEnemyTurn == false)
        {
            return;
        }

        NotifyEnemyTurnEnded();
        StartPlayerTurn(userActors[0]);
    }

    private void StartPlayerTurn(UserActor userActor)
    {
        isEnemyTurn = false;
        currentActor = userActor;

        NotifyUserTurnStarted();
    }

    private void StartEnemyTurn()
    {
        isEnemyTurn = true;

        NotifyEnemyTurnStarted();
    }

    private static void NotifyEnemyTurnEnded()
    {
        EventManager.Broadcast(Events.EnemyTurnEndedEvent);
    }

    private static void NotifyEnemyTurnStarted()
    {
        EventManager.Broadcast(Events.EnemyTurnStartedEvent);
    }

    private void NotifyUserTurnStarted()
    {
        // The shared event object is mutated in place, so any listener that holds on to it will
        // see the actor change on the next broadcast.
        UserTurnStartedEvent evt = Events.UserTurnStartedEvent;
        evt.actor = currentActor;
        EventManager.Broadcast(evt);
    }

    private void NotifyUserTurnEnded()
    {
        UserTurnEndedEvent evt = Events.UserTurnEndedEvent;
        evt.actor = currentActor;
        EventManager.Broadcast(evt);
    }
}
