/*
 * Drives the enemy phase. It listens for enemy turn events and logs them. Three seconds after an
 * enemy turn starts, it asks the scene's GameTurnTracker to end that turn, which hands control
 * back to the heroes.
 */
using Assets.hero_quest.Scripts.Game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyTurnManager : MonoBehaviour
{
    void Awake()
    {
        EventManager.AddListener<EnemyTurnStartedEvent>(HandleEnemyTurnStarted);
        EventManager.AddListener<EnemyTurnEndedEvent>(HandleEnemyTurnEnded);
    }

    /// <summary>
    /// Unregisters here so the static EventManager keeps no handlers pointing into a destroyed
    /// object.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.RemoveListener<EnemyTurnStartedEvent>(HandleEnemyTurnStarted);
        EventManager.RemoveListener<EnemyTurnEndedEvent>(HandleEnemyTurnEnded);
    }

    private void HandleEnemyTurnEnded(EnemyTurnEndedEvent obj)
    {
        Debug.Log("Enemy Turn Ended.");
    }

    private void HandleEnemyTurnStarted(EnemyTurnStartedEvent obj)
    {
        Debug.Log("Enemy Turn Started.");
        StartCoroutine(EndEnemyTurnDelayed());
    }

    IEnumerator EndEnemyTurnDelayed()
    {
        yield return new WaitForSeconds(3);
        FindObjectOfType<GameTurnTracker>().EndEnemyTurn();
    }
}
