using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Infected
{
    public interface EnemyManagerInterface
    {
        EnemyManager GetEnemyManager { get; }
        List<EnemyBacteria> GetEnemyBacList { get; }
        List<EnemyBacteria> GetAdvancedEnemyBacList { get; }
        List<EnemyBacteria> GetPartyBacList { get; }
        List<EnemyBoss> GetEnemyBoss { get; }
    }
}
