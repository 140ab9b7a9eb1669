/*
 * Resolves contact between players, ordinary bacteria and a boss, and drives the boss fight
 * through the shared flags state1, state2 and state3. CheckAttacking pairs every bacterium with
 * every player: infected bacteria deal melee damage with stun or poison riders, and uninfected
 * ones can be recruited by a player on side quest 3. CheckBoss lets friendly bacteria trade damage
 * with the boss, starts state1 at a health threshold, and teleports players into state2 once timer
 * and player conditions hold. When the boss dies it enters state3 and turns every bacterium into a
 * dancing party member. CheckPlayerBoss handles boss contact, spit projectiles, player melee on
 * the boss and the boss pull, using fields such as damage, damageColor and several millisecond
 * timers that persist between calls.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

/*
 * This class deals with detecting collisions between players and various bacteria
 * it also deals with hp loss in the players and enemies.
 * */
namespace Infected
{
    public partial class CollisionDetection : DrawableGameComponent, CollisionDetectionInterface
    {
        /// <summary>
        /// Returns how many of player slots 0 to 3 are both playing and have usedAbility set, so
        /// the result is between 0 and 4. The slots are indexed directly, so GetPlayers needs at
        /// least four entries.
        /// </summary>
        private int CheckAbility()
        {
            int numberOfTimesAbilityUsed = 0;
            if (playerManagerInterface.GetPlayers[0].isPlaying && playerManagerInterface.GetPlayers[0].usedAbility)
            {
                numberOfTimesAbilityUsed += 1;
            }
            if (playerManagerInterface.GetPlayers[1].isPlaying && playerManagerInterface.GetPlayers[1].usedAbility)
            {
                numberOfTimesAbilityUsed += 1;
            }
            if (playerManagerInterface.GetPlayers[2].isPlaying && playerManagerInterface.GetPlayers[2].usedAbility)
            {
                numberOfTimesAbilityUsed += 1;
            }
            if (playerManagerInterface.GetPlayers[3].isPlaying && playerManagerInterface.GetPlayers[3].usedAbility)
            {
                numberOfTimesAbilityUsed += 1;
            }
            return numberOfTimesAbilityUsed;
        }

        private void CheckCollisionOld(GameTime gameTime)
        {
        }

