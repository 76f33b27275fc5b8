/*
 * Checks board turns through Play: each test starts with Start(4), drives the scene with commands
 * passed to Do, and reads state back from the UserActorTurnManager found there. The event test
 * calls EngineLoop.Reset and EventManager.Clear itself, since EventManager is static and its
 * listeners would otherwise carry over between tests.
 */
using System.Linq;
using Assets.hero_quest.Scripts.Game;
using UnityEngine;
using Xunit;

public class BoardTests : Play
{
    /// <summary>
    /// Looked up on each use, so it finds the manager of the current scene.
    /// </summary>
    private static UserActorTurnManager Turns => Object.FindObjectOfType<UserActorTurnManager>();

    [Fact]
    public void HeroesTakeTurnsInOrderThenTheEnemyTurnEndsByItselfAfterThreeSeconds()
    {
        Start(4);
        Assert.Equal("Barbarian", Turns.GetUserTurnActor().name);
        Do("click EndTurnButton");
        Assert.Equal("Dwarf", Turns.GetUserTurnActor().name);
        Do("click EndTurnButton", "click EndTurnButton");
        Assert.Null(Turns.GetUserTurnActor());
        Assert.EndsWith("Enemy Turn Started.", Text("Log"));
        // A click cannot end the enemy turn; the timer does: still running 2.7 s in, over by 2.9
        // s.
        Do("click EndTurnButton", "wait 2.7");
        Assert.Null(Turns.GetUserTurnActor());
        Do("wait 0.2");
        Assert.Equal("Barbarian", Turns.GetUserTurnActor().name);
        // A late EndEnemyTurn, after the timer already ended it, leaves the hero's turn alone.
        Object.FindObjectOfType<GameTurnTracker>().EndEnemyTurn();
        Assert.Equal("Barbarian", Turns.GetUserTurnActor().name);
    }

    [Fact]
    public void MovementRollIsTwoDiceAndMovementLeftStopsAtZero()
    {
        Start(4);
        for (int i = 0; i < 30; i++)
        {
            Do("click RollButton");
            Assert.InRange(Turns.MovementRemaining(), 2, 12);
        }

        int rolled = Turns.MovementRemaining();
        Do("click StepButton");
        Assert.Equal(rolled - 1, Turns.MovementRemaining());
        // Twelve steps exceed any remainder (at most 11 after one step), so the count must stop at
        // zero.
        Do(Enumerable.Repeat("click StepButton", 12).ToArray());
        Assert.Equal(0, Turns.MovementRemaining());
        Assert.True(Turns.HasRolledMovement());
        Do("click EndTurnButton");
        Assert.False(Turns.HasRolledMovement() || Turns.HasMoved());
    }

    [Fact]
    public void RoomsAndWallsInSightOfTheHeroesAreRevealed()
    {
        Start(4);
        Assert.True(Shown("RoomA/Visual") && Shown("RoomC/Visual") && Shown("WallAB/Visual"));
        Assert.False(Shown("RoomB/Visual"));
    }

    [Fact]
    public void EventManagerDispatchesOnTheExactTypeOnceAHandler()
    {
        EngineLoop.Reset();
        EventManager.Clear();
        int calls = 0;
        System.Action<GameEvent> onBase = e => calls += 100;
        System.Action<EnemyTurnStartedEvent> onStart = e => calls++;
        EventManager.AddListener(onBase);
        EventManager.AddListener(onStart);
        // The duplicate is ignored and GameEvent listeners miss subtypes, so calls ends at 1, not
        // 2 or 102.
        EventManager.AddListener(onStart);
        EventManager.Broadcast(Events.EnemyTurnStartedEvent);
        Assert.Equal(1, calls);

        EventManager.RemoveListener(onStart);
        EventManager.Broadcast(Events.EnemyTurnStartedEvent);
        EventManager.AddListener(onStart);
        EventManager.Broadcast(Events.EnemyTurnStartedEvent);
        Assert.Equal(2, calls);
        EventManager.Clear();
    }
}
