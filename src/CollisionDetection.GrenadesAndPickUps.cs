/*
 * Resolves grenades, blast spheres and shrapnel against the level geometry, infected enemies,
 * infected players and the boss, and offers two geometry probes for pickups and spheres.
 * CheckGrenade works in three passes within one call. First, a flying grenade that touches
 * geometry or a target claims a free slot in grenadeSphereList and plays its type's effect.
 * Second, each active sphere deals its type's damage once and is then deactivated, and a frag
 * sphere spawns shrapnel. Third, shrapnel pieces are removed when they hit geometry, an enemy or
 * the boss. Every check reads the same six box arrays and the state1–state3 flags, and writes the
 * class fields damage, weaponType, damageColor and grenadeOwner.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using SkinnedModel;

namespace Infected
{
    public partial class CollisionDetection : DrawableGameComponent, CollisionDetectionInterface
    {
        /// <summary>
        /// The three passes run in a fixed order within a single call. Because damage, weaponType,
        /// damageColor and grenadeOwner are class fields rather than locals, each pass overwrites
        /// whatever the previous pass or earlier call left in them.
        /// </summary>
        void CheckGrenade(GameTime gameTime)
        {
            // Grenades are visited by index, and inactive entries are skipped entirely. The
            // grenade list is not resized here, so index access stays valid for the whole loop.
            for (int i = 0; i < weaponManagerInterface.GetWeaponsGrenade.Count; i++)
            {
                if (weaponManagerInterface.GetWeaponsGrenade[i].active)
                {
                    // The geometry groups are tested in a set order. After any group sets
                    // grenadeHit, the following guarded groups are skipped. A group's own loop
                    // does not break, so all of its boxes are still tested.
                    for (int j = 0; j < bbLevel.Length; j++)
                    {
                        if (weaponManagerInterface.GetWeaponsGrenade[i].getBoundingSphere().Intersects(bbLevel[j]))
                        {
                            weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit = true;
                        }
                    }

                    if (!weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit)
                    {
                        for (int j = 0; j < bbLevelBoss.Length; j++)
                        {
                            if (weaponManagerInterface.GetWeaponsGrenade[i].getBoundingSphere().Intersects(bbLevelBoss[j]))
                            {
                                weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit = true;
                            }
                        }
                    }

                    if (!weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit)
                    {
                        for (int j = 0; j < bbWalls.Length; j++)
                        {
                            if (weaponManagerInterface.GetWeaponsGrenade[i].getBoundingSphere().Intersects(bbWalls[j]))
                            {
                                weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit = true;
                            }
                        }
                    }

                    if (!weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit)
                    {
                        for (int j = 0; j < bbWallsBoss.Length; j++)
                        {
                            if (weaponManagerInterface.GetWeaponsGrenade[i].getBoundingSphere().Intersects(bbWallsBoss[j]))
                            {
                                weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit = true;
                            }
                        }
                    }

                    if (!weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit)
                    {
                        for (int j = 0; j < bbCeiling.Length; j++)
                        {
                            if (weaponManagerInterface.GetWeaponsGrenade[i].getBoundingSphere().Intersects(bbCeiling[j]))
                            {
                                weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit = true;
                            }
                        }
                    }

                    // This ceiling group and the target checks below are not guarded by
                    // grenadeHit. They may set the flag again, which changes nothing.
                    for (int j = 0; j < bbCeilingBoss.Length; j++)
                    {
                        if (weaponManagerInterface.GetWeaponsGrenade[i].getBoundingSphere().Intersects(bbCeilingBoss[j]))
                        {
                            weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit = true;
                        }
                    }

                    // Only infected enemies stop a grenade. An uninfected enemy in its path lets
                    // it keep flying.
                    for (int j = 0; j < enemyManagerInterface.GetEnemyBacList.Count; j++)
                    {
                        if (weaponManagerInterface.GetWeaponsGrenade[i].getBoundingSphere().Intersects(enemyManagerInterface.GetEnemyBacList[j].getBoundingSphere())
                            && enemyManagerInterface.GetEnemyBacList[j].infected)
                        {
                            weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit = true;
                        }
                    }

                    // The boss is tested with its bounding box, not a sphere. While state3 is set
                    // the boss cannot stop a grenade.
                    if (weaponManagerInterface.GetWeaponsGrenade[i].getBoundingSphere().Intersects(enemyManagerInterface.GetEnemyBoss[0].getBoundingBox()) && !state3)
                    {
                        weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit = true;
                    }

                    if (weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit && weaponManagerInterface.GetWeaponsGrenade[i].active)
                    {
                        // The grenade takes the first inactive sphere slot. If every slot is
                        // active, no blast sphere is created, but the effects below still play and
                        // the grenade is still removed.
                        for (int j = 0; j < grenadeSphereList.Count; j++)
                        {
                            if (!grenadeSphereList[j].active)
                            {
                                // The radius is 10 for every type except 4, which gets 300. A type
                                // 4 blast therefore reaches anything within 300 units of the
                                // detonation point, while a type 1 blast at the same spot only
                                // reaches targets within 10.
                                float radius = 10f;
                                if (weaponManagerInterface.GetWeaponsGrenade[i].grenadeType == 4)
                                {
                                    radius = 300f;
                                }
                                // The sphere copies the grenade's position, owner number, types
                                // and damage values. From here on, the sphere no longer depends on
                                // the grenade entry, which is freed below.
                                grenadeSphereList[j].Activate(
                                    weaponManagerInterface.GetWeaponsGrenade[i].position,
                                    radius,
                                    weaponManagerInterface.GetWeaponsGrenade[i].playerNumber,
                                    weaponManagerInterface.GetWeaponsGrenade[i].grenadeType,
                                    weaponManagerInterface.GetWeaponsGrenade[i].weapontype,
                                    weaponManagerInterface.GetWeaponsGrenade[i].damage,
                                    weaponManagerInterface.GetWeaponsGrenade[i].poisonDamage);
                                // The break keeps one detonation from filling more than one free
                                // slot.
                                break;
                            }
                        }
                        //Poison Grenade
                        if (weaponManagerInterface.GetWeaponsGrenade[i].grenadeType.Equals(1))
                        {
                            // Types 1, 2, 3, 4 and 6 each get a visual effect here. Type 5 has no
                            // branch, so it detonates without an effect or sound at this point.
                            spriteEffect.ActivatePoisonPuff(weaponManagerInterface.GetWeaponsGrenade[i].position);
                            // The sound uses the shared soundEffectVolume at full strength, with
                            // pitch and pan 0.
                            soundInterface.GetSounds.blastPoisonBomb.Play(soundInterface.GetSounds.soundEffectVolume, 0, 0);
                        }
                            //ElectricGrenade
                        else if (weaponManagerInterface.GetWeaponsGrenade[i].grenadeType.Equals(2))
                        {
                            spriteEffect.ActivateElectricPuff(weaponManagerInterface.GetWeaponsGrenade[i].position);
                        }
                            //FragGrenade
                        else if (weaponManagerInterface.GetWeaponsGrenade[i].grenadeType.Equals(3))
                        {
                            spriteEffect.ActivateExplosion(weaponManagerInterface.GetWeaponsGrenade[i].position);
                            // Type 3 plays blastNuke at full volume, while types 4 and 6 play the
                            // same sound scaled to 0.4.
                            soundInterface.GetSounds.blastNuke.Play(soundInterface.GetSounds.soundEffectVolume, 0, 0);

                        }
                            //Nuke
                        else if (weaponManagerInterface.GetWeaponsGrenade[i].grenadeType.Equals(4))
                        {
                            // A type 4 detonation shakes the camera and sets vibration on all four
                            // players, whoever threw it and wherever it lands.
                            cameraInterface.GetCamera.shakingLittle = true;
                            playerManagerInterface.GetPlayers[0].vibration = true;
                            playerManagerInterface.GetPlayers[1].vibration = true;
                            playerManagerInterface.GetPlayers[2].vibration = true;
                            playerManagerInterface.GetPlayers[3].vibration = true;

                            spriteEffect.ActivateNuke(weaponManagerInterface.GetWeaponsGrenade[i].position);
                            soundInterface.GetSounds.blastNuke.Play(soundInterface.GetSounds.soundEffectVolume * 0.4f, 0, 0);
                        }
                            //Grenade Tower
                        else if (weaponManagerInterface.GetWeaponsGrenade[i].grenadeType.Equals(6))
                        {
                            spriteEffect.ActivateExplosion(weaponManagerInterface.GetWeaponsGrenade[i].position);
                            soundInterface.GetSounds.blastNuke.Play(soundInterface.GetSounds.soundEffectVolume * 0.4f,0,0);

                        }

                        // Both flags are cleared together. Resetting grenadeHit means the entry
                        // starts from false if it is set active again, instead of detonating on
                        // its first check.
                        weaponManagerInterface.GetWeaponsGrenade[i].active = false;
                        weaponManagerInterface.GetWeaponsGrenade[i].grenadeHit = false;
                    }
                }
            }

            // Second pass: each sphere slot is checked, and only active ones do anything.
            for (int index = 0; index < grenadeSphereList.Count; index++)
            {
                // playerNumber is 1-based and GetPlayers is 0-based, so a sphere from player 1
                // reads index 0. The owner's own stats, such as poisonTowerDamage or nukeDamage,
                // decide the damage, so equal sphere types can hit differently depending on who
                // threw them.
                grenadeOwner = grenadeSphereList[index].playerNumber - 1;
                if (grenadeSphereList[index].active)
                {
                    // Only infected players are targets. Their damage goes straight to Injure,
                    // with no protection subtracted and no division by numberOfPlayers. Types 3
                    // and 4 have no branch in this loop, so frag and nuke spheres do not hurt
                    // players here.
                    for (int p = 0; p < 4; p++)
                    {
                        if (grenadeSphereList[index].bs.Intersects(playerManagerInterface.GetPlayers[p].getBoundingSphere())
                            && playerManagerInterface.GetPlayers[p].isInfected)
                        {
                            // The type 1 branch reads poisonTowerDamage, the same owner field that
                            // type 5 uses.
                            if (grenadeSphereList[index].grenadeType.Equals(1))
                            {
                                // Poison Grenade
                                damage = playerManagerInterface.GetPlayers[grenadeOwner].poisonTowerDamage;
                                weaponType = 3;
                                damageColor = Values.damageColors[2];
                                ActivateDamageItem(playerManagerInterface.GetPlayers[p].position, damage, damageColor);
                                playerManagerInterface.GetPlayers[p].Injure(damage);
                            }
                            else if (grenadeSphereList[index].grenadeType.Equals(2))
                            {
                                // Electric Grenade
                                weaponType = 2;
                                damageColor = Values.damageColors[1];
                                // The electric branch for players reads stunGrenadeDamage, while
                                // the enemy electric branch below reads electricTowerDamage.
                                damage = playerManagerInterface.GetPlayers[grenadeOwner].stunGrenadeDamage;
                                ActivateDamageItem(playerManagerInterface.GetPlayers[p].position, damage, damageColor);
                                playerManagerInterface.GetPlayers[p].Injure(damage);
                                // The player is marked stunned and the electric start/end effect
                                // plays at their position.
                                playerManagerInterface.GetPlayers[p].stunned = true;
                                spriteEffect.ActivateElectricStartAndEnd(playerManagerInterface.GetPlayers[p].position);
                            }
                            else if (grenadeSphereList[index].grenadeType.Equals(5))
                            {
                                //Poison Grenade Tower
                                weaponType = 3;
                                damageColor = Values.damageColors[2];
                                damage = playerManagerInterface.GetPlayers[grenadeOwner].poisonTowerDamage;
                                ActivateDamageItem(playerManagerInterface.GetPlayers[p].position, damage, damageColor);
                                playerManagerInterface.GetPlayers[p].Injure(damage);
                            }
                            else if (grenadeSphereList[index].grenadeType.Equals(6))
                            {
                                //Grenade Tower
                                weaponType = 4;
                                damageColor = Values.damageColors[3];
                                damage = playerManagerInterface.GetPlayers[grenadeOwner].grenadeDamage;
                                ActivateDamageItem(playerManagerInterface.GetPlayers[p].position, damage, damageColor);
                                playerManagerInterface.GetPlayers[p].Injure(damage);
                            }

                        }
                    }
                    // Every enemy is tested against this sphere. The inner p loop repeats the same
                    // test four times, but the first success sets grenadeNumber to index, so the
                    // remaining repeats fail that condition. Each enemy therefore takes at most
                    // one hit from a given sphere in a call.
                    for (int j = 0; j < enemyManagerInterface.GetEnemyBacList.Count; j++)
                    {
                        for (int p = 0; p < 4; p++)
                        {
                            // The enemy must overlap the sphere, be infected and not be dying. Its
                            // grenadeNumber must also differ from this slot index, so an enemy
                            // whose last grenade hit came from this slot is skipped by it.
                            if (grenadeSphereList[index].bs.Intersects(enemyManagerInterface.GetEnemyBacList[j].getBoundingSphere())
                                && enemyManagerInterface.GetEnemyBacList[j].infected
                                && enemyManagerInterface.GetEnemyBacList[j].grenadeNumber != index
                                && !enemyManagerInterface.GetEnemyBacList[j].dying)
                            {
                                //Set Grenade Number for the enemy to hit. So only one grenade can hit one enemy at the same time

                                enemyManagerInterface.GetEnemyBacList[j].grenadeNumber = index;
                                // Each grenade hit restarts hitByGrenadeTimer from zero.
                                enemyManagerInterface.GetEnemyBacList[j].hitByGrenadeTimer = 0.0f;

                                if (grenadeSphereList[index].grenadeType.Equals(1))
                                {
                                    // Poison Grenade
                                    weaponType = 3;
                                    damageColor = Values.damageColors[2];
                                    // Damage is the owner's value minus the enemy's resistance for
                                    // that element. For example, poisonTowerDamage 30 with
                                    // protectionPoison 10 gives 20, and with numberOfPlayers 2 the
                                    // enemy's Injure receives 20/2 = 10.
                                    damage = playerManagerInterface.GetPlayers[grenadeOwner].poisonTowerDamage - enemyManagerInterface.GetEnemyBacList[j].protectionPoison;
                                    if (damage > 0)
                                    {
                                        // The popup shows the value before division, while Injure
                                        // below receives the per-player share.
                                        ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);
                                        enemyManagerInterface.GetEnemyBacList[j].Injure
                                            (damage/numberOfPlayers,
                                            grenadeSphereList[index].playerNumber,
                                            weaponType);
                                    }
                                    else
                                    {
                                        // When resistance absorbs the whole hit, this overload is
                                        // called with a position and colour only, and Injure is
                                        // not called.
                                        ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);
                                    }


                                    // Enemies of type 3 take the impact damage but are not given
                                    // poison over time. Every other type gets the owner's poison
                                    // duration and per-tick damage copied onto it, even when the
                                    // impact was fully absorbed.
                                    if (enemyManagerInterface.GetEnemyBacList[j].type!=3)
                                    {
                                        enemyManagerInterface.GetEnemyBacList[j].poisonedDamageTime = playerManagerInterface.GetPlayers[grenadeOwner].poisonDamageTime;
                                        enemyManagerInterface.GetEnemyBacList[j].poisonDamageovertime = playerManagerInterface.GetPlayers[grenadeOwner].poisonDamage;
                                        enemyManagerInterface.GetEnemyBacList[j].poisoned = true;
                                    }
                                }
                                else if (grenadeSphereList[index].grenadeType.Equals(2))
                                {
                                    // Electric Grenade
                                    weaponType = 2;
                                    damageColor = Values.damageColors[1];
                                    damage = playerManagerInterface.GetPlayers[grenadeOwner].electricTowerDamage - enemyManagerInterface.GetEnemyBacList[j].protectionElectric;
                                    if (damage > 0)
                                    {
                                        ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);
                                        enemyManagerInterface.GetEnemyBacList[j].Injure
                                            (damage/numberOfPlayers,
                                            grenadeSphereList[index].playerNumber,
                                            weaponType);

                                        // A stun starts only if the enemy is not already stunned
                                        // and is not type 2. This guard keeps a second electric
                                        // hit from overwriting the oldSpeedBonus saved by the
                                        // first.
                                        if (!enemyManagerInterface.GetEnemyBacList[j].stunned && enemyManagerInterface.GetEnemyBacList[j].type != 2)
                                        {
                                            spriteEffect.ActivateElectricStartAndEnd(enemyManagerInterface.GetEnemyBacList[j].position);
                                            // The current speedBonus is kept in oldSpeedBonus, and
                                            // stunnedTimer is restarted before stunned is set.
                                            enemyManagerInterface.GetEnemyBacList[j].oldSpeedBonus = enemyManagerInterface.GetEnemyBacList[j].speedBonus;
                                            enemyManagerInterface.GetEnemyBacList[j].stunnedTimer = 0.0f;
                                            enemyManagerInterface.GetEnemyBacList[j].stunned = true;
                                        }
                                    }
                                    else
                                    {
                                        ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);
                                    }

                                }
                                else if (grenadeSphereList[index].grenadeType.Equals(5))
                                {
                                    //Poison Grenade Tower
                                    weaponType = 3;
                                    damageColor = Values.damageColors[2];
                                    damage = playerManagerInterface.GetPlayers[grenadeOwner].poisonTowerDamage - enemyManagerInterface.GetEnemyBacList[j].protectionPoison;
                                    if (damage > 0)
                                    {
                                        ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);
                                        enemyManagerInterface.GetEnemyBacList[j].Injure
                                            (damage/numberOfPlayers,
                                            grenadeSphereList[index].playerNumber,
                                            weaponType);
                                        
                                        // Slowing happens only when damage got through resistance.
                                        // Each such hit restarts slowedTimer, so repeated hits
                                        // extend the slow.
                                        enemyManagerInterface.GetEnemyBacList[j].slowed = true;
                                        enemyManagerInterface.GetEnemyBacList[j].slowedTimer = 0.0f;
                                    }
                                    else
                                    {
                                        ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);
                                    }
                                }

                                // This is a separate if rather than an else-if. Since grenadeType
                                // has one value, at most one of these damage branches still runs
                                // for a given sphere.
                                if (grenadeSphereList[index].grenadeType.Equals(4))
                                {
                                    // Nuke
                                    weaponType = 4;
                                    damageColor = Values.damageColors[3];
                                    // Nukes are reduced by protectionRadiation, the same
                                    // resistance the type 6 branch uses.
                                    damage = playerManagerInterface.GetPlayers[grenadeOwner].nukeDamage - enemyManagerInterface.GetEnemyBacList[j].protectionRadiation;
                                    if (damage > 0)
                                    {
                                        ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);
                                        enemyManagerInterface.GetEnemyBacList[j].Injure
                                            (damage/numberOfPlayers,
                                            grenadeSphereList[index].playerNumber,
                                            weaponType);
                                    }
                                    else
                                    {
                                        ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);
                                    }
                                    // This boss damage sits inside the per-enemy block, so in
                                    // state2 the boss takes the nuke share once for each enemy
                                    // this sphere newly hits, wherever the boss stands. For
                                    // example, nukeDamage 100, numberOfPlayers 2 and three enemies
                                    // hit means Injure(50) is called on the boss three times.
                                    if (enemyManagerInterface.GetEnemyBoss.Count > 0 && state2)
                                    {
                                        enemyManagerInterface.GetEnemyBoss[0].Injure(playerManagerInterface.GetPlayers[grenadeOwner].nukeDamage / numberOfPlayers);
                                        // The popup is skipped while the boss's hurt flag is set,
                                        // but the Injure call above has already happened either
                                        // way.
                                        if (!enemyManagerInterface.GetEnemyBoss[0].hurt)
                                        {
                                            ActivateDamageItem(
                                                enemyManagerInterface.GetEnemyBoss[0].position, 
                                                playerManagerInterface.GetPlayers[grenadeOwner].nukeDamage  / numberOfPlayers,
                                                damageColor);
                                        }
                                    }
                                }

                                if (grenadeSphereList[index].grenadeType.Equals(6))
                                {
                                    // Grenade Tower
                                    weaponType = 4;
                                    damageColor = Values.damageColors[3];
                                    damage = playerManagerInterface.GetPlayers[grenadeOwner].grenadeDamage - enemyManagerInterface.GetEnemyBacList[j].protectionRadiation;
                                    if (damage > 0)
                                    {
                                        ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);
                                        enemyManagerInterface.GetEnemyBacList[j].Injure
                                            (damage/numberOfPlayers,
                                            grenadeSphereList[index].playerNumber,
                                            weaponType);
                                    }
                                    else
                                    {
                                        ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);
                                    }
                                }
                            }
                        }
                    }
                    // A frag sphere releases six shrapnel pieces once. The pieces form a mirrored
                    // fan with x velocities of ±2, ±4 and ±6 and a y velocity of 10. The exploded
                    // flag keeps the fan from being spawned a second time for the same sphere.
                    if (grenadeSphereList[index].grenadeType.Equals(3) && !grenadeSphereList[index].exploded)
                    {
                        weaponManagerInterface.GetWeaponManager.AddShrapnel(grenadeSphereList[index].position,
                            new Vector3(2f, 10f, 0f), grenadeSphereList[index].playerNumber, 4, 3, 0, grenadeSphereList[index].damage);
                        weaponManagerInterface.GetWeaponManager.AddShrapnel(grenadeSphereList[index].position,
                            new Vector3(4f, 10f, 0f), grenadeSphereList[index].playerNumber, 4, 3, 0, grenadeSphereList[index].damage);
                        weaponManagerInterface.GetWeaponManager.AddShrapnel(grenadeSphereList[index].position,
                            new Vector3(6f, 10f, 0f), grenadeSphereList[index].playerNumber, 4, 3, 0, grenadeSphereList[index].damage);

                        weaponManagerInterface.GetWeaponManager.AddShrapnel(grenadeSphereList[index].position,
                            new Vector3(-2f, 10f, 0f), grenadeSphereList[index].playerNumber, 4, 3, 0, grenadeSphereList[index].damage);
                        weaponManagerInterface.GetWeaponManager.AddShrapnel(grenadeSphereList[index].position,
                            new Vector3(-4f, 10f, 0f), grenadeSphereList[index].playerNumber, 4, 3, 0, grenadeSphereList[index].damage);
                        weaponManagerInterface.GetWeaponManager.AddShrapnel(grenadeSphereList[index].position,
                            new Vector3(-6f, 10f, 0f), grenadeSphereList[index].playerNumber, 4, 3, 0, grenadeSphereList[index].damage);
                        grenadeSphereList[index].exploded = true;
                    }

                    // The boss takes sphere damage only while it exists, the sphere overlaps its
                    // bounding box, state2 is set, state1 and state3 are clear, and the boss's
                    // grenadeNumber is not this slot.
                    if (enemyManagerInterface.GetEnemyBoss.Count > 0 &&
                        grenadeSphereList[index].bs.Intersects(enemyManagerInterface.GetEnemyBoss[0].getBoundingBox())    &&
                        !state3 && !state1 && state2 && !enemyManagerInterface.GetEnemyBoss[0].grenadeNumber.Equals(index))
                    {
                        // Damage is chosen by type from the owner's stats. Types 1, 3 and 5 all
                        // use poisonGrenadeDamage with weaponType 3. Type 2 uses
                        // stunGrenadeDamage, type 4 uses nukeDamage and type 6 uses grenadeDamage.
                        // Any other type leaves the three fields as earlier code set them.
                        if (grenadeSphereList[index].grenadeType.Equals(1)) // Poison
                        {
                            damage = playerManagerInterface.GetPlayers[grenadeOwner].poisonGrenadeDamage;
                            weaponType = 3;
                            damageColor = Values.damageColors[2];
                        }
                        else if (grenadeSphereList[index].grenadeType.Equals(2)) // Electric
                        {
                            damage = playerManagerInterface.GetPlayers[grenadeOwner].stunGrenadeDamage;
                            weaponType = 2;
                            damageColor = Values.damageColors[1];
                        }
                        else if (grenadeSphereList[index].grenadeType.Equals(3)) //Frag
                        {
                            damage = playerManagerInterface.GetPlayers[grenadeOwner].poisonGrenadeDamage;
                            weaponType = 3;
                            damageColor = Values.damageColors[2];
                        }
                        else if (grenadeSphereList[index].grenadeType.Equals(4)) // Nuke
                        {
                            damage = playerManagerInterface.GetPlayers[grenadeOwner].nukeDamage;
                            weaponType = 4;
                            damageColor = Values.damageColors[3];
                        }
                        else if (grenadeSphereList[index].grenadeType.Equals(5)) //Poison Tower
                        {
                            damage = playerManagerInterface.GetPlayers[grenadeOwner].poisonGrenadeDamage;
                            weaponType = 3;
                            damageColor = Values.damageColors[2];
                        }
                        else if (grenadeSphereList[index].grenadeType.Equals(6)) //Grenade Tower
                        {
                            damage = playerManagerInterface.GetPlayers[grenadeOwner].grenadeDamage;
                            weaponType = 4;
                            damageColor = Values.damageColors[3];
                        }

                        // The popup appears only when the boss is not already hurt, while Injure
                        // below always runs. Both receive the per-player share, such as 60/3 = 20
                        // for three players.
                        if (!enemyManagerInterface.GetEnemyBoss[0].hurt)
                        {
                            ActivateDamageItem
                                (enemyManagerInterface.GetEnemyBoss[0].position,
                                damage/numberOfPlayers,
                                damageColor);
                        }
                        enemyManagerInterface.GetEnemyBoss[0].Injure(damage/numberOfPlayers);
                        // Recording the slot in grenadeNumber stops this same slot from hitting
                        // the boss again until another slot's hit replaces it.
                        enemyManagerInterface.GetEnemyBoss[0].grenadeNumber = index;
                        enemyManagerInterface.GetEnemyBoss[0].hitByGrenadeTimer = 0.0f;
                    }
                    // The sphere is deactivated right after its single pass, so each blast deals
                    // its damage in one call and frees its slot for the next detonation.
                    grenadeSphereList[index].active = false;

                }


            }
            //Shrapnels
            for (int j = 0; j < weaponManagerInterface.GetShrapnel.Count; j++)
            {
                // Third pass: shrapnel. A piece that hits anything is removed with RemoveAt(j--)
                // and the code jumps to the end of the loop. The decrement keeps the index
                // aligned: with three pieces and piece 1 removed, j becomes 0, then the loop's j++
                // makes it 1, which now holds the former piece 2.
                for (int k = 0; k < bbLevel.Length; k++)
                {
                    if (weaponManagerInterface.GetShrapnel[j].getBoundingSphere().Intersects(bbLevel[k]))
                    {
                        { weaponManagerInterface.GetShrapnel.RemoveAt(j--); goto nextShrapnel; }
                    }
                }
                for (int k = 0; k < bbLevelBoss.Length; k++)
                {
                    if (weaponManagerInterface.GetShrapnel[j].getBoundingSphere().Intersects(bbLevelBoss[k]))
                    {
                        { weaponManagerInterface.GetShrapnel.RemoveAt(j--); goto nextShrapnel; }
                    }
                }
                for (int k = 0; k < bbWalls.Length; k++)
                {
                    if (weaponManagerInterface.GetShrapnel[j].getBoundingSphere().Intersects(bbWalls[k]))
                    {
                        { weaponManagerInterface.GetShrapnel.RemoveAt(j--); goto nextShrapnel; }
                    }
                }
                for (int k = 0; k < bbWallsBoss.Length; k++)
                {
                    if (weaponManagerInterface.GetShrapnel[j].getBoundingSphere().Intersects(bbWallsBoss[k]))
                    {
                        { weaponManagerInterface.GetShrapnel.RemoveAt(j--); goto nextShrapnel; }
                    }
                }
                for (int k = 0; k < bbCeiling.Length; k++)
                {
                    if (weaponManagerInterface.GetShrapnel[j].getBoundingSphere().Intersects(bbCeiling[k]))
                    {
                        { weaponManagerInterface.GetShrapnel.RemoveAt(j--); goto nextShrapnel; }
                    }
                }
                for (int k = 0; k < bbCeilingBoss.Length; k++)
                {
                    if (weaponManagerInterface.GetShrapnel[j].getBoundingSphere().Intersects(bbCeilingBoss[k]))
                    {
                        { weaponManagerInterface.GetShrapnel.RemoveAt(j--); goto nextShrapnel; }
                    }
                }

                // Pieces are only removed by the jumps above, so the piece at j still exists
                // whenever this point is reached.
                if (weaponManagerInterface.GetShrapnel.Count > 0)
                {
                    for (int i = 0; i < enemyManagerInterface.GetEnemyBacList.Count; i++)
                    {
                        // A piece hits the first enemy in list order that overlaps it, is infected
                        // and is not dying.
                        if (weaponManagerInterface.GetShrapnel[j].getBoundingSphere().Intersects(enemyManagerInterface.GetEnemyBacList[i].getBoundingSphere())
                            && enemyManagerInterface.GetEnemyBacList[i].infected && !enemyManagerInterface.GetEnemyBacList[i].dying)
                        {
                            weaponType = 1;
                            damageColor = Values.damageColors[0];
                            // Physical protection only decides whether the popup shows a number.
                            // Injure below is passed the full shrapnel damage, not reduced by
                            // protection or divided by numberOfPlayers.
                            if (weaponManagerInterface.GetShrapnel[j].damage - enemyManagerInterface.GetEnemyBacList[i].protectionPhysical > 0)
                            {
                                ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[i].position,
                                    weaponManagerInterface.GetShrapnel[j].damage - enemyManagerInterface.GetEnemyBacList[i].protectionPhysical,
                                    damageColor);
                            }
                            else
                            {
                                ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[i].position,damageColor);
                            }
                            // After damaging one enemy the piece is removed, so one piece hurts at
                            // most one enemy.
                            enemyManagerInterface.GetEnemyBacList[i].Injure
                                (weaponManagerInterface.GetShrapnel[j].damage,
                                weaponManagerInterface.GetShrapnel[j].playerNumber, 
                                weaponType);
                            { weaponManagerInterface.GetShrapnel.RemoveAt(j--); goto nextShrapnel; }
                        }
                        

                    }
                    // The per-player test runs only when at least one of the four players is
                    // infected.
                    if (playerManagerInterface.GetPlayerManager.player1.isInfected || 
                        playerManagerInterface.GetPlayerManager.player2.isInfected ||
                        playerManagerInterface.GetPlayerManager.player3.isInfected ||
                        playerManagerInterface.GetPlayerManager.player4.isInfected)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            if (playerManagerInterface.GetPlayers[i].isInfected)
                            {
                                // Infected players take the full shrapnel damage, but the piece is
                                // not removed here. It can go on to hit the boss in the same call
                                // or hit again in later calls.
                                if (weaponManagerInterface.GetShrapnel[j].getBoundingSphere().Intersects(playerManagerInterface.GetPlayers[i].getBoundingSphere()))
                                {
                                    playerManagerInterface.GetPlayers[i].Injure(weaponManagerInterface.GetShrapnel[j].damage);
                                }                            
                            }
                        }
                    }

                    // Shrapnel can hurt the boss whenever state1 and state3 are clear. Unlike
                    // blast spheres, state2 is not required and no grenadeNumber check applies.
                    if (enemyManagerInterface.GetEnemyBoss.Count>0 && 
                        weaponManagerInterface.GetShrapnel[j] != null
                        && !state1 && !state3)
                    {
                        if (weaponManagerInterface.GetShrapnel[j].getBoundingSphere().Intersects(enemyManagerInterface.GetEnemyBoss[0].getBoundingBox()))
                        {
                            // The boss receives the shrapnel damage divided by numberOfPlayers,
                            // and the piece is then removed.
                            enemyManagerInterface.GetEnemyBoss[0].Injure(weaponManagerInterface.GetShrapnel[j].damage / numberOfPlayers);
                            { weaponManagerInterface.GetShrapnel.RemoveAt(j--); goto nextShrapnel; }
                        }
                    }
                }
            nextShrapnel: ; // a removed piece is checked no further
            }
        }
        /// <summary>
        /// Tests whether any level, wall or ceiling box, including the Boss sets, lies within
        /// puRayLength along powerUpRay from the given position. It returns true on the first such
        /// box. Ray.Intersects gives a nullable distance that is null on a miss, and a null
        /// compared with &lt; is false, so misses never count. For example, with puRayLength 5, a
        /// box hit at distance 3 returns true, while one at distance 8 does not.
        /// </summary>
        bool CheckPickUps(Vector3 position)
        {
            // Only the origin of the shared ray is changed. Its direction stays whatever it was
            // last set to, and the new position remains on the field after the call.
            powerUpRay.Position = position;
            for (int i = 0; i < bbLevel.Length; i++)
            {
                if (powerUpRay.Intersects(bbLevel[i]) < puRayLength)
                {
                    return true;
                }
            }
            for (int i = 0; i < bbLevelBoss.Length; i++)
            {
                if (powerUpRay.Intersects(bbLevelBoss[i]) < puRayLength)
                {
                    return true;
                }
            }
            for (int i = 0; i < bbWalls.Length; i++)
            {
                if (powerUpRay.Intersects(bbWalls[i]) < puRayLength)
                {
                    return true;
                }
            }
            for (int i = 0; i < bbWallsBoss.Length; i++)
            {
                if (powerUpRay.Intersects(bbWallsBoss[i]) < puRayLength)
                {
                    return true;
                }
            }
            for (int i = 0; i < bbCeiling.Length; i++)
            {
                if (powerUpRay.Intersects(bbCeiling[i]) < puRayLength)
                {
                    return true;
                }
            }
            for (int i = 0; i < bbCeilingBoss.Length; i++)
            {
                if (powerUpRay.Intersects(bbCeilingBoss[i]) < puRayLength)
                {
                    return true;
                }
            }

            // Reached only when no box in any of the six groups is hit within range.
            return false;
        }

        /// <summary>
        /// Returns true as soon as the sphere overlaps a box in bbLevel, bbLevelBoss, bbCeiling or
        /// bbWallsBoss. bbWalls and bbCeilingBoss are not part of this test, so overlapping only
        /// those gives false.
        /// </summary>
        public bool CheckSphereAgainstPlatforms(BoundingSphere bs)
        {
            for (int i = 0; i < bbLevel.Length; i++)
            {
                if (bs.Intersects(bbLevel[i]))
                {
                    return true;
                }
            }
            for (int i = 0; i < bbLevelBoss.Length; i++)
            {
                if (bs.Intersects(bbLevelBoss[i]))
                {
                    return true;
                }
            }
            for (int i = 0; i < bbCeiling.Length; i++)
            {
                if (bs.Intersects(bbCeiling[i]))
                {
                    return true;
                }
            }
            for (int i = 0; i < bbWallsBoss.Length; i++)
            {
                if (bs.Intersects(bbWallsBoss[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs once per call over all four players, handling the state3 cure and the timeout of
        /// the melee-attacked flag.
        /// </summary>
        void CheckInfectedPlayer(GameTime gameTime)
        {
            for (int i = 0; i < 4; i++)
            {

                // While state3 is set, any infected player is cured and restored to maxHealth each
                // time this runs.
                if (playerManagerInterface.GetPlayers[i].isInfected && state3)
                {
                    playerManagerInterface.GetPlayers[i].health = playerManagerInterface.GetPlayers[i].maxHealth;
                    playerManagerInterface.GetPlayers[i].isInfected = false;
                }

                if (playerManagerInterface.GetPlayers[i].meleeAttacked == true)
                {
                    // A single meleeattackTimer is shared by all players. It grows once per
                    // flagged player per call, using the millisecond component of the frame time.
                    // With 16 ms frames and one player flagged, the timer passes 500 after 32
                    // calls and clears that player. With two players flagged, it grows twice per
                    // call, and the player whose step crosses 500 is cleared while the restarted
                    // timer counts on for the other.
                    meleeattackTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (meleeattackTimer > 500f)
                    {
                        playerManagerInterface.GetPlayers[i].meleeAttacked = false;
                        meleeattackTimer = 0.0f;
                    }
                }
            }
        }

        /// <summary>
        /// Loops forever and never returns. Whenever runThread and useThread are both true it
        /// clears runThread. Otherwise it keeps spinning without waiting, so any thread running it
        /// stays busy until the process ends.
        /// </summary>
        void RunThread()
        {
            while (true)
            {
                if (runThread)
                {
                    if (useThread)
                    {
                        runThread = false;
                    }

                }
            }
        }

    }

}
