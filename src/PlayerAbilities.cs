/*
 * Carries out whichever ability a player has selected. Use looks up the ability's name, charges
 * power through Pay, then sets flags on the Player, spawns grenades or towers through
 * WeaponManager, or heals the team, and plays a sound. Pay is the gate for every ability: when
 * power is short it raises notEnoughEnergy, and the case returns before any flag is set or sound
 * played. Most lasting effects run later in whatever code reads the flags set here. Sounds come
 * from the SoundInterface service, read once when the object is built.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Infected
{
    public class PlayerAbilities
    {
        private SoundInterface soundInterface;

        public PlayerAbilities(Game game)
        {
            // The SoundInterface service has to be registered in game.Services before this
            // constructor runs, because every Play call reads sounds through this field.
            this.soundInterface = (SoundInterface)game.Services.GetService(typeof(SoundInterface));
        }

        public void Use(Player player, PlayerManager playerManager, WeaponManager weaponManager)
        {
            // The name must match a case label exactly, including case and spaces. A name that
            // matches none does nothing and takes no power. An index outside abilityList throws.
            switch (player.abilityList[player.currentAbility])
            {
                case "charge":
                    // Here needed equals cost, so the player must hold grenadeCost and pays all of
                    // it. For example, 30 power with a grenadeCost of 20 leaves 10.
                    if (!Pay(player, player.grenadeCost, player.grenadeCost))
                        return;
                    player.charge = true;
                    player.ability = true;
                    player.abilityID = 3;
                    player.chargeID = 2;
                    Play(soundInterface.GetSounds.charge);
                    break;

                case "spikeball":
                    // Player.Update drains the power while rolling and ends the ball at 4
                    if (!Pay(player, 5, 0))
                        return;
                    player.spikeBall = true;
                    player.ability = true;
                    player.abilityID = 4;
                    Play(soundInterface.GetSounds.spikeAttack);
                    break;

                case "berserk":
                    // Player.Update drains the power, grows the player while above a quarter of berserkPower
                    if (!Pay(player, 5, 0))
                        return;
                    player.berserk = true;
                    // Records the power at the moment berserk starts. Pay took nothing, so this is
                    // the player's full power.
                    player.berserkPower = player.power;
                    break;

                case "jolt":
                    if (!Pay(player, player.grenadeCost, player.grenadeCost))
                        return;
                    player.jolt = true;
                    Play(soundInterface.GetSounds.jolt);
                    break;

                case "dash":
                    // Player.Update takes 20 power once the dash is under way
                    if (!Pay(player, 20, 0))
                        return;
                    player.dash = true;
                    // Stores where the dash started on both axes.
                    player.startPos = player.position.X;
                    player.startPosY = player.position.Y;
                    Play(soundInterface.GetSounds.dash);
                    break;

                case "toxic dash":
                    // Player.Update takes 40 power once the dash is under way
                    if (!Pay(player, 40, 0))
                        return;
                    player.toxicDash = true;
                    player.startPos = player.position.X;
                    player.startPosY = player.position.Y;
                    Play(soundInterface.GetSounds.dash);
                    break;

                case "heal":
                    if (!Pay(player, player.grenadeCost, player.grenadeCost))
                        return;
                    Support(player);
                    // Heals every playing, uninfected player, the user included, by abilityDamage,
                    // capped at maxHealth. For example, health 80 + 30 with a max of 100 gives
                    // 100.
                    foreach (Player p in playerManager.playerList)
                    {
                        if (p.isPlaying && !p.isInfected)
                            p.health = MathHelper.Min(p.health + player.abilityDamage, p.maxHealth);
                    }
                    Play(soundInterface.GetSounds.heal);
                    break;

                case "juice":
                    // Player.Update heals while juice lasts and plays its sound
                    if (!Pay(player, player.grenadeCost, player.grenadeCost))
                        return;
                    Support(player);
                    player.juice = true;
                    break;

                case "boost":
                    // Player.Update fills the power while boostit lasts, empties it after, and plays its sound
                    if (!Pay(player, player.grenadeCost, player.grenadeCost))
                        return;
                    Support(player);
                    player.boostit = true;
                    break;

                case "poison bomb":
                    if (!Pay(player, player.grenadeCost, player.grenadeCost))
                        return;
                    // Each grenade passes the thrower's poisonDamage along with the damage value
                    // chosen for its type.
                    Throw(player, weaponManager, 3, 1, player.poisonGrenadeDamage);
                    Play(soundInterface.GetSounds.throwPoisonBomb);
                    break;

                case "stun bomb":
                    if (!Pay(player, player.grenadeCost, player.grenadeCost))
                        return;
                    Throw(player, weaponManager, 2, 2, player.stunGrenadeDamage);
                    Play(soundInterface.GetSounds.throwGrenade);
                    break;

                case "grenade":
                    if (!Pay(player, player.grenadeCost, player.grenadeCost))
                        return;
                    Throw(player, weaponManager, 4, 3, player.grenadeDamage);
                    Play(soundInterface.GetSounds.throwGrenade);
                    break;

                case "nuke":
                    // While nukeDelay is above 0, the short-circuit returns before Pay. No power
                    // is taken and no no-energy bubble is shown.
                    if (player.nukeDelay > 0 || !Pay(player, player.nukeCost, player.nukeCost))
                        return;
                    // Blocks further nukes until nukeDelay drops back to 0 or below. The countdown
                    // is done outside this method.
                    player.nukeDelay = 5000;
                    Throw(player, weaponManager, 4, 4, player.nukeDamage);
                    Play(soundInterface.GetSounds.throwGrenade);
                    break;

                case "stun ammo":
                    if (!Pay(player, player.grenadeCost, player.grenadeCost))
                        return;
                    // The three ammo kinds exclude each other, so each case clears the other two.
                    // Choosing the ammo already active still costs grenadeCost.
                    player.stunammo = true;
                    player.poisonammo = false;
                    player.piercingammo = false;
                    Play(soundInterface.GetSounds.stunAmmo);
                    break;

                case "poison ammo":
                    if (!Pay(player, player.grenadeCost, player.grenadeCost))
                        return;
                    player.poisonammo = true;
                    player.stunammo = false;
                    player.piercingammo = false;
                    Play(soundInterface.GetSounds.poisonAmmo);
                    break;

                case "piercing ammo":
                    if (!Pay(player, player.grenadeCost, player.grenadeCost))
                        return;
                    player.piercingammo = true;
                    player.stunammo = false;
                    player.poisonammo = false;
                    Play(soundInterface.GetSounds.piercingAmmo);
                    break;

                case "melee tower":
                    // The tower cases skip Pay here because Build charges the 50 power itself.
                    Build(player, weaponManager, 2, player.meleeTowerDamage);
                    break;

                case "stun tower":
                    Build(player, weaponManager, 1, player.electricTowerDamage);
                    break;

                case "poison tower":
                    Build(player, weaponManager, 3, player.poisonTowerDamage);
                    break;

                case "splash tower":
                    Build(player, weaponManager, 4, player.splashTowerDamage);
                    break;
            }
        }

        // Takes cost if the player has at least needed power, else shows the no-energy bubble
        private bool Pay(Player player, int needed, int cost)
        {
            // The comparison is strict, so power exactly equal to needed passes.
            if (player.power < needed)
            {
                player.notEnoughEnergy = true;
                return false;
            }
            // cost can be smaller than needed. A cost of 0 leaves power unchanged, which is how
            // the spike ball, berserk and the dashes only check their threshold.
            player.power -= cost;
            return true;
        }

        private void Support(Player player)
        {
            // Shared by heal, juice and boost, all of which set abilityID 1 and mark the player as
            // having used a supporting ability.
            player.supporting = true;
            player.ability = true;
            player.abilityID = 1;
            player.usedSupportingAbility = true;
        }

        private void Throw(Player player, WeaponManager weaponManager, int weapon, int grenadeType, int damage)
        {
            player.throwGrenade = true;
            // Throwing sets abilityID 5 but, unlike Support, leaves player.ability as it was.
            player.abilityID = 5;
            // A WeaponGrenade flies against the sign of its direction, as the towers' grenades do
            Vector3 direction = player.shootingDirection == 2 ? Vector3.Left : Vector3.Right;
            // The grenade starts at the player's hand position and is tagged with the thrower's
            // playerNumber.
            weaponManager.AddGrenade(player.handGrenadePos, direction, player.playerNumber, weapon, grenadeType, player.poisonDamage, damage);
        }

        // GamePadController builds a tower only with more than 49 power
        private void Build(Player player, WeaponManager weaponManager, int towerType, int damage)
        {
            // Build both requires and takes 50 power, so a player with exactly 50 builds and is
            // left at 0. With 49, Pay shows the bubble and nothing is built.
            if (!Pay(player, 50, 50))
                return;
            weaponManager.CreatePlayerTower(player, towerType, damage);
            Play(soundInterface.GetSounds.buildTower);
        }

        private void Play(SoundEffect sound)
        {
            // Every effect plays at the shared soundEffectVolume, with 0 pitch shift and centred
            // pan.
            sound.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);
        }
    }
}
