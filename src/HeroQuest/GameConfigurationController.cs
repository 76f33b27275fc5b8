using System;
using System.Collections.Generic;
using Mirror;

namespace HeroQuest
{
    /// <summary>
    /// Hosted game configuration: hero turn order, hero names and which player controls each hero.
    /// Changed only on the server; clients hear of each change through a ClientRpc.
    /// </summary>
    public class GameConfigurationController : NetworkBehaviour
    {
        public static event Action OnPlayerControlMapChanged;
        public static event Action OnHeroNameMapChanged;
        public static event Action OnHeroTurnOrderChanged;

        private readonly List<ConfiguredHeroType> heroTurnOrder = new List<ConfiguredHeroType>();
        private readonly Dictionary<ConfiguredHeroType, HQPlayer> playerControlMap = new Dictionary<ConfiguredHeroType, HQPlayer>();
        private readonly Dictionary<ConfiguredHeroType, string> heroNameMap = new Dictionary<ConfiguredHeroType, string>();
        private bool characterControlInitialized = false;

        public bool CharacterControlInitialized()
        {
            return characterControlInitialized;
        }

        public List<ConfiguredHeroType> GetHeroTurnOrder()
        {
            return heroTurnOrder;
        }

        public HQPlayer GetPlayerControllingHero(ConfiguredHeroType hero)
        {
            playerControlMap.TryGetValue(hero, out HQPlayer player);
            return player;
        }

        public string GetCharacterDisplayName(ConfiguredHeroType hero)
        {
            return heroNameMap[hero];
        }

        /// <summary>
        /// Puts every hero, in declared order, in the turn order under its own name and under the
        /// control of the given player.
        /// </summary>
        [Server]
        public void InitializeConfiguration(HQPlayer owner)
        {
            foreach (ConfiguredHeroType hero in Enum.GetValues(typeof(ConfiguredHeroType)))
            {
                heroTurnOrder.Add(hero);
                heroNameMap[hero] = hero.ToString();
                playerControlMap[hero] = owner;
            }

            characterControlInitialized = true;
            RpcPlayerControlMapChanged();
            RpcHeroNameMapChanged();
            RpcHeroTurnOrderChanged();
        }

        /// <summary>
        /// Passes the hero to the player after its controller in the network manager's list,
        /// wrapping round to the first.
        /// </summary>
        [Server]
        public void ToggleControllingPlayer(ConfiguredHeroType hero)
        {
            List<HQPlayer> players = ((HQNetworkManager)NetworkManager.singleton).Players;
            int nextIndex = (players.IndexOf(GetPlayerControllingHero(hero)) + 1) % players.Count;
            playerControlMap[hero] = players[nextIndex];
            RpcPlayerControlMapChanged();
        }

        [Server]
        public void ChangeCharacterName(ConfiguredHeroType hero, string characterName)
        {
            heroNameMap[hero] = characterName;
            RpcHeroNameMapChanged();
        }

        /// <summary>
        /// Swaps the hero with its neighbour in the given direction; a hero at that end stays.
        /// </summary>
        [Server]
        public void AlterTurnOrder(ConfiguredHeroType hero, TurnOrderMoveDirection direction)
        {
            int index = heroTurnOrder.IndexOf(hero);
            int otherIndex = direction == TurnOrderMoveDirection.Up ? index - 1 : index + 1;
            if (otherIndex < 0 || otherIndex >= heroTurnOrder.Count)
            {
                return;
            }

            heroTurnOrder[index] = heroTurnOrder[otherIndex];
            heroTurnOrder[otherIndex] = hero;
            RpcHeroTurnOrderChanged();
        }

        [ClientRpc]
        private void RpcPlayerControlMapChanged()
        {
            OnPlayerControlMapChanged?.Invoke();
        }

        [ClientRpc]
        private void RpcHeroNameMapChanged()
        {
            OnHeroNameMapChanged?.Invoke();
        }

        [ClientRpc]
        private void RpcHeroTurnOrderChanged()
        {
            OnHeroTurnOrderChanged?.Invoke();
        }
    }
}
