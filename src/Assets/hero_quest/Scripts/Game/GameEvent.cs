/*
 * Empty base class for every event broadcast through EventManager.
 */
using UnityEngine;

namespace Assets.hero_quest.Scripts.Game
{
    public class GameEvent
    {
    }
}