        /// <summary>
        /// Tests every bacterium against every player by bounding sphere, once per call. Infected
        /// bacteria hurt exposed players, and uninfected ones are recruited by a player on side
        /// quest 3. The shared damage field is overwritten on each hit.
        /// </summary>
        private void CheckAttacking(GameTime gameTime)
        {
            for (int i = 0; i < enemyManagerInterface.GetEnemyBacList.Count; i++)
            {
                for (int j = 0; j < playerManagerInterface.GetPlayers.Count; j++)
                {
                    if (playerManagerInterface.GetPlayers[j].getBoundingSphere().Intersects(enemyManagerInterface.GetEnemyBacList[i].getBoundingSphere()))
                    {
                        // A dashing player passes through living bacteria without either effect.
                        // Contact with a dying bacterium is still processed while dashing, but the
                        // next test excludes dying bacteria from the damage branch, so only the
                        // recruit branch can run.
                        if (!playerManagerInterface.GetPlayers[j].dash || enemyManagerInterface.GetEnemyBacList[i].dying) // if player isn't using the dash ability
                        {
                            // Damage needs an infected, non-dying bacterium and a playing,
                            // uninfected player with none of jolt, charge, spikeBall, berserk or
                            // toxicDash active. Any one of those states makes the player immune to
                            // this contact.
                            if (!playerManagerInterface.GetPlayers[j].jolt && !playerManagerInterface.GetPlayers[j].charge && !playerManagerInterface.GetPlayers[j].spikeBall && !playerManagerInterface.GetPlayers[j].berserk && playerManagerInterface.GetPlayers[j].isPlaying && !playerManagerInterface.GetPlayers[j].isInfected && enemyManagerInterface.GetEnemyBacList[i].infected == true && !playerManagerInterface.GetPlayers[j].toxicDash && !enemyManagerInterface.GetEnemyBacList[i].dying)
                            {
                                if (!enemyManagerInterface.GetEnemyBacList[i].intersects)
                                {
                                    enemyManagerInterface.GetEnemyBacList[i].intersects = true;
                                }
                                // attacking is set again on every frame of qualifying contact,
                                // whether or not damage follows.
                                enemyManagerInterface.GetEnemyBacList[i].attacking = true;
                                // While the player's playerHit flag is set, the bacterium keeps
                                // its attacking state but no damage, stun or poison is applied.
                                if (!playerManagerInterface.GetPlayers[j].playerHit)
                                {
                                    // Damage doubles in multiplayer. A currentMeleeDamage of 5
                                    // gives 10 with two or more players and 5 when playing alone.
                                    if (numberOfPlayers > 1)
                                    {
                                        damage = enemyManagerInterface.GetEnemyBacList[i].currentMeleeDamage * 2;
                                    }
                                    else
                                    {
                                        damage = enemyManagerInterface.GetEnemyBacList[i].currentMeleeDamage;
                                    }
                                    // A zero or negative damage skips the stun and poison riders
                                    // as well as the injury itself.
                                    if (damage > 0)
                                    {
                                        if (enemyManagerInterface.GetEnemyBacList[i].type == 2)
                                        {
                                            // random.Next(0, 101) returns 0 to 100 inclusive. A
                                            // stunChance of 25 therefore stuns on 26 of 101
                                            // outcomes, a stunChance of 100 always stuns, and a
                                            // negative one never does.
                                            stunCheck = random.Next(0, 101);
                                            if (stunCheck <= enemyManagerInterface.GetEnemyBacList[i].stunChance)
                                            {
                                                spriteEffect.ActivateElectricStartAndEnd(playerManagerInterface.GetPlayers[j].position);
                                                playerManagerInterface.GetPlayers[j].stunnedDuration = enemyManagerInterface.GetEnemyBacList[i].stunnedDuration;
                                                playerManagerInterface.GetPlayers[j].stunned = true;
                                            }
                                        }
                                        if (enemyManagerInterface.GetEnemyBacList[i].type == 3)
                                        {
                                            // Type 3 bacteria copy their poison duration and
                                            // per-tick damage onto the player and switch poisoning
                                            // on. A later type 3 hit overwrites any poison already
                                            // running.
                                            playerManagerInterface.GetPlayers[j].poisonedDamageTime = enemyManagerInterface.GetEnemyBacList[i].poisonDamageTime;
                                            playerManagerInterface.GetPlayers[j].poisonDamageovertime = enemyManagerInterface.GetEnemyBacList[i].poisonDamage;
                                            playerManagerInterface.GetPlayers[j].poisoned = true;
                                        }
                                        playerManagerInterface.GetPlayers[j].Injure(damage);
                                        // Damage numbers from enemies always use damageColors[4],
                                        // which sets them apart from the player weapon colors used
                                        // later.
                                        ActivateDamageItem(playerManagerInterface.GetPlayers[j].position, damage, Values.damageColors[4]); 
                                    }
                                }
                            }
                            else if (!enemyManagerInterface.GetEnemyBacList[i].infected && playerManagerInterface.GetPlayers[j].isPlaying && playerManagerInterface.GetPlayers[j].sQuestGained && playerManagerInterface.GetPlayers[j].sQuest == 3 && !enemyManagerInterface.GetEnemyBacList[i].followPlayer)
                            {
                                // The bacterium now follows player j. Because followPlayer is
                                // checked before entry, each bacterium is counted at most once
                                // while it is still following.
                                enemyManagerInterface.GetEnemyBacList[i].followPlayer = true;
                                enemyManagerInterface.GetEnemyBacList[i].followPlayerNumber = j;
                                // All four slots get the same increment whichever player did the
                                // recruiting, so the convert count behaves as a team total.
                                playerManagerInterface.GetPlayers[0].sQuestConvertCount += 1;
                                playerManagerInterface.GetPlayers[1].sQuestConvertCount += 1;
                                playerManagerInterface.GetPlayers[2].sQuestConvertCount += 1;
                                playerManagerInterface.GetPlayers[3].sQuestConvertCount += 1;
                            }
                        }
                    } //end of if intersects
                    else if (j == 0) // only the first player clears it: a later one that misses keeps an earlier one's contact
                    {
                        // When player 0 misses, the flag is cleared here. A later player in the
                        // same pass who hits through the damage branch sets it back to true.
                        enemyManagerInterface.GetEnemyBacList[i].intersects = false;
                    }
                }
            }
            // gt is zeroed at the end of every call, whether or not any contact occurred.
            gt = 0;
        }

