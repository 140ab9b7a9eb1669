using Microsoft.Xna.Framework;

namespace Infected
{
    public class PlayerAbilities
    {
        Game game;

        public PlayerAbilities(Game game)
        {
            this.game = game;
        }

        public void Use(Player player, PlayerManager playerManager, WeaponManager weaponManager)
        {
        }
    }
}
