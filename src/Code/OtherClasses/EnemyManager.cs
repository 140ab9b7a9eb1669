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

    public class EnemyManager : Microsoft.Xna.Framework.DrawableGameComponent, EnemyManagerInterface
    {
        SpriteBatch spriteBatch;
        public bool gamePaused = false;
        public CollisionDetectionInterface collisionDetectionInterface;
        public string[] bossNames;
        public List<Spit> bossSpitList = new List<Spit>();
        List<EnemyBacteria> enemyBacList = new List<EnemyBacteria>();
        List<EnemyBacteria> advancedEnemyBacList = new List<EnemyBacteria>();
        List<EnemyBacteria> partyBacList = new List<EnemyBacteria>();
        List<EnemyBoss> enemyBoss = new List<EnemyBoss>();

        public EnemyManager(Game game, SpriteBatch spriteBatch)
            : base(game)
        {
            this.spriteBatch = spriteBatch;
            game.Services.AddService(typeof(EnemyManagerInterface), this);
        }

        public EnemyManager GetEnemyManager { get { return this; } }
        public List<EnemyBacteria> GetEnemyBacList { get { return enemyBacList; } }
        public List<EnemyBacteria> GetAdvancedEnemyBacList { get { return advancedEnemyBacList; } }
        public List<EnemyBacteria> GetPartyBacList { get { return partyBacList; } }
        public List<EnemyBoss> GetEnemyBoss { get { return enemyBoss; } }

        public void NewGame() { }
        public void AddSpit(Vector3 position, Vector3 direction, float speed, int damage, bool exploding) { }
        public Vector3 RandomPosition() { return Vector3.Zero; }
        public void CreateBoss(float y, int levelNumber) { }
        public void BossChasePlayer(EnemyBoss boss) { }
        public void BossSpitPlayer(EnemyBoss boss) { }
    }
}