        /// <summary>
        /// Runs the boss phase machine. None of the flags set means the opening fight, state1 means
        /// the teleport is pending, state2 means players are on the boss level, and state3 means
        /// the boss is defeated. Most of the work is skipped when GetEnemyBoss is empty.
        /// </summary>
        private void CheckBoss(GameTime gametime)
        {
            for (int i = 0; i < enemyManagerInterface.GetEnemyBacList.Count; i++)
            {
                // Friendly bacteria fight the boss only before state1 and before state3, and only
                // while a boss exists.
                if (enemyManagerInterface.GetEnemyBoss.Count > 0 && !state3 && !state1)
                {
                    // Only living, uninfected bacteria fight, and only while the boss is not in
                    // its hurt state. The boss uses a bounding box and the bacterium a sphere.
                    if (enemyManagerInterface.GetEnemyBoss[0].getBoundingBox().Intersects(enemyManagerInterface.GetEnemyBacList[i].getBoundingSphere()) && enemyManagerInterface.GetEnemyBacList[i].infected == false && enemyManagerInterface.GetEnemyBacList[i].dying == false && !enemyManagerInterface.GetEnemyBoss[0].hurt)
                    {
                        if (enemyManagerInterface.GetEnemyBacList[i].intersects == false)
                        {
                            enemyManagerInterface.GetEnemyBacList[i].intersects = true;
                        }
                        enemyManagerInterface.GetEnemyBacList[i].attacking = true;
                        // advancedattackingdelay is a single field shared by every overlapping
                        // bacterium. With three bacteria touching the boss at 16 ms per frame it
                        // grows by 48 ms per frame, so an exchange happens after about 21 frames.
                        // The exchange goes to whichever bacterium pushes the total past 1000.
                        advancedattackingdelay += gametime.ElapsedGameTime.Milliseconds;
                        if (enemyManagerInterface.GetEnemyBoss[0] != null && advancedattackingdelay > 1000)
                        {
                            // reset the weapontype so that the person who killed him gets the cash is unknown.
                            weaponType = 0;
                            // The bacterium takes the boss's gasDamage, and the boss takes the
                            // bacterium's base plus extra friendly damage. The timer then restarts
                            // from zero.
                            enemyManagerInterface.GetEnemyBacList[i].Injure(enemyManagerInterface.GetEnemyBoss[0].gasDamage, 0, weaponType);
                            enemyManagerInterface.GetEnemyBoss[0].Injure(enemyManagerInterface.GetEnemyBacList[i].friendlyBacteriaDamage + enemyManagerInterface.GetEnemyBacList[i].friendlyBacteriaExtraDamage);
                            advancedattackingdelay = 0;
                        }

                    }

                    // This check sits inside the bacterium loop, so it repeats once per bacterium
                    // and does not run at all when the list is empty. All four slots get bossHurt
                    // regardless of who is playing.
                    if (enemyManagerInterface.GetEnemyBoss[0].initialHealth < 1)
                    {
                        playerManagerInterface.GetPlayers[0].bossHurt = true;
                        playerManagerInterface.GetPlayers[1].bossHurt = true;
                        playerManagerInterface.GetPlayers[2].bossHurt = true;
                        playerManagerInterface.GetPlayers[3].bossHurt = true;
                    }
                }
            }
            if (!state3) //when in state3 the particles are still rendered
            {
                // stage3 is cleared on every call until the boss dies, which undoes any stage3
                // value left in the player objects.
                playerManagerInterface.GetPlayers[0].stage3 = false;
                playerManagerInterface.GetPlayers[1].stage3 = false;
                playerManagerInterface.GetPlayers[2].stage3 = false;
                playerManagerInterface.GetPlayers[3].stage3 = false;
            }
            if (enemyManagerInterface.GetEnemyBoss.Count > 0)
            {
                // state1 starts once the boss has lost initialHealth points. With maxHealth 1000
                // and initialHealth 300, it triggers at health 700 or below. It can only start
                // when no phase flag is set yet.
                if (!state1 && !state2 && !state3 && enemyManagerInterface.GetEnemyBoss[0].health <= enemyManagerInterface.GetEnemyBoss[0].maxHealth - enemyManagerInterface.GetEnemyBoss[0].initialHealth)
                {
                    state1 = true;
                }
                if (state1)
                {
                    // teleTimer counts milliseconds only while state1 holds, and it is reset when
                    // the teleport fires.
                    teleTimer += gametime.ElapsedGameTime.Milliseconds;
                }

                if (areaCleared && teleportSoundLock == 0)
                {
                    teleportOn = true;
                    soundInterface.GetSounds.teleportSound.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);
                    teleportSoundLock += 1;
                }
                // The teleport needs more than a second in state1, every player in the teleport
                // area, and a cleared area. The checks below add one more condition for solo play.
                if (teleTimer > 1000f && allPlayersInTeleport && areaCleared)
                {
                    //one player requirement
                    bool teleportActivation = false;
                    // In a solo game the teleport also waits for the A button on the controller of
                    // any playing slot. With more than one player it fires as soon as the
                    // conditions above hold.
                    if (playerManagerInterface.GetPlayerManager.CountPlayers() == 1)
                    {
                        for (int ii = 0; ii < playerManagerInterface.GetPlayers.Count; ii++)
                        {
                            if (playerManagerInterface.GetPlayers[ii].isPlaying && playerManagerInterface.GetPlayerManager.controllers[ii].gamePadState.IsButtonDown(Buttons.A))
                            {
                                teleportActivation = true;
                            }
                        }
                    }
                    if (playerManagerInterface.GetPlayerManager.CountPlayers() > 1)
                    {
                        teleportActivation = true;
                    }
                    //one player requirement. end

                    if (teleportActivation)
                    {
                        teleportOn = false;
                        enemyManagerInterface.GetEnemyBoss[0].playersAreClose = true;
                        playersAreClose = true;
                        #region changes of second phase of this boss
                        teleTimer = 0;
                        // The camera's bottom edge and Values.levelOffset shift by the same
                        // TerrainSeparationDistance, so view and level geometry move down to the
                        // boss terrain together.
                        cameraInterface.GetCamera.bottom += Values.TerrainSeparationDistance;
                        Values.levelOffset += new Vector3(0f, Values.TerrainSeparationDistance, 0f);
                        // Every power-up is switched off so none carry over from the previous
                        // area.
                        foreach (PowerUp puu in powerUps.puList)
                        {
                            puu.active = false;
                        }
                        // Only playing slots are moved to the fixed spawn points for their index.
                        // Only X and Y are set, so Z keeps its earlier value.
                        for (int i = 0; i < 4; i++)
                        {
                            if (playerManagerInterface.GetPlayers[i].isPlaying)
                            {
                                //positions
                                #region teleport positions
                                if (i == 0)
                                {
                                    playerManagerInterface.GetPlayers[i].position.X = 170f;
                                    playerManagerInterface.GetPlayers[i].position.Y = 300f;
                                }
                                else if (i == 1)
                                {
                                    playerManagerInterface.GetPlayers[i].position.X = 140f;
                                    playerManagerInterface.GetPlayers[i].position.Y = 280f;
                                }
                                else if (i == 2)
                                {
                                    playerManagerInterface.GetPlayers[i].position.X = 140f;
                                    playerManagerInterface.GetPlayers[i].position.Y = 335f;
                                }
                                else if (i == 3)
                                {
                                    playerManagerInterface.GetPlayers[i].position.X = 110f;
                                    playerManagerInterface.GetPlayers[i].position.Y = 370f;
                                }
                                #endregion teleport positions

                                playerManagerInterface.GetPlayers[i].onBossLevel = true;
                                // The side quest and its shared convert count are reset for each
                                // player who arrives on the boss level.
                                playerManagerInterface.GetPlayers[i].sQuestGained = false;
                                playerManagerInterface.GetPlayers[i].sQuestConvertCount = 0;
                            }
                        }
                        // Moving from state1 to state2 stops teleTimer from accumulating and
                        // enables the boss contact checks in CheckPlayerBoss.
                        state1 = false;
                        state2 = true;
                        #region boss level specific settings
                        // Each of the four tower types reapplies its parameters for the boss
                        // level.
                        weaponManagerInterface.GetWeaponManager.physicalTower.SetParameters();
                        weaponManagerInterface.GetWeaponManager.electricTower.SetParameters();
                        weaponManagerInterface.GetWeaponManager.poisonTower.SetParameters();
                        weaponManagerInterface.GetWeaponManager.radiationTower.SetParameters();
                        #endregion boss level specific settings
                        #endregion
                    }
                }
                // The death block runs once, because it sets state3 and is guarded by !state3.
                if (enemyManagerInterface.GetEnemyBoss[0].health < 1 && !state3)
                {
                    enemyManagerInterface.GetEnemyBoss[0].infected = false;
                    // With friendlyBacterias at zero the gas attack ends. areaCleared and
                    // teleportSoundLock are reset so the next level can trigger its teleport sound
                    // again.
                    friendlyBacterias = 0; //to force end of gas attack
                    areaCleared = false; //reset areaCleared for when carrying over to next level
                    teleportSoundLock = 0;
                    questLock = 1;
                    state3 = true;
                    pQuestClearSet = false; //rearm player quest timer sound when switching levels
                    pQuestClearSet8 = false;
                    // The quest timers are rearmed to the value used here, and questLock is set to
                    // 1.
                    addQuestItemTimer = 19000f;
                    playerManagerInterface.GetPlayers[0].stage3 = true;
                    playerManagerInterface.GetPlayers[1].stage3 = true;
                    playerManagerInterface.GetPlayers[2].stage3 = true;
                    playerManagerInterface.GetPlayers[3].stage3 = true;
                    // Passes all four player names and the current level number to the score
                    // screen, including names for slots that are not playing.
                    score.Activate(playerManagerInterface.GetPlayers[0].playerName, playerManagerInterface.GetPlayers[1].playerName, playerManagerInterface.GetPlayers[2].playerName, playerManagerInterface.GetPlayers[3].playerName, levelNumber);
                    cameraInterface.GetCamera.ZoomOut();
                    //count after leveling bonus is declared
                    if (playerManagerInterface.GetPlayers[0].pQuest == 8 && playerManagerInterface.GetPlayers[0].pQuestGained ||
                        playerManagerInterface.GetPlayers[1].pQuest == 8 && playerManagerInterface.GetPlayers[1].pQuestGained ||
                        playerManagerInterface.GetPlayers[2].pQuest == 8 && playerManagerInterface.GetPlayers[2].pQuestGained ||
                        playerManagerInterface.GetPlayers[3].pQuest == 8 && playerManagerInterface.GetPlayers[3].pQuestGained)
                    {
                        // Each playing slot gets one questConvertCount when any slot, playing or
                        // not, has gained player quest 8.
                        if (playerManagerInterface.GetPlayers[0].isPlaying)
                        {
                            playerManagerInterface.GetPlayers[0].questConvertCount += 1;
                        }
                        if (playerManagerInterface.GetPlayers[1].isPlaying)
                        {
                            playerManagerInterface.GetPlayers[1].questConvertCount += 1;
                        }
                        if (playerManagerInterface.GetPlayers[2].isPlaying)
                        {
                            playerManagerInterface.GetPlayers[2].questConvertCount += 1;
                        }
                        if (playerManagerInterface.GetPlayers[3].isPlaying)
                        {
                            playerManagerInterface.GetPlayers[3].questConvertCount += 1;
                        }
                    }
                    for (int j = 0; j < enemyManagerInterface.GetEnemyBacList.Count; j++)
                    {
                        // Every remaining bacterium is copied to the party list before the enemy
                        // list is cleared. Reversing these two steps would lose them.
                        enemyManagerInterface.GetPartyBacList.Add(enemyManagerInterface.GetEnemyBacList[j]);
                    }
                    enemyManagerInterface.GetEnemyBacList.Clear();
                    // The loop covers the whole party list, including any members added earlier.
                    // Members are lined up at X = k*20 - 200, so k=0 sits at -200 and k=10 at 0,
                    // and all sit 15 units above the camera's new bottom edge.
                    for (int k = 0; k < enemyManagerInterface.GetPartyBacList.Count; k++)
                    {
                        enemyManagerInterface.GetPartyBacList[k].saved();
                        // All combat, flight, giant and follow states are cleared, and rotation is
                        // zeroed, so only the happy dance shows.
                        enemyManagerInterface.GetPartyBacList[k].attacking = false;
                        enemyManagerInterface.GetPartyBacList[k].flying = false;
                        enemyManagerInterface.GetPartyBacList[k].intersects = false;
                        enemyManagerInterface.GetPartyBacList[k].happydance = true;
                        enemyManagerInterface.GetPartyBacList[k].giantBacteria = false;
                        enemyManagerInterface.GetPartyBacList[k].followPlayer = false;
                        enemyManagerInterface.GetPartyBacList[k].rotation.X = 0;
                        enemyManagerInterface.GetPartyBacList[k].rotation.Y = 0;
                        enemyManagerInterface.GetPartyBacList[k].rotation.Z = 0;
                        enemyManagerInterface.GetPartyBacList[k].position.X = (k * 20) - 200;
                        enemyManagerInterface.GetPartyBacList[k].position.Y = cameraInterface.GetCamera.bottom + 15;
                    }
                }
            }
        }

