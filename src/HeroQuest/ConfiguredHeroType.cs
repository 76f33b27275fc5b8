namespace HeroQuest
{
    /// <summary>
    /// The heroes of a game, in their default turn order.
    /// </summary>
    public enum ConfiguredHeroType
    {
        Barbarian,
        Dwarf,
        Elf,
        Wizard
    }
}
