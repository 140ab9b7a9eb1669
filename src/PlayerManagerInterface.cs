/*
 * Service contract giving access to the PlayerManager and its live player list.
 */
using System.Collections.Generic;

namespace Infected
{
    interface PlayerManagerInterface
    {
        PlayerManager GetPlayerManager { get; }
        List<Player> GetPlayers { get; }
    }
}
