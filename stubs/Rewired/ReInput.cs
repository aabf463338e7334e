// Stand-in for Rewired's ReInput (Rewired input system): the players, one per id, and the actions, which a
// headless player registers by name on first use with increasing ids.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();

        public static MappingHelper mapping { get; } = new MappingHelper();

        public sealed class PlayerHelper
        {
            readonly Dictionary<int, Player> m_players = new Dictionary<int, Player>();

            internal PlayerHelper()
            {
            }

            public Player GetPlayer(int playerId)
            {
                // Any id gets a player, made on first request; Rewired gives no player for an id
                // its setup does not define.
                if (!m_players.TryGetValue(playerId, out Player player)) m_players[playerId] = player = new Player();
                return player;
            }
        }

        public sealed class MappingHelper
        {
            readonly Dictionary<string, InputAction> m_byName = new Dictionary<string, InputAction>();
            readonly List<InputAction> m_byId = new List<InputAction>();

            internal MappingHelper()
            {
            }

            public InputAction GetAction(string name)
            {
                if (name == null) return null;
                if (!m_byName.TryGetValue(name, out InputAction action))
                {
                    // An unknown name is registered here with the next id, where Rewired returns
                    // null.
                    m_byName[name] = action = new InputAction(m_byId.Count, name);
                    m_byId.Add(action);
                }
                return action;
            }

            internal InputAction GetAction(int id)
            {
                return id >= 0 && id < m_byId.Count ? m_byId[id] : null;
            }
        }
    }

    public sealed class InputAction
    {
        internal readonly string m_name;

        internal InputAction(int id, string name)
        {
            this.id = id;
            m_name = name;
        }

        public int id { get; }
    }
}
