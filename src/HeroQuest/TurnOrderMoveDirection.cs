namespace HeroQuest
{
    /// <summary>
    /// Direction a hero moves in the turn order: Up is earlier, Down is later.
    /// </summary>
    public enum TurnOrderMoveDirection
    {
        Up,
        Down
    }
}
