/*
 * Declares the turn-phase event types and one shared static instance of each, which broadcasters
 * reuse for every turn. The user-turn events carry the acting UserActor in a field that is
 * overwritten before each broadcast.
 */
namespace Assets.hero_quest.Scripts.Game
{
    public static class Events
    {
        public static UserTurnStartedEvent UserTurnStartedEvent = new UserTurnStartedEvent();
        public static UserTurnEndedEvent UserTurnEndedEvent = new UserTurnEndedEvent();
        public static EnemyTurnStartedEvent EnemyTurnStartedEvent = new EnemyTurnStartedEvent();
        public static EnemyTurnEndedEvent EnemyTurnEndedEvent = new EnemyTurnEndedEvent();
    }

    public class UserTurnStartedEvent : GameEvent
    {
        public UserActor actor;
    }
    public class UserTurnEndedEvent : GameEvent
    {
        public UserActor actor;
    }

    public class EnemyTurnStartedEvent : GameEvent
    {
    }

    public class EnemyTurnEndedEvent : GameEvent
    {
    }
}
