/*
 * Service contract handing out the WeaponManager and its live lists of weapons, bullets, grenades,
 * shrapnel and player towers.
 */
using System.Collections.Generic;

namespace Infected
{
    interface WeaponManagerInterface
    {
        WeaponManager GetWeaponManager { get; }
        List<Weapon> GetWeapons { get; }
        List<Bullet> GetBullets { get; }
        List<WeaponGrenade> GetWeaponsGrenade { get; }
        List<WeaponGrenade> GetShrapnel { get; }
        List<PlayerTower> GetPlayerTowers { get; }
    }
}