        /// <summary>
        /// Applies boss-to-player and player-to-boss effects for each playing slot. Contact, spit
        /// and melee are only checked in state2 with a boss present, while the timers and the pull
        /// below run for every playing slot.
        /// </summary>
        private void CheckPlayerBoss(GameTime gameTime)
        {
            // infectCloudBossTimer wraps back to zero once it passes 200 ms while the boss is
            // alive and state3 is off. It keeps growing in other states.
            infectCloudBossTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (!state3 && enemyManagerInterface.GetEnemyBoss.Count > 0 && infectCloudBossTimer > 200)
            {
                 //player hit by infect cloud timer
                infectCloudBossTimer = 0;
            }
            // damage is cleared once per call, so the charge branch starts each call from zero.
            damage = 0;
            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying)
                {
                    if (state2 && enemyManagerInterface.GetEnemyBoss.Count > 0 && !state3 && !state1)
                    {
                        // Berserk, spikeBall and infected players skip boss body contact entirely.
                        // Spit and melee below are still checked for them.
                        if (!playerManagerInterface.GetPlayers[i].berserk && !playerManagerInterface.GetPlayers[i].spikeBall && !playerManagerInterface.GetPlayers[i].isInfected) // player bounding sphere intercepting the enemy's 
                        {
                            if (enemyManagerInterface.GetEnemyBoss[0].getBoundingBox().Intersects(playerManagerInterface.GetPlayers[i].getBoundingSphere()))
                            {//player hit by boss enemy
                                // attackbossTimer is one shared counter, advanced by every
                                // overlapping player on every frame.
                                attackbossTimer += gameTime.ElapsedGameTime.Milliseconds;
                                if (enemyManagerInterface.GetEnemyBoss[0].charge) //boss charge damage
                                {
                                    // hitByBossCharge is checked first and then set, so a player
                                    // takes the charge hit once until that flag is cleared again.
                                    // jolt, charge and imunToBossCharge also block it.
                                    if (!playerManagerInterface.GetPlayers[i].hitByBossCharge && !playerManagerInterface.GetPlayers[i].jolt && !playerManagerInterface.GetPlayers[i].charge && !playerManagerInterface.GetPlayers[i].imunToBossCharge && !playerManagerInterface.GetPlayers[i].berserk && !playerManagerInterface.GetPlayers[i].spikeBall && !playerManagerInterface.GetPlayers[i].spikeBall)
                                    {
                                        damage = enemyManagerInterface.GetEnemyBoss[0].chargeDamage;
                                        playerManagerInterface.GetPlayers[i].hitByBossChargeTimer = 0;
                                        playerManagerInterface.GetPlayers[i].hitByBossCharge = true;
                                        if (damage > 0)
                                        {
                                            playerManagerInterface.GetPlayers[i].Injure(damage);
                                            ActivateDamageItem(playerManagerInterface.GetPlayers[i].position, damage, Values.damageColors[4]);
                                        }
                                        // Boss types 3 and 7 also knock the player away with
                                        // Fling(true), an explosion and a blast sound.
                                        if (enemyManagerInterface.GetEnemyBoss[0].bossType == 3 || enemyManagerInterface.GetEnemyBoss[0].bossType == 7)
                                        {
                                            playerManagerInterface.GetPlayers[i].charge = false;
                                            playerManagerInterface.GetPlayers[i].Fling(true);
                                            playerManagerInterface.GetPlayers[i].hitByBossChargeTimer = 0;
                                            playerManagerInterface.GetPlayers[i].hitByBossCharge = true;
                                            spriteEffect.ActivateExplosion(playerManagerInterface.GetPlayers[i].position);
                                            soundInterface.GetSounds.blastNuke.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);
                                        }
                                        // Every charge hit, whatever its damage, knocks the player
                                        // upward and applies the boss's poison.
                                        playerManagerInterface.GetPlayers[i].HitUp();
                                        playerManagerInterface.GetPlayers[i].poisonedDamageTime = enemyManagerInterface.GetEnemyBoss[0].poisonDamageTime;
                                        playerManagerInterface.GetPlayers[i].poisonDamageovertime = enemyManagerInterface.GetEnemyBoss[0].poisonDamage;
                                        playerManagerInterface.GetPlayers[i].poisoned = true;
                                    }
                                }
                                else //no boss charge damage, but still damage
                                {
                                    // Touching a non-charging boss deals no direct injury here.
                                    // Every 300 ms of accumulated contact, the type-specific
                                    // effects and poison are applied, and then the shared timer
                                    // restarts.
                                    if (attackbossTimer > 300)
                                    {
                                        // Boss types 5 and 8 stun the player unless they are
                                        // already stunned or in their hit state.
                                        if (enemyManagerInterface.GetEnemyBoss[0].bossType == 5 || enemyManagerInterface.GetEnemyBoss[0].bossType == 8)
                                        {
                                            if (!playerManagerInterface.GetPlayers[i].stunned && !playerManagerInterface.GetPlayers[i].playerHit)
                                            {
                                                spriteEffect.ActivateElectricStartAndEnd(playerManagerInterface.GetPlayers[i].position);
                                                playerManagerInterface.GetPlayers[i].stunned = true;
                                            }
                                        }
                                        // Type 3 flings with Fling(false) only when the player is
                                        // not in the hit state. Type 7 below flings with
                                        // Fling(true) every time.
                                        if (enemyManagerInterface.GetEnemyBoss[0].bossType == 3 && !playerManagerInterface.GetPlayers[i].playerHit) //giant is a goner
                                        {
                                            playerManagerInterface.GetPlayers[i].charge = false;
                                            playerManagerInterface.GetPlayers[i].Fling(false);
                                            playerManagerInterface.GetPlayers[i].hitByBossChargeTimer = 0;
                                            playerManagerInterface.GetPlayers[i].hitByBossCharge = true;
                                            spriteEffect.ActivateExplosion(playerManagerInterface.GetPlayers[i].position);
                                            soundInterface.GetSounds.blastNuke.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);
                                        }
                                        else if (enemyManagerInterface.GetEnemyBoss[0].bossType == 7)
                                        {
                                            playerManagerInterface.GetPlayers[i].charge = false;
                                            playerManagerInterface.GetPlayers[i].Fling(true);
                                            playerManagerInterface.GetPlayers[i].hitByBossChargeTimer = 0;
                                            playerManagerInterface.GetPlayers[i].hitByBossCharge = true;
                                            spriteEffect.ActivateExplosion(playerManagerInterface.GetPlayers[i].position);
                                            soundInterface.GetSounds.blastNuke.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);
                                        }
                                        // Poison is applied on each 300 ms tick for every boss
                                        // type.
                                        playerManagerInterface.GetPlayers[i].poisonedDamageTime = enemyManagerInterface.GetEnemyBoss[0].poisonDamageTime;
                                        playerManagerInterface.GetPlayers[i].poisonDamageovertime = enemyManagerInterface.GetEnemyBoss[0].poisonDamage;
                                        playerManagerInterface.GetPlayers[i].poisoned = true;
                                        attackbossTimer = 0;
                                    }
                                }
                            }
                        }
                        // Spit projectiles are checked against each playing player. Inactive spit,
                        // and players who are infected or in any of the listed ability states, are
                        // skipped.
                        if (enemyManagerInterface.GetEnemyManager.bossSpitList.Count > 0)
                        {
                            for (int j = 0; j < enemyManagerInterface.GetEnemyManager.bossSpitList.Count; j++)
                            {
                                if (enemyManagerInterface.GetEnemyManager.bossSpitList[j].active && !playerManagerInterface.GetPlayers[i].isInfected && !playerManagerInterface.GetPlayers[i].berserk && !playerManagerInterface.GetPlayers[i].spikeBall && !playerManagerInterface.GetPlayers[i].charge && !playerManagerInterface.GetPlayers[i].jolt 
                                    && !playerManagerInterface.GetPlayers[i].dash && !playerManagerInterface.GetPlayers[i].toxicDash) // don't check the collision for inactive ones
                                {
                                    BoundingSphere bossSpitSphere = enemyManagerInterface.GetEnemyManager.bossSpitList[j].getBoundingSphere();
                                    if (bossSpitSphere.Intersects(playerManagerInterface.GetPlayers[i].getBoundingSphere()))
                                    {
                                        // Spit damage comes from the projectile itself, not from
                                        // the boss.
                                        playerManagerInterface.GetPlayers[i].Injure(enemyManagerInterface.GetEnemyManager.bossSpitList[j].damage);
                                        damageColor = Values.damageColors[4];
                                        ActivateDamageItem(playerManagerInterface.GetPlayers[i].position, enemyManagerInterface.GetEnemyManager.bossSpitList[j].damage, damageColor);
                                        // The rider depends on the boss type: types 4 and 9 poison
                                        // the player, and types 5 and 8 stun them.
                                        if (enemyManagerInterface.GetEnemyBoss[0].bossType == 4 || enemyManagerInterface.GetEnemyBoss[0].bossType == 9)
                                        {
                                            playerManagerInterface.GetPlayers[i].poisonedDamageTime = enemyManagerInterface.GetEnemyBoss[0].poisonDamageTime;
                                            playerManagerInterface.GetPlayers[i].poisonDamageovertime = enemyManagerInterface.GetEnemyBoss[0].poisonDamage;
                                            playerManagerInterface.GetPlayers[i].poisoned = true;
                                        }
                                        else if (enemyManagerInterface.GetEnemyBoss[0].bossType == 5 || enemyManagerInterface.GetEnemyBoss[0].bossType == 8)
                                        {
                                            if (!playerManagerInterface.GetPlayers[i].stunned)
                                            {
                                                spriteEffect.ActivateElectricStartAndEnd(playerManagerInterface.GetPlayers[i].position);
                                                playerManagerInterface.GetPlayers[i].stunned = true;
                                            }
                                        }
                                        // Exploding spit also flings the player, unless a boss
                                        // knockback has already set hitByBossCharge.
                                        if (enemyManagerInterface.GetEnemyManager.bossSpitList[j].exploding && !playerManagerInterface.GetPlayers[i].hitByBossCharge)
                                        {
                                            playerManagerInterface.GetPlayers[i].charge = false;
                                            playerManagerInterface.GetPlayers[i].Fling(true);
                                            playerManagerInterface.GetPlayers[i].hitByBossChargeTimer = 0;
                                            playerManagerInterface.GetPlayers[i].hitByBossCharge = true;
                                            spriteEffect.ActivateExplosion(enemyManagerInterface.GetEnemyManager.bossSpitList[j].position);
                                            soundInterface.GetSounds.blastNuke.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);
                                        }
                                        // A spit is switched off on its first hit, so it cannot
                                        // damage a second player or the same player twice.
                                        enemyManagerInterface.GetEnemyManager.bossSpitList[j].active = false;
                                    }
                                }
                            }
                        }
                        /*
                         *  player melee attack on boss
                         * */
                        if (playerManagerInterface.GetPlayers[i].meleeAttacked && !playerManagerInterface.GetPlayers[i].hitBoss)
                        {
                            if (playerManagerInterface.GetPlayers[i].getWeaponBoundingSphere().Intersects(enemyManagerInterface.GetEnemyBoss[0].getBoundingBox()))
                            {
                                damageColor = Values.damageColors[0];
                                soundInterface.GetSounds.PlaySwing();
                                // The damage number color follows the player's currentState 1 to
                                // 3. Any other state keeps damageColors[0], which was set just
                                // above.
                                if (playerManagerInterface.GetPlayers[i].currentState == 1)
                                {
                                    damageColor = Values.damageColors[0];
                                }
                                else if (playerManagerInterface.GetPlayers[i].currentState == 2)
                                {
                                    damageColor = Values.damageColors[1];
                                }
                                else if (playerManagerInterface.GetPlayers[i].currentState == 3)
                                {
                                    damageColor = Values.damageColors[2];
                                }
                                // Melee damage is split by player count, so a meleeDamage of 30 in
                                // a three-player game deals 10.
                                enemyManagerInterface.GetEnemyBoss[0].Injure(playerManagerInterface.GetPlayers[i].meleeDamage / numberOfPlayers);
                                // The hit star and damage number appear only when the boss is not
                                // in its hurt state, but the Injure call above runs either way.
                                if (!enemyManagerInterface.GetEnemyBoss[0].hurt)
                                {
                                    spriteEffect.ActivateHitStar(playerManagerInterface.GetPlayers[i].getWeaponBoundingSphere().Center);
                                    ActivateDamageItem(playerManagerInterface.GetPlayers[i].position, playerManagerInterface.GetPlayers[i].meleeDamage / numberOfPlayers, damageColor);
                                }
                                playerManagerInterface.GetPlayers[i].hitBoss = true;
                            }
                        }
                    }
                    if (playerManagerInterface.GetPlayers[i].hitBoss) // on - off switch for melee damage on boss
                    {
                        // hitBossTimer grows while hitBoss is set. Once it passes 300 ms both are
                        // reset, so each player can land at most one melee hit about every 300 ms.
                        playerManagerInterface.GetPlayers[i].hitBossTimer += gameTime.ElapsedGameTime.Milliseconds;
                    }
                    if (playerManagerInterface.GetPlayers[i].hitBossTimer > 300)
                    {
                        playerManagerInterface.GetPlayers[i].hitBossTimer = 0;
                        playerManagerInterface.GetPlayers[i].hitBoss = false;
                    }
                    //Boss powers
                    if (enemyManagerInterface.GetEnemyBoss[0].sucking && !playerManagerInterface.GetPlayers[i].flung) // can be fleed from by dash
                    {
                        // The boss pull only moves the player along X, with Y zeroed and Z left at
                        // its normalized value. The pull is the direction to the boss times
                        // suckingPower, scaled up by the player's speedBonus, so with a speedBonus
                        // of 0 the X pull equals the direction's X times suckingPower. A flung
                        // player is not pulled.
                        Vector3 toVector = Vector3.Normalize(enemyManagerInterface.GetEnemyBoss[0].position - playerManagerInterface.GetPlayers[i].position);
                        toVector.X *= enemyManagerInterface.GetEnemyBoss[0].suckingPower * (1 + (playerManagerInterface.GetPlayers[i].speedBonus / 2));
                        toVector.Y = 0;
                        playerManagerInterface.GetPlayers[i].position += toVector;
                    }
                }
            }
        }
    }
}
