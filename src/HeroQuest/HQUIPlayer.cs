using UnityEngine;
using Mirror;

namespace HeroQuest
{
    /// <summary>
    /// Relays a player's menu requests about the game configuration to the server.
    /// </summary>
    public class HQUIPlayer : NetworkBehaviour
    {
        [SerializeField]
        private GameObject gameConfigurationPrefab = null;

        /// <summary>
        /// The HQUIPlayer beside the locally owned HQPlayer. Returns null until that player has spawned.
        /// </summary>
        public static HQUIPlayer GetMyUIPlayer()
        {
            return HQPlayer.GetMyPlayer()?.GetComponent<HQUIPlayer>();
        }

        /// <summary>
        /// True only for the host's own player.
        /// </summary>
        public bool GetIsHost()
        {
            return isServer && hasAuthority;
        }

        /// <summary>
        /// Asks the server to create the game configuration, with this player controlling every hero.
        /// </summary>
        public void RequestCreateGameConfiguration()
        {
            CmdCreateGameConfiguration();
        }

        /// <summary>
        /// Asks the server to pass control of a hero to the next player.
        /// </summary>
        public void RequestToggleControllingPlayer(ConfiguredHeroType hero)
        {
            CmdToggleControllingPlayer(hero);
        }

        /// <summary>
        /// Asks the server to rename a hero.
        /// </summary>
        public void RequestChangeCharacterName(ConfiguredHeroType hero, string characterName)
        {
            CmdChangeCharacterName(hero, characterName);
        }

        /// <summary>
        /// Asks the server to move a hero one place in the turn order.
        /// </summary>
        public void RequestAlterTurnOrder(ConfiguredHeroType hero, TurnOrderMoveDirection direction)
        {
            CmdAlterTurnOrder(hero, direction);
        }

        [Command]
        private void CmdCreateGameConfiguration()
        {
            GameObject gameConfigurationObject = Instantiate(gameConfigurationPrefab);
            NetworkServer.Spawn(gameConfigurationObject);
            gameConfigurationObject.GetComponent<GameConfigurationController>().InitializeConfiguration(GetComponent<HQPlayer>());
        }

        [Command]
        private void CmdToggleControllingPlayer(ConfiguredHeroType hero)
        {
            FindObjectOfType<GameConfigurationController>().ToggleControllingPlayer(hero);
        }

        [Command]
        private void CmdChangeCharacterName(ConfiguredHeroType hero, string characterName)
        {
            FindObjectOfType<GameConfigurationController>().ChangeCharacterName(hero, characterName);
        }

        [Command]
        private void CmdAlterTurnOrder(ConfiguredHeroType hero, TurnOrderMoveDirection direction)
        {
            FindObjectOfType<GameConfigurationController>().AlterTurnOrder(hero, direction);
        }
    }
}
