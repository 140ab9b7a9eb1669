using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Infected
{
    /// <summary>
    /// It is called collision detection but it carries out every calculation which affects any collision or hit between two or more objects.
    /// </summary>
    public partial class CollisionDetection : DrawableGameComponent, CollisionDetectionInterface
    {
        #region Private methods for calculation
        /// <summary>
        /// Calculations happening here.
        /// </summary>
        private void CheckCollision(GameTime gameTime)
        {
            // Frame time in milliseconds as a float. Every timer this method advances (acid,
            // electric bolt tick, splash lifetime, dying time, ability windows, toxic dash puffs)
            // grows by this amount, so all those thresholds are in milliseconds. At 60 frames per
            // second it is about 16.7.
            float elapsedMilliseconds = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            
            #region Sucked-in boss affects Sprite Effects
            // Reads GetEnemyBoss[0] without a count check, so the boss list must hold an entry
            // whenever this method runs; the quest blocks below read it the same way. Only a boss
            // whose bossType is 7 drives the suck effect.
            if (enemyManagerInterface.GetEnemyBoss[0].bossType == 7)
            {
                // suckingLock makes the sound and effect fire once each time the boss enters
                // animation clip 3, rather than on every frame the clip plays.
                if (!suckingLock && enemyManagerInterface.GetEnemyBoss[0].activeAnimationClipIndex.Equals(3))
                {
                    // Plays the suck sound at the shared effect volume with no pitch or pan
                    // change, then starts the suck sprite effect at the boss position.
                    soundInterface.GetSounds.suck.Play(soundInterface.GetSounds.soundEffectVolume, 0, 0);
                    spriteEffect.ActivateSuck(enemyManagerInterface.GetEnemyBoss[0].position);
                    suckingLock = true;
                }

                // Leaving clip 3 releases the lock, so the next time the boss enters clip 3 the
                // sound and effect play again.
                if (enemyManagerInterface.GetEnemyBoss[0].activeAnimationClipIndex != 3)
                {
                    suckingLock = false;
                }
            }
            #endregion
            #region Activate P4 Quest
            // Runs while state2 is set, the boss is not hurt and state3 is clear. pQuestClearSet8
            // is set at the end of the block and is part of every player test, so the player
            // updates happen only on the first frame this outer condition holds.
            if (state2 && !enemyManagerInterface.GetEnemyBoss[0].hurt && !state3)
            {
                // Indexes player slots 0 to 3 directly, so the players list must hold at least
                // four entries. A playing player below quest 8 moves to quest 8 with
                // questConvertCount reset to 0 and sQuestGained cleared; a player already at 8 or
                // above keeps its progress.
                if ((playerManagerInterface.GetPlayers[0].isPlaying) && playerManagerInterface.GetPlayers[0].pQuest < 8 && !pQuestClearSet8)
                {
                    playerManagerInterface.GetPlayers[0].pQuest = 8;
                    playerManagerInterface.GetPlayers[0].questConvertCount = 0;
                    playerManagerInterface.GetPlayers[0].sQuestGained = false;
                }

                if ((playerManagerInterface.GetPlayers[1].isPlaying) && playerManagerInterface.GetPlayers[1].pQuest < 8 && !pQuestClearSet8)
                {
                    playerManagerInterface.GetPlayers[1].pQuest = 8;
                    playerManagerInterface.GetPlayers[1].questConvertCount = 0;
                    playerManagerInterface.GetPlayers[1].sQuestGained = false;
                }

                if ((playerManagerInterface.GetPlayers[2].isPlaying) && playerManagerInterface.GetPlayers[2].pQuest < 8 && !pQuestClearSet8)
                {
                    playerManagerInterface.GetPlayers[2].pQuest = 8;
                    playerManagerInterface.GetPlayers[2].questConvertCount = 0;
                    playerManagerInterface.GetPlayers[2].sQuestGained = false;
                }

                if ((playerManagerInterface.GetPlayers[3].isPlaying) && playerManagerInterface.GetPlayers[3].pQuest < 8 && !pQuestClearSet8)
                {
                    playerManagerInterface.GetPlayers[3].pQuest = 8;
                    playerManagerInterface.GetPlayers[3].questConvertCount = 0;
                    playerManagerInterface.GetPlayers[3].sQuestGained = false;
                }

                // Set even when no player was changed, so later frames skip all four player
                // updates.
                pQuestClearSet8 = true;
            }
            #endregion
            #region Check if boss gets hit
            // While the boss is hurt, two things happen: a one-shot raise to quest 7, and a
            // running count of bacteria that have turned healthy.
            if (enemyManagerInterface.GetEnemyBoss[0].hurt)
            {
                #region Set P3 Quest
                // pQuestClearSet makes the quest 7 raise happen only once. A playing player
                // already at 7 or beyond is left as is; for example, a player at 8 stays at 8.
                if (!pQuestClearSet)
                {
                    if ((playerManagerInterface.GetPlayers[0].isPlaying) && playerManagerInterface.GetPlayers[0].pQuest < 7)
                    {
                        playerManagerInterface.GetPlayers[0].pQuest = 7;
                        playerManagerInterface.GetPlayers[0].questConvertCount = 0;
                        playerManagerInterface.GetPlayers[0].sQuestGained = false;
                    }

                    if ((playerManagerInterface.GetPlayers[1].isPlaying) && playerManagerInterface.GetPlayers[1].pQuest < 7)
                    {
                        playerManagerInterface.GetPlayers[1].pQuest = 7;
                        playerManagerInterface.GetPlayers[1].questConvertCount = 0;
                        playerManagerInterface.GetPlayers[1].sQuestGained = false;
                    }

                    if ((playerManagerInterface.GetPlayers[2].isPlaying) && playerManagerInterface.GetPlayers[2].pQuest < 7)
                    {
                        playerManagerInterface.GetPlayers[2].pQuest = 7;
                        playerManagerInterface.GetPlayers[2].questConvertCount = 0;
                        playerManagerInterface.GetPlayers[2].sQuestGained = false;
                    }

                    if ((playerManagerInterface.GetPlayers[3].isPlaying) && playerManagerInterface.GetPlayers[3].pQuest < 7)
                    {
                        playerManagerInterface.GetPlayers[3].pQuest = 7;
                        playerManagerInterface.GetPlayers[3].questConvertCount = 0;
                        playerManagerInterface.GetPlayers[3].sQuestGained = false;
                    }

                    pQuestClearSet = true;
                }
                #endregion
                #region Count friendly bacterias

                // Counts each bacterium once per healthy spell. A healthy bacterium without the
                // counted mark adds 1 to friendlyBacterias and to questConvertCount of each
                // playing player, then gets the mark. An infected bacterium loses the mark, so if
                // it turns healthy again it counts again. Example: three healthy, unmarked
                // bacteria with two players playing add 3 to friendlyBacterias and 3 to each of
                // the two counts, then nothing on the next frame.
                for (int i = 0; i < enemyManagerInterface.GetEnemyBacList.Count; i++)
                {
                    if (!enemyManagerInterface.GetEnemyBacList[i].infected && !enemyManagerInterface.GetEnemyBacList[i].counted)
                    {
                        friendlyBacterias++;
                        enemyManagerInterface.GetEnemyBacList[i].counted = true;

                        if (playerManagerInterface.GetPlayers[0].isPlaying)
                            playerManagerInterface.GetPlayers[0].questConvertCount++;

                        if (playerManagerInterface.GetPlayers[1].isPlaying)
                            playerManagerInterface.GetPlayers[1].questConvertCount++;

                        if (playerManagerInterface.GetPlayers[2].isPlaying)
                            playerManagerInterface.GetPlayers[2].questConvertCount++;

                        if (playerManagerInterface.GetPlayers[3].isPlaying)
                            playerManagerInterface.GetPlayers[3].questConvertCount++;
                    }
                    else if (enemyManagerInterface.GetEnemyBacList[i].infected)
                        enemyManagerInterface.GetEnemyBacList[i].counted = false;
                }

                #endregion
            }
            #endregion
            #region Check EnemyBacList

            // First bacteria pass: S1 promotion, minimum XP, giant reset, follow bubble and
            // blocking between following bacteria. It runs before the player loop, so the sQuest
            // and sQuestGained read here hold the values the player loop left on the previous
            // call.
            for (int i = 0; i < enemyManagerInterface.GetEnemyBacList.Count; i++)
            {
                #region S1 Quest
                // Promotes one bacterium to a giant when bigBacs is exactly 1. The first infected
                // super bacterium that is not yet a giant gets full health and the giant flag, and
                // bigBacs drops to 0, which stops any further promotion in this pass. It also
                // needs sQuest 0 and sQuestGained, both copied from the last playing player in the
                // player loop.
                if (bigBacs == 1 && sQuestGained
                    && enemyManagerInterface.GetEnemyBacList[i].super && sQuest == 0
                    && enemyManagerInterface.GetEnemyBacList[i].infected && !enemyManagerInterface.GetEnemyBacList[i].giantBacteria)
                {
                    enemyManagerInterface.GetEnemyBacList[i].health = enemyManagerInterface.GetEnemyBacList[i].maxHealth;
                    enemyManagerInterface.GetEnemyBacList[i].giantBacteria = true;
                    bigBacs--;
                }
                #endregion

                // From level 2 on, a bacterium whose four XP values sum to less than 1 gets one
                // poison XP, so each such bacterium carries at least one point. For example,
                // 0+0+0+0 becomes poiXP 1; a sum of 1 or more is left alone.
                if (levelNumber > 1)
                {
                    if (enemyManagerInterface.GetEnemyBacList[i].elecXP + enemyManagerInterface.GetEnemyBacList[i].physXP + enemyManagerInterface.GetEnemyBacList[i].poiXP + enemyManagerInterface.GetEnemyBacList[i].radiXP < 1)
                    {
                        enemyManagerInterface.GetEnemyBacList[i].poiXP += 1;
                    }
                }

                // Infected giants lose the giant flag when the shared sQuest is not 0, or failing
                // that while state2 is set. Healthy giants keep it in both cases.
                if (sQuest != 0 && enemyManagerInterface.GetEnemyBacList[i].giantBacteria && enemyManagerInterface.GetEnemyBacList[i].infected)
                {
                    enemyManagerInterface.GetEnemyBacList[i].giantBacteria = false;
                }
                else if (enemyManagerInterface.GetEnemyBacList[i].giantBacteria && enemyManagerInterface.GetEnemyBacList[i].infected && state2)
                {
                    enemyManagerInterface.GetEnemyBacList[i].giantBacteria = false;
                }

                #region Activate BubbleSpriteEffect
                // Starts the bubble effect once when a bacterium begins following a player and
                // ends it once when it stops. heartSprite records whether the effect was started,
                // so neither call repeats on each frame.
                if (enemyManagerInterface.GetEnemyBacList[i].followPlayer)
                {
                    if (!enemyManagerInterface.GetEnemyBacList[i].heartSprite)
                    {
                        spriteEffect.ActivateBubble(enemyManagerInterface.GetEnemyBacList[i]);
                        enemyManagerInterface.GetEnemyBacList[i].heartSprite = true;
                    }
                }
                else if (enemyManagerInterface.GetEnemyBacList[i].heartSprite)
                {
                    // InactivateBubble takes no target, so it is called without naming whose
                    // bubble ends.
                    spriteEffect.InactivateBubble();
                    enemyManagerInterface.GetEnemyBacList[i].heartSprite = false;
                }
                #endregion

                #region Friendly Bacteria blocking

                // Pairwise check among healthy bacteria that follow the same player number. When
                // two overlap and neither is stopped, bacterium i stops and j is set moving. The
                // outer loop reaches the lower index first, so that one is stopped. For example,
                // with bacteria 2 and 5 overlapping, i=2, j=5 stops 2; later i=5, j=2 fails
                // because 2 is already stopped.
                for (int j = 0; j < enemyManagerInterface.GetEnemyBacList.Count; j++)
                {
                    if (!enemyManagerInterface.GetEnemyBacList[i].Equals(enemyManagerInterface.GetEnemyBacList[j])
                        && !enemyManagerInterface.GetEnemyBacList[i].infected
                        && !enemyManagerInterface.GetEnemyBacList[j].infected
                        && (enemyManagerInterface.GetEnemyBacList[i].followPlayerNumber == enemyManagerInterface.GetEnemyBacList[j].followPlayerNumber)
                        && enemyManagerInterface.GetEnemyBacList[i].followPlayer
                        && enemyManagerInterface.GetEnemyBacList[j].followPlayer)
                    {
                        BoundingSphere bs = enemyManagerInterface.GetEnemyBacList[i].getBoundingSphere();

                        if (bs.Intersects(enemyManagerInterface.GetEnemyBacList[j].getBoundingSphere()) && !enemyManagerInterface.GetEnemyBacList[i].stopMoving && !enemyManagerInterface.GetEnemyBacList[j].stopMoving)
                        {
                            enemyManagerInterface.GetEnemyBacList[i].stopMoving = true;
                            enemyManagerInterface.GetEnemyBacList[j].stopMoving = false;
                        }
                    }

                }

                #endregion
            }
            #endregion

            #region EnemyBacList checking for poison and walking acid cloud production
            // Second bacteria pass: poison number display, the acid trail from walking lane
            // bacteria, then bullet hits on each bacterium and, for bullets that miss it, on the
            // boss.
            for (int i = 0; i < enemyManagerInterface.GetEnemyBacList.Count; i++)
            {
                #region Check for Poison damage overtime (display for 4-bac)
                // Shows a poison number for a poisoned bacterium that still has health whenever
                // poisonTimer is above 490. This only draws the number; no health is taken here.
                if (enemyManagerInterface.GetEnemyBacList[i].poisoned 
                    && enemyManagerInterface.GetEnemyBacList[i].poisonTimer > 490 && enemyManagerInterface.GetEnemyBacList[i].health > 0)
                {
                    // The damageColors indexes follow weaponType minus one across this method: 0
                    // physical, 1 electric, 2 poison, 3 radiation (weaponType 1 to 4). Index 4 is
                    // used for bacteria spit.
                    damageColor = Values.damageColors[2];

                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[i].position, enemyManagerInterface.GetEnemyBacList[i].poisonDamageovertime, damageColor);
                }
                //check if bacteria is so called virusus lane bacteria and is infected
                if (enemyManagerInterface.GetEnemyBacList[i].type == 4
                    && enemyManagerInterface.GetEnemyBacList[i].infected
                    //is bac left his movement station
                    && !enemyManagerInterface.GetEnemyBacList[i].attacking
                    //check if it is able to shoot on it own
                    && enemyManagerInterface.GetEnemyBacList[i].target == null)
                {//bac proceeds and secretes some acid on walk
                    // acidTimer only grows while the type 4 bacterium is infected, not attacking
                    // and without a target, so time spent attacking or shooting does not count
                    // toward the next acid spot.
                    enemyManagerInterface.GetEnemyBacList[i].acidTimer += elapsedMilliseconds;
                    // After 1200 ms of walking, the first inactive acid in the pooled acidList is
                    // activated at the bacterium with its spitDamage and the level number. If
                    // every acid is active, none is placed, yet the timer still resets, so the
                    // next try comes another 1200 ms later. At 16.7 ms frames that is about 72
                    // frames.
                    if (enemyManagerInterface.GetEnemyBacList[i].acidTimer > 1200)
                    {//try to find a free spot in acid list and activate if there is one 
                        for (int j = 0; j < acidList.Count; j++)
                        {
                            if (!acidList[j].active)
                            {
                                acidList[j].Activate(enemyManagerInterface.GetEnemyBacList[i].position,
                                    enemyManagerInterface.GetEnemyBacList[i].spitDamage,
                                    levelNumber);
                                break;
                            }
                        }
                        enemyManagerInterface.GetEnemyBacList[i].acidTimer = 0;
                    }
                }
                #endregion

                #region Check for damages from Bullets

                // Bullet hits on bacterium i; only active bullets are tested.
                for (int j = 0; j < weaponManagerInterface.GetBullets.Count; j++)
                {
                    if (weaponManagerInterface.GetBullets[j].active)
                    {
                        // Turns the bullet's 1-based playerNumber into a 0-based index into the
                        // player list. For example, playerNumber 2 reads player slot 1's damage
                        // stats.
                        bulletOwner = weaponManagerInterface.GetBullets[j].playerNumber - 1;

                        BoundingSphere bS1 = weaponManagerInterface.GetBullets[j].getBoundingSphere();

                        // A bullet damages an infected, non-dying bacterium only if state3 is
                        // clear and the bullet is not the last index recorded on that bacterium.
                        // Recording j in bulletNumber keeps a piercing bullet, which stays active,
                        // from hitting the same bacterium again on later frames. Only the most
                        // recent bullet index is remembered.
                        if (bS1.Intersects(enemyManagerInterface.GetEnemyBacList[i].getBoundingSphere()) &&
                            (enemyManagerInterface.GetEnemyBacList[i].infected)
                            && enemyManagerInterface.GetEnemyBacList[i].bulletNumber != j
                            && !enemyManagerInterface.GetEnemyBacList[i].dying 
                            && !state3)
                        {
                            enemyManagerInterface.GetEnemyBacList[i].bulletNumber = j;

                            enemyManagerInterface.GetEnemyBacList[i].hitByBulletTimer = 0;

                            // Damage is the owner's stat for that bullet type minus the
                            // bacterium's matching protection, so it can be zero or negative. For
                            // example, stunShotDamage 8 against protectionElectric 10 gives -2: no
                            // injury follows, though a poison bullet in that state still shows a
                            // marker and still poisons.
                            if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.RADIATION_BULLET))
                            {
                                weaponType = 4;
                                damageColor = Values.damageColors[3];
                                bulletDamage = playerManagerInterface.GetPlayers[bulletOwner].rangedDamage - enemyManagerInterface.GetEnemyBacList[i].protectionRadiation;
                            }
                            // This starts a separate if rather than continuing the radiation test.
                            // A radiation bullet matches nothing in this chain, so the values set
                            // just above stay in place.
                            if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.POISON_BULLET))
                            {
                                weaponType = 3;
                                damageColor = Values.damageColors[2];
                                bulletDamage = playerManagerInterface.GetPlayers[bulletOwner].poisonAmmoDamage - enemyManagerInterface.GetEnemyBacList[i].protectionPoison;
                            }
                            else if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.PHYSICAL_BULLET))
                            {
                                weaponType = 1;
                                damageColor = Values.damageColors[0];
                                bulletDamage = playerManagerInterface.GetPlayers[bulletOwner].piercingShotDamage - enemyManagerInterface.GetEnemyBacList[i].protectionPhysical;
                            }
                            else if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.ELECTRIC_BULLET))
                            {
                                weaponType = 2;
                                damageColor = Values.damageColors[1];
                                bulletDamage = playerManagerInterface.GetPlayers[bulletOwner].stunShotDamage - enemyManagerInterface.GetEnemyBacList[i].protectionElectric;
                            }

                            // A radiation hit needs positive damage. Giant bacteria share one
                            // counter, bigBacHitByBullets. Each hit adds 1, and only when it
                            // passes 4 does Injure run and the counter reset, so a giant takes
                            // damage on every fifth qualifying bullet: hits 1 to 4 do nothing and
                            // hit 5 injures. The counter is one field for all giants and all
                            // bullet types, so hits on different giants add up together. The
                            // number is shown on every hit.
                            if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.RADIATION_BULLET))
                            {
                                if(bulletDamage > 0)
                                {
                                    if (enemyManagerInterface.GetEnemyBacList[i].giantBacteria)
                                    {
                                        bigBacHitByBullets++;

                                        if (bigBacHitByBullets > 4)
                                        {
                                            enemyManagerInterface.GetEnemyBacList[i].Injure(bulletDamage, weaponManagerInterface.GetBullets[j].playerNumber, weaponType);

                                            bigBacHitByBullets = 0;
                                        }
                                    }
                                    else
                                    {
                                        enemyManagerInterface.GetEnemyBacList[i].Injure(bulletDamage, weaponManagerInterface.GetBullets[j].playerNumber, weaponType);
                                    }

                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[i].position, bulletDamage, damageColor);
                                }
                            }
                            else if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.PHYSICAL_BULLET))
                            {
                                if (bulletDamage > 0)
                                {
                                    if (enemyManagerInterface.GetEnemyBacList[i].giantBacteria)
                                    {
                                        bigBacHitByBullets++;

                                        if (bigBacHitByBullets > 4)
                                        {
                                            enemyManagerInterface.GetEnemyBacList[i].Injure(bulletDamage, weaponManagerInterface.GetBullets[j].playerNumber, weaponType);

                                            bigBacHitByBullets = 0;
                                        }
                                    }
                                    else
                                    {
                                        enemyManagerInterface.GetEnemyBacList[i].Injure(bulletDamage, weaponManagerInterface.GetBullets[j].playerNumber, weaponType);
                                    }

                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[i].position, bulletDamage, damageColor);
                                }
                            }
                            else if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.ELECTRIC_BULLET) && bulletDamage > 0)
                            {
                                if (enemyManagerInterface.GetEnemyBacList[i].giantBacteria)
                                {
                                    bigBacHitByBullets++;

                                    if (bigBacHitByBullets > 4)
                                    {
                                        enemyManagerInterface.GetEnemyBacList[i].Injure(bulletDamage, weaponManagerInterface.GetBullets[j].playerNumber, weaponType);

                                        bigBacHitByBullets = 0;
                                    }
                                }
                                else
                                {
                                    enemyManagerInterface.GetEnemyBacList[i].Injure(bulletDamage, weaponManagerInterface.GetBullets[j].playerNumber, weaponType);
                                }

                                // Stuns a bacterium that is not already stunned and is not type 2.
                                // The current speedBonus is kept in oldSpeedBonus, stunnedTimer
                                // restarts and the stun flag is set, with a spark effect at the
                                // bacterium.
                                if (!enemyManagerInterface.GetEnemyBacList[i].stunned && enemyManagerInterface.GetEnemyBacList[i].type != 2)
                                {
                                    spriteEffect.ActivateElectricStartAndEnd(enemyManagerInterface.GetEnemyBacList[i].position);
                                    enemyManagerInterface.GetEnemyBacList[i].oldSpeedBonus = enemyManagerInterface.GetEnemyBacList[i].speedBonus;
                                    enemyManagerInterface.GetEnemyBacList[i].stunnedTimer = 0;
                                    enemyManagerInterface.GetEnemyBacList[i].stunned = true;
                                }

                                ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[i].position, bulletDamage, damageColor);
                            }

                            // Poison hits injure only with positive damage. Otherwise the
                            // ActivateDamageItem overload without an amount shows a bare marker at
                            // the bacterium.
                            if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.POISON_BULLET))
                            {
                                if(bulletDamage > 0)
                                {
                                    if (enemyManagerInterface.GetEnemyBacList[i].giantBacteria)
                                    {
                                        bigBacHitByBullets++;

                                        if (bigBacHitByBullets > 4)
                                        {
                                            enemyManagerInterface.GetEnemyBacList[i].Injure(bulletDamage, weaponManagerInterface.GetBullets[j].playerNumber, weaponType);

                                            bigBacHitByBullets = 0;
                                        }
                                    }
                                    else
                                    {
                                        enemyManagerInterface.GetEnemyBacList[i].Injure(bulletDamage, weaponManagerInterface.GetBullets[j].playerNumber, weaponType);
                                    }

                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[i].position, bulletDamage, damageColor);
                                }
                                else
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[i].position, damageColor);
                                }

                                // Any poison bullet hit, even one fully absorbed by protection,
                                // poisons a bacterium unless it is type 3. The owner's
                                // poisonDamageTime and poisonDamage are copied onto it, replacing
                                // earlier poison values.
                                if(enemyManagerInterface.GetEnemyBacList[i].type != 3)
                                {
                                    enemyManagerInterface.GetEnemyBacList[i].poisonedDamageTime = playerManagerInterface.GetPlayers[bulletOwner].poisonDamageTime;
                                    enemyManagerInterface.GetEnemyBacList[i].poisonDamageovertime = playerManagerInterface.GetPlayers[bulletOwner].poisonDamage;
                                    enemyManagerInterface.GetEnemyBacList[i].poisoned = true;
                                }
                            }

                            // Physical bullets stay active and pass through; every other type is
                            // used up by its first hit.
                            if (!weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.PHYSICAL_BULLET))
                            {
                                weaponManagerInterface.GetBullets[j].active = false;
                            }
                            // Leaves the bullet loop after one hit, so bacterium i takes at most
                            // one bullet per frame; the remaining bullets are tried against it on
                            // the next frame.
                            break;
                        }
                        else if (enemyManagerInterface.GetEnemyBoss.Count > 0 && state2)
                        {
                            // The boss is tested by intersecting its bounding box with the bullet
                            // sphere.
                            if (enemyManagerInterface.GetEnemyBoss[0].getBoundingBox().Intersects(weaponManagerInterface.GetBullets[j].getBoundingSphere()) &&
                        !enemyManagerInterface.GetEnemyBoss[0].bulletNumber.Equals(j))
                            {
                                enemyManagerInterface.GetEnemyBoss[0].bulletNumber = j;
                                enemyManagerInterface.GetEnemyBoss[0].hitByBulletTimer = 0;

                                    // Boss damage is the owner's raw stat for the bullet type,
                                    // with no protection subtracted.
                                    if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.POISON_BULLET))
                                    {
                                        weaponType = 3;
                                        damageColor = Values.damageColors[2];
                                        bulletDamage = playerManagerInterface.GetPlayers[bulletOwner].poisonAmmoDamage;
                                    }
                                    else if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.RADIATION_BULLET))
                                    {
                                        weaponType = 4;
                                        damageColor = Values.damageColors[3];
                                        bulletDamage = playerManagerInterface.GetPlayers[bulletOwner].rangedDamage;
                                    }
                                    else if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.ELECTRIC_BULLET))
                                    {
                                        weaponType = 2;
                                        damageColor = Values.damageColors[1];
                                        bulletDamage = playerManagerInterface.GetPlayers[bulletOwner].stunShotDamage;
                                    }
                                    else if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.PHYSICAL_BULLET))
                                    {
                                        weaponType = 1;
                                        damageColor = Values.damageColors[0];
                                        bulletDamage = playerManagerInterface.GetPlayers[bulletOwner].piercingShotDamage;
                                    }

                                    // A physical bullet hurts the boss only while the owner's
                                    // bossGotHitWithPBullet is clear, and then sets it. Each
                                    // player's piercing shots therefore injure the boss once while
                                    // the flag stays set; this method never clears it.
                                    if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.PHYSICAL_BULLET))
                                    {
                                        if (!playerManagerInterface.GetPlayers[bulletOwner].bossGotHitWithPBullet)
                                        {
                                            playerManagerInterface.GetPlayers[bulletOwner].bossGotHitWithPBullet = true;
                                            // Applies half the per-player share but shows the full
                                            // share. With piercingShotDamage 40 and 2 players,
                                            // Injure gets 40/2/2 = 10 and the number shown is 40/2
                                            // = 20. No number appears while the boss is hurt.
                                            enemyManagerInterface.GetEnemyBoss[0].Injure(bulletDamage / 2 / numberOfPlayers);

                                            if (!enemyManagerInterface.GetEnemyBoss[0].hurt)
                                            {
                                                ActivateDamageItem(enemyManagerInterface.GetEnemyBoss[0].position, bulletDamage / numberOfPlayers, damageColor);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Other bullet types hurt the boss on each new bullet
                                        // index, with the same halving. For example,
                                        // stunShotDamage 12 with 3 players injures by 2 and shows
                                        // 4.
                                        enemyManagerInterface.GetEnemyBoss[0].Injure(bulletDamage / 2 / numberOfPlayers);

                                        if (!enemyManagerInterface.GetEnemyBoss[0].hurt)
                                        {
                                            ActivateDamageItem(enemyManagerInterface.GetEnemyBoss[0].position, bulletDamage / numberOfPlayers, damageColor);
                                        }
                                    }

                                    if (!weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.PHYSICAL_BULLET))
                                    {
                                        weaponManagerInterface.GetBullets[j].active = false;
                                    }
                                    // Ends the bullet loop for bacterium i after a boss hit, so
                                    // the remaining bullets are tried on the next bacterium's pass
                                    // or on the next frame.
                                    break;
                                
                            }
                        }
                    }
                    
                }

                #endregion
            }
            #endregion

            #region Player Checking
            // Per-player pass over every slot in the list. The quest steps need isPlaying; the
            // sections after them check their own conditions, such as infection state.
            for (int playerNumber = 0; playerNumber < playerManagerInterface.GetPlayers.Count; playerNumber++)
            {
                if (playerManagerInterface.GetPlayers[playerNumber].isPlaying)
                {
                    // Copies this player's secondary quest into the shared sQuest and
                    // sQuestGained. When several players are playing, the last one wins, and the
                    // first bacteria pass of the next call reads those values.
                    sQuest = playerManagerInterface.GetPlayers[playerNumber].sQuest;

                    if (playerManagerInterface.GetPlayers[playerNumber].sQuestGained)
                        sQuestGained = true;
                    else
                        sQuestGained = false;
                    #region P2 Quest who is infected
                    // For primary quest 2 or 5 with the quest gained, questConvertCount is
                    // replaced by whatever CheckAbility returns on each frame, rather than being
                    // increased.
                    if (playerManagerInterface.GetPlayers[playerNumber].pQuest == 2 && playerManagerInterface.GetPlayers[playerNumber].pQuestGained)
                    {
                        playerManagerInterface.GetPlayers[playerNumber].questConvertCount = CheckAbility();
                    }
                    #endregion
                    #region P5 involving who is healthy
                    else if (playerManagerInterface.GetPlayers[playerNumber].pQuest == 5 && playerManagerInterface.GetPlayers[playerNumber].pQuestGained)
                    {
                        playerManagerInterface.GetPlayers[playerNumber].questConvertCount = CheckAbility();
                    }
                    #endregion
                    #region S3 Checking

                    // Secondary quest 3, gained and not yet rewarded, starts the bubble effect
                    // around the player once, with scentActive guarding against repeats. Losing
                    // sQuestGained while the effect is on ends it.
                    if (playerManagerInterface.GetPlayers[playerNumber].sQuest == 3 && playerManagerInterface.GetPlayers[playerNumber].sQuestGained && !playerManagerInterface.GetPlayers[playerNumber].sQuestReward && !playerManagerInterface.GetPlayers[playerNumber].scentActive) 
                    {
                        spriteEffect.ActivateBubble(playerManagerInterface.GetPlayers[playerNumber]);
                        playerManagerInterface.GetPlayers[playerNumber].scentActive = true;
                    }
                    else if (!playerManagerInterface.GetPlayers[playerNumber].sQuestGained && playerManagerInterface.GetPlayers[playerNumber].scentActive)
                    {
                        spriteEffect.InactivateBubble();
                        playerManagerInterface.GetPlayers[playerNumber].scentActive = false;
                    }

                    #endregion
                }

                #region Checking for status sprites on player
                #region Boost Sprite Checking

                // Boost and juice symbols are edge-triggered: the Activated flag records what is
                // shown, so Activate runs once when the state turns on and Inactivate runs once
                // when it turns off. Both checks run for every slot, playing or not.
                if (playerManagerInterface.GetPlayers[playerNumber].boostit && !playerManagerInterface.GetPlayers[playerNumber].boostActivated)
                {
                    symbols.ActivateBoostSymbol(playerManagerInterface.GetPlayers[playerNumber].playerNumber, playerManagerInterface.GetPlayers[playerNumber]);

                    playerManagerInterface.GetPlayers[playerNumber].boostActivated = true;
                }
                else if (!playerManagerInterface.GetPlayers[playerNumber].boostit && playerManagerInterface.GetPlayers[playerNumber].boostActivated)
                {
                    symbols.InactivateBoostSymbol(playerManagerInterface.GetPlayers[playerNumber].playerNumber);
                    playerManagerInterface.GetPlayers[playerNumber].boostActivated = false;
                }

                #endregion
                #region Juice Sprite Checking
                if (playerManagerInterface.GetPlayers[playerNumber].juice && !playerManagerInterface.GetPlayers[playerNumber].juiceActivated)
                {
                    symbols.ActivateJuiceSymbol(playerManagerInterface.GetPlayers[playerNumber].playerNumber, playerManagerInterface.GetPlayers[playerNumber]);

                    playerManagerInterface.GetPlayers[playerNumber].juiceActivated = true;
                }
                else if (!playerManagerInterface.GetPlayers[playerNumber].juice && playerManagerInterface.GetPlayers[playerNumber].juiceActivated)
                {
                    symbols.InactivateJuiceSymbol(playerManagerInterface.GetPlayers[playerNumber].playerNumber);
                    playerManagerInterface.GetPlayers[playerNumber].juiceActivated = false;
                }
                #endregion
                #endregion

                #region Check for Poison damage overtime (display for players)
                // As for bacteria, a poisoned player with health left shows the poison number
                // while poisonTimer exceeds 490; no health is taken here.
                if (playerManagerInterface.GetPlayers[playerNumber].poisoned 
                    && playerManagerInterface.GetPlayers[playerNumber].poisonTimer > 490
                    && playerManagerInterface.GetPlayers[playerNumber].health > 0)
                {
                    damageColor = Values.damageColors[2];

                    ActivateDamageItem(playerManagerInterface.GetPlayers[playerNumber].position, playerManagerInterface.GetPlayers[playerNumber].poisonDamageovertime, damageColor);
                }
                #endregion
                #region Check on melee attack of healthy players and adding damage red, green, blue or yellow
                // The player is tested against the other player slots, and only infected players
                // other than itself are targets. Melee is checked first and on its own. The four
                // abilities form an else-if chain, so a player with jolt active is not checked for
                // toxic dash, charge or spike ball in the same frame.
                for (int j = 0; j < playerManagerInterface.GetPlayers.Count; j++)
                {
                    // meleeAttacked is cleared on the first infected player hit, so one swing
                    // lands on at most one player. If no player is struck, the flag stays set and
                    // the swing can still reach a bacterium in the loop below.
                    if (playerManagerInterface.GetPlayers[playerNumber].meleeAttacked && !state3 )
                    {
                        if (!playerManagerInterface.GetPlayers[j].Equals(playerManagerInterface.GetPlayers[playerNumber])
                            && !playerManagerInterface.GetPlayers[playerNumber].isInfected
                            && playerManagerInterface.GetPlayers[playerNumber].isPlaying
                            && playerManagerInterface.GetPlayers[j].isInfected)
                        {
                            // Melee uses the weapon sphere, not the body sphere, and the target
                            // player takes meleeDamage with no protection and no player-count
                            // division.
                            BoundingSphere bs1 = playerManagerInterface.GetPlayers[playerNumber].getWeaponBoundingSphere();

                            if (bs1.Intersects(playerManagerInterface.GetPlayers[j].getBoundingSphere()))
                            {
                                soundInterface.GetSounds.PlaySwing();

                                playerManagerInterface.GetPlayers[j].Injure(playerManagerInterface.GetPlayers[playerNumber].meleeDamage);
                                playerManagerInterface.GetPlayers[playerNumber].meleeAttacked = false;

                                spriteEffect.ActivateHitStar(playerManagerInterface.GetPlayers[j].position);

                                // currentState 1 to 4 selects damageColors 0 to 3; any other state
                                // keeps the colour an earlier section left.
                                if (playerManagerInterface.GetPlayers[playerNumber].currentState == 1)
                                {
                                    damageColor = Values.damageColors[0];
                                }
                                else if (playerManagerInterface.GetPlayers[playerNumber].currentState == 2)
                                {
                                    damageColor = Values.damageColors[1];
                                }
                                else if (playerManagerInterface.GetPlayers[playerNumber].currentState == 3)
                                {
                                    damageColor = Values.damageColors[2];
                                }
                                else if (playerManagerInterface.GetPlayers[playerNumber].currentState == 4)
                                {
                                    damageColor = Values.damageColors[3];
                                }

                                ActivateDamageItem(playerManagerInterface.GetPlayers[j].position, playerManagerInterface.GetPlayers[playerNumber].meleeDamage, damageColor);
                            }
                        }
                    }
                    // Jolt against infected players has no once-per-hit flag in this block, so an
                    // overlapping target takes joltDamage on each frame the weapon sphere touches
                    // it. weaponType and damageColor are set even when nobody is hit.
                    if (playerManagerInterface.GetPlayers[playerNumber].jolt)
                    {
                        weaponType = 2;
                        damageColor = Values.damageColors[1];

                        if (!playerManagerInterface.GetPlayers[j].Equals(playerManagerInterface.GetPlayers[playerNumber])
                        && !playerManagerInterface.GetPlayers[playerNumber].isInfected
                        && playerManagerInterface.GetPlayers[playerNumber].isPlaying
                        && playerManagerInterface.GetPlayers[j].isInfected)
                        {
                            BoundingSphere bs1 = playerManagerInterface.GetPlayers[playerNumber].getWeaponBoundingSphere();

                            if (bs1.Intersects(playerManagerInterface.GetPlayers[j].getBoundingSphere()))
                            {
                                playerManagerInterface.GetPlayers[j].Injure(playerManagerInterface.GetPlayers[playerNumber].joltDamage);

                                spriteEffect.ActivateHitStar(playerManagerInterface.GetPlayers[j].position);

                                ActivateDamageItem(playerManagerInterface.GetPlayers[j].position,
                                                       playerManagerInterface.GetPlayers[playerNumber].joltDamage,
                                                       damageColor);
                            }
                        }
                    }
                    else if (playerManagerInterface.GetPlayers[playerNumber].toxicDash)
                    {
                        // Toxic dash deals toxicDashdamage to an overlapping infected player on
                        // each frame of contact, shown in the poison colour. No poison state is
                        // applied to players here.
                        if (!playerManagerInterface.GetPlayers[j].Equals(playerManagerInterface.GetPlayers[playerNumber])
                        && !playerManagerInterface.GetPlayers[playerNumber].isInfected
                        && playerManagerInterface.GetPlayers[playerNumber].isPlaying
                        && playerManagerInterface.GetPlayers[j].isInfected)
                        {
                            BoundingSphere bs1 = playerManagerInterface.GetPlayers[playerNumber].getWeaponBoundingSphere();

                            if (bs1.Intersects(playerManagerInterface.GetPlayers[j].getBoundingSphere()))
                            {
                                damage = playerManagerInterface.GetPlayers[playerNumber].toxicDashdamage;

                                playerManagerInterface.GetPlayers[j].Injure(damage);

                                spriteEffect.ActivateHitStar(playerManagerInterface.GetPlayers[j].position);

                                damageColor = Values.damageColors[2];

                                ActivateDamageItem(playerManagerInterface.GetPlayers[j].position, damage, damageColor);
                            }
                        }
                    }
                    else if (playerManagerInterface.GetPlayers[playerNumber].charge)
                    {
                        #region P2 Activation
                        // Having charge active while on primary quest 2, with the quest gained,
                        // marks usedAbility whether or not anything is hit. The check sits inside
                        // the j loop, but only its first run has an effect.
                        if (playerManagerInterface.GetPlayers[playerNumber].pQuest == 2 
                            && !playerManagerInterface.GetPlayers[playerNumber].usedAbility
                            && playerManagerInterface.GetPlayers[playerNumber].pQuestGained)
                        {
                            playerManagerInterface.GetPlayers[playerNumber].usedAbility = true;
                        }
                        #endregion

                        if (!playerManagerInterface.GetPlayers[j].Equals(playerManagerInterface.GetPlayers[playerNumber])
                        && !playerManagerInterface.GetPlayers[playerNumber].isInfected
                        && playerManagerInterface.GetPlayers[playerNumber].isPlaying
                        && playerManagerInterface.GetPlayers[j].isInfected)
                        {
                            BoundingSphere bs1 = playerManagerInterface.GetPlayers[playerNumber].getWeaponBoundingSphere();

                            // A charge lands on a player only while hitWithCharge is clear and the
                            // attacker is not falling. A hit sets chargeID to 3 and restarts
                            // chargeHitTimer, and the window loop at the end clears hitWithCharge
                            // after 250 ms of charging.
                            if (bs1.Intersects(playerManagerInterface.GetPlayers[j].getBoundingSphere())
                                && !playerManagerInterface.GetPlayers[playerNumber].hitWithCharge
                                && !playerManagerInterface.GetPlayers[playerNumber].falling)
                            {
                                damage = playerManagerInterface.GetPlayers[playerNumber].chargeDamage;

                                soundInterface.GetSounds.PlaySwing();

                                playerManagerInterface.GetPlayers[j].Injure(damage);

                                playerManagerInterface.GetPlayers[playerNumber].position.X += 0;

                                playerManagerInterface.GetPlayers[playerNumber].chargeID = 3;
                                playerManagerInterface.GetPlayers[playerNumber].chargeHitTimer = 0;

                                playerManagerInterface.GetPlayers[playerNumber].hitWithCharge = true;

                                spriteEffect.ActivateHitStar(playerManagerInterface.GetPlayers[j].position);

                                // Charge hits pick colours by state directly (DarkRed, Blue,
                                // GreenYellow, Yellow) rather than from damageColors.
                                if (playerManagerInterface.GetPlayers[playerNumber].currentState == 1)
                                {
                                    damageColor = Color.DarkRed;
                                }
                                else if (playerManagerInterface.GetPlayers[playerNumber].currentState == 2)
                                {
                                    damageColor = Color.Blue;
                                }
                                else if (playerManagerInterface.GetPlayers[playerNumber].currentState == 3)
                                {
                                    damageColor = Color.GreenYellow;
                                }
                                else if (playerManagerInterface.GetPlayers[playerNumber].currentState == 4)
                                {
                                    damageColor = Color.Yellow;
                                }

                                ActivateDamageItem(playerManagerInterface.GetPlayers[j].position,
                                                       damage,
                                                       damageColor);
                            }
                        }
                    }
                    else if (playerManagerInterface.GetPlayers[playerNumber].spikeBall)
                    {
                        if (!playerManagerInterface.GetPlayers[j].Equals(playerManagerInterface.GetPlayers[playerNumber])
                        && !playerManagerInterface.GetPlayers[playerNumber].isInfected
                        && playerManagerInterface.GetPlayers[playerNumber].isPlaying
                        && playerManagerInterface.GetPlayers[j].isInfected)
                        {
                            BoundingSphere bs1 = playerManagerInterface.GetPlayers[playerNumber].getWeaponBoundingSphere();

                            // Spike ball hits on players are limited by hitWithSpikeBall. A hit
                            // also restarts chargeHitTimer and sets hitWithCharge, which the end
                            // loop clears only once that timer, advanced only while charging,
                            // passes 250.
                            if (bs1.Intersects(playerManagerInterface.GetPlayers[j].getBoundingSphere())
                                && !playerManagerInterface.GetPlayers[playerNumber].hitWithSpikeBall)
                            {
                                soundInterface.GetSounds.PlaySwing();

                                damage = playerManagerInterface.GetPlayers[playerNumber].spikeballDamage;

                                playerManagerInterface.GetPlayers[j].Injure(damage);

                                playerManagerInterface.GetPlayers[playerNumber].chargeHitTimer = 0;

                                playerManagerInterface.GetPlayers[playerNumber].hitWithCharge = true;

                                spriteEffect.ActivateHitStar(playerManagerInterface.GetPlayers[j].position);

                                damageColor = Values.damageColors[0];

                                ActivateDamageItem(playerManagerInterface.GetPlayers[j].position,
                                                       damage,
                                                       damageColor);

                                // spikeBallHitTimer restarts; the end loop clears hitWithSpikeBall
                                // once it exceeds 250 ms of spike ball time.
                                playerManagerInterface.GetPlayers[playerNumber].spikeBallHitTimer = 0;

                                playerManagerInterface.GetPlayers[playerNumber].hitWithSpikeBall = true;
                            }
                        }
                    }

                }
                #endregion

                #region Check on melee attack of INFECTED players and adding damage red, green, blue or yellow
                // The same player is tested against each bacterium: melee, then one of jolt, toxic
                // dash, charge or spike ball. Bacteria damage here is divided by numberOfPlayers
                // before Injure, while the number shown is the undivided value.
                for (int j = 0; j < enemyManagerInterface.GetEnemyBacList.Count; j++)
                {
                    // A melee swing still pending after the player loop can strike one infected,
                    // non-dying bacterium. The sound and hit star play even when protection
                    // absorbs the damage.
                    if (playerManagerInterface.GetPlayers[playerNumber].meleeAttacked && !state3)
                    {
                        BoundingSphere bs1 = playerManagerInterface.GetPlayers[playerNumber].getWeaponBoundingSphere();

                        if ((bs1.Intersects(enemyManagerInterface.GetEnemyBacList[j].getBoundingSphere())) &&
                            (enemyManagerInterface.GetEnemyBacList[j].infected)
                            && !enemyManagerInterface.GetEnemyBacList[j].dying)
                        {
                            soundInterface.GetSounds.PlaySwing();

                            if (enemyManagerInterface.GetEnemyBacList[j].health > 0)
                            {
                                if (playerManagerInterface.GetPlayers[playerNumber].currentState == 1)
                                {
                                    enemyManagerInterface.GetEnemyBacList[j].flybackSpeed = .5f;
                                }
                                else
                                {
                                    enemyManagerInterface.GetEnemyBacList[j].flybackSpeed = .5f;
                                }

                                // Living non-giant bacteria are knocked back along the direction
                                // from the player to the bacterium at flyback speed 0.5; giants
                                // keep their place.
                                if (!enemyManagerInterface.GetEnemyBacList[j].giantBacteria)
                                {
                                    enemyManagerInterface.GetEnemyBacList[j].flyBack = true;
                                    enemyManagerInterface.GetEnemyBacList[j].flyBackDirection = Vector3.Normalize(enemyManagerInterface.GetEnemyBacList[j].position - playerManagerInterface.GetPlayers[playerNumber].position);
                                }

                            }

                            spriteEffect.ActivateHitStar(enemyManagerInterface.GetEnemyBacList[j].position);

                            // Damage is meleeDamage minus the protection that matches the player's
                            // state; it is shown in full and applied divided. With meleeDamage 12,
                            // protectionPhysical 2 and 2 players, the number shows 10 and Injure
                            // gets 5. The attacker id passed is playerNumber + 1, the same 1-based
                            // numbering that bullets carry.
                            if (playerManagerInterface.GetPlayers[playerNumber].currentState == 1)
                            {
                                weaponType = 1;
                                damageColor = Values.damageColors[0];
                                damage = playerManagerInterface.GetPlayers[playerNumber].meleeDamage - enemyManagerInterface.GetEnemyBacList[j].protectionPhysical;

                                // Clearing meleeAttacked in both branches ends the swing at the
                                // first bacterium reached, whether or not it took damage.
                                if (damage > 0)
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);

                                    enemyManagerInterface.GetEnemyBacList[j].Injure(damage / numberOfPlayers, playerNumber + 1, weaponType);

                                    playerManagerInterface.GetPlayers[playerNumber].meleeAttacked = false;
                                }
                                else
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);

                                    playerManagerInterface.GetPlayers[playerNumber].meleeAttacked = false;
                                }
                                
                            }
                            else if (playerManagerInterface.GetPlayers[playerNumber].currentState == 2)
                            {
                                weaponType = 2;
                                damageColor = Values.damageColors[1];
                                damage = playerManagerInterface.GetPlayers[playerNumber].meleeDamage - enemyManagerInterface.GetEnemyBacList[j].protectionElectric;

                                if (damage > 0)
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);

                                    enemyManagerInterface.GetEnemyBacList[j].Injure(damage / numberOfPlayers, playerNumber + 1, weaponType);

                                    playerManagerInterface.GetPlayers[playerNumber].meleeAttacked = false;
                                }
                                else
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);

                                    playerManagerInterface.GetPlayers[playerNumber].meleeAttacked = false;
                                }
                            }
                            else if (playerManagerInterface.GetPlayers[playerNumber].currentState == 3)
                            {
                                // Poison melee poisons a bacterium that is not type 3 even when
                                // protection absorbs the hit, and the swing then ends by clearing
                                // meleeAttacked.
                                weaponType = 3;
                                damageColor = Values.damageColors[2];
                                damage = playerManagerInterface.GetPlayers[playerNumber].meleeDamage - enemyManagerInterface.GetEnemyBacList[j].protectionPoison;

                                if (damage > 0)
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);

                                    enemyManagerInterface.GetEnemyBacList[j].Injure(damage / numberOfPlayers, playerNumber + 1, weaponType);
                                }
                                else
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);

                                    playerManagerInterface.GetPlayers[playerNumber].meleeAttacked = false;
                                }
                                
                                if(enemyManagerInterface.GetEnemyBacList[j].type != 3)
                                {
                                    enemyManagerInterface.GetEnemyBacList[j].poisonedDamageTime = playerManagerInterface.GetPlayers[playerNumber].poisonDamageTime;
                                    enemyManagerInterface.GetEnemyBacList[j].poisonDamageovertime = playerManagerInterface.GetPlayers[playerNumber].poisonDamage;
                                    enemyManagerInterface.GetEnemyBacList[j].poisoned = true;
                                }

                                playerManagerInterface.GetPlayers[playerNumber].meleeAttacked = false;
                            }
                        }
                    }
                    //Check for collision on jolt
                    if (playerManagerInterface.GetPlayers[playerNumber].jolt)
                    {
                        // Jolt tests the bacterium against the player's body sphere. gotJolted,
                        // with gotJoltedTimer restarted, keeps the same bacterium from being hit
                        // again on the following frames.
                        weaponType = 2;
                        damageColor = Values.damageColors[1];

                        if (enemyManagerInterface.GetEnemyBacList[j].infected)
                        {
                            BoundingSphere bs1 = enemyManagerInterface.GetEnemyBacList[j].getBoundingSphere();

                            if (bs1.Intersects(playerManagerInterface.GetPlayers[playerNumber].getBoundingSphere()) && !enemyManagerInterface.GetEnemyBacList[j].dying && !enemyManagerInterface.GetEnemyBacList[j].gotJolted)
                            {
                                damageColor = Values.damageColors[1];

                                weaponType = 2;
                                // Positive jolt damage injures by the divided amount and stuns the
                                // same way bullets do; otherwise only a bare marker appears.
                                // gotJolted is set either way.
                                damage = playerManagerInterface.GetPlayers[playerNumber].joltDamage - enemyManagerInterface.GetEnemyBacList[j].protectionElectric;

                                if (damage > 0)
                                {
                                    enemyManagerInterface.GetEnemyBacList[j].Injure(damage / numberOfPlayers, playerNumber + 1, weaponType);

                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);

                                    if (!enemyManagerInterface.GetEnemyBacList[j].stunned && enemyManagerInterface.GetEnemyBacList[j].type != 2)
                                    {
                                        spriteEffect.ActivateElectricStartAndEnd(enemyManagerInterface.GetEnemyBacList[j].position);
                                        enemyManagerInterface.GetEnemyBacList[j].oldSpeedBonus = enemyManagerInterface.GetEnemyBacList[j].speedBonus;
                                        enemyManagerInterface.GetEnemyBacList[j].stunnedTimer = 0;
                                        enemyManagerInterface.GetEnemyBacList[j].stunned = true;
                                    }
                                }
                                else
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);
                                }

                                enemyManagerInterface.GetEnemyBacList[j].gotJolted = true;
                                enemyManagerInterface.GetEnemyBacList[j].gotJoltedTimer = 0;
                            }
                        }
                    }
                    else if (playerManagerInterface.GetPlayers[playerNumber].toxicDash)
                    {
                        if (enemyManagerInterface.GetEnemyBacList[j].infected)
                        {
                            BoundingSphere bs1 = enemyManagerInterface.GetEnemyBacList[j].getBoundingSphere();

                            // Toxic dash shares the gotJolted flag and timer with jolt. A
                            // bacterium just jolted cannot take a dash hit until that flag clears,
                            // and the reverse also holds.
                            if (bs1.Intersects(playerManagerInterface.GetPlayers[playerNumber].getBoundingSphere()) && !enemyManagerInterface.GetEnemyBacList[j].dying && !enemyManagerInterface.GetEnemyBacList[j].gotJolted)
                            {
                                damage = playerManagerInterface.GetPlayers[playerNumber].toxicDashdamage - enemyManagerInterface.GetEnemyBacList[j].protectionPoison;

                                weaponType = 3;
                                damageColor = Values.damageColors[2];

                                if (damage > 0)
                                {
                                    enemyManagerInterface.GetEnemyBacList[j].Injure(damage / numberOfPlayers, playerNumber + 1, weaponType);

                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);
                                }
                                else
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);
                                }

                                // As with poison melee, any dash contact poisons a bacterium that
                                // is not type 3, regardless of damage.
                                if(enemyManagerInterface.GetEnemyBacList[j].type != 3)
                                {
                                    enemyManagerInterface.GetEnemyBacList[j].poisonedDamageTime = playerManagerInterface.GetPlayers[playerNumber].poisonDamageTime;
                                    enemyManagerInterface.GetEnemyBacList[j].poisonDamageovertime = playerManagerInterface.GetPlayers[playerNumber].poisonDamage;
                                    enemyManagerInterface.GetEnemyBacList[j].poisoned = true;
                                } 
                                
                                enemyManagerInterface.GetEnemyBacList[j].gotJolted = true;
                                enemyManagerInterface.GetEnemyBacList[j].gotJoltedTimer = 0;
                            }
                        }
                    }
                    else if (playerManagerInterface.GetPlayers[playerNumber].charge)
                    {
                        // Charge tests the body sphere and needs gotCharged clear, so each
                        // bacterium is struck once while its flag stays set. One charge can still
                        // strike several bacteria in the same frame, because hitWithCharge is set
                        // here but not checked.
                        BoundingSphere bs1 = playerManagerInterface.GetPlayers[playerNumber].getBoundingSphere();

                        if ((bs1.Intersects(enemyManagerInterface.GetEnemyBacList[j].getBoundingSphere())) &&
                            (enemyManagerInterface.GetEnemyBacList[j].infected)
                            && !enemyManagerInterface.GetEnemyBacList[j].gotCharged
                            && !enemyManagerInterface.GetEnemyBacList[j].dying
                            && !playerManagerInterface.GetPlayers[playerNumber].falling)
                        {
                            soundInterface.GetSounds.PlaySwing();

                            weaponType = 1;
                            damageColor = Values.damageColors[0];
                            
                            damage = playerManagerInterface.GetPlayers[playerNumber].chargeDamage - enemyManagerInterface.GetEnemyBacList[j].protectionPhysical;
                            // Charge knockback is faster (speed 2) and, unlike melee, also moves
                            // giant bacteria. It happens even when protection absorbs the damage.
                            enemyManagerInterface.GetEnemyBacList[j].flybackSpeed = 2f;
                            enemyManagerInterface.GetEnemyBacList[j].flyBack = true;
                            enemyManagerInterface.GetEnemyBacList[j].gotCharged = true;
                            enemyManagerInterface.GetEnemyBacList[j].flyBackDirection = Vector3.Normalize(enemyManagerInterface.GetEnemyBacList[j].position - playerManagerInterface.GetPlayers[playerNumber].position);

                            if (damage > 0)
                            {
                                ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);

                                spriteEffect.ActivateHitStar(enemyManagerInterface.GetEnemyBacList[j].position);

                                // The attacker id here is the player's own playerNumber field, not
                                // the loop index plus 1.
                                enemyManagerInterface.GetEnemyBacList[j].Injure(damage / numberOfPlayers, playerManagerInterface.GetPlayers[playerNumber].playerNumber, weaponType);
                            }
                            else
                            {
                                ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);
                            }
                            playerManagerInterface.GetPlayers[playerNumber].position.X += 0;

                            // chargeID 3 and a restarted chargeHitTimer mark the charge as having
                            // hit, and start the 250 ms window.
                            playerManagerInterface.GetPlayers[playerNumber].chargeID = 3;

                            playerManagerInterface.GetPlayers[playerNumber].chargeHitTimer = 0;
                            playerManagerInterface.GetPlayers[playerNumber].hitWithCharge = true;
                        }
                    }
                    else if (playerManagerInterface.GetPlayers[playerNumber].spikeBall)
                    {
                        BoundingSphere bs1 = playerManagerInterface.GetPlayers[playerNumber].getBoundingSphere();

                        if ((bs1.Intersects(enemyManagerInterface.GetEnemyBacList[j].getBoundingSphere())) &&
                            (enemyManagerInterface.GetEnemyBacList[j].infected)
                            && !enemyManagerInterface.GetEnemyBacList[j].dying)
                        {
                            // Strikes when either the player's hitWithSpikeBall or the bacterium's
                            // gotSpikeballed is clear. A bacterium not yet spikeballed is hit even
                            // during the player's window, and once the player's window ends, an
                            // already spikeballed bacterium can be hit again.
                            if (!playerManagerInterface.GetPlayers[playerNumber].hitWithSpikeBall
                                || !enemyManagerInterface.GetEnemyBacList[j].gotSpikeballed)
                            {
                                soundInterface.GetSounds.PlaySwing();

                                weaponType = 1;
                                damageColor = Values.damageColors[0];

                                damage = playerManagerInterface.GetPlayers[playerNumber].spikeballDamage - enemyManagerInterface.GetEnemyBacList[j].protectionPhysical;

                                if (damage > 0)
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);

                                    spriteEffect.ActivateHitStar(enemyManagerInterface.GetEnemyBacList[j].position);

                                    enemyManagerInterface.GetEnemyBacList[j].Injure(damage / numberOfPlayers, playerManagerInterface.GetPlayers[playerNumber].playerNumber, weaponType);
                                }
                                else
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);
                                }

                                // Restarts both windows: the player's spike ball timer and the
                                // bacterium's hitBySpikeBallTimer.
                                playerManagerInterface.GetPlayers[playerNumber].spikeBallHitTimer = 0;
                                playerManagerInterface.GetPlayers[playerNumber].hitWithSpikeBall = true;
                                enemyManagerInterface.GetEnemyBacList[j].gotSpikeballed = true;
                                enemyManagerInterface.GetEnemyBacList[j].hitBySpikeBallTimer = 0;
                            }
                        }
                    }
                }
                #endregion
                #region Check on melee attack of healthy players and adding damage red, green, blue or yellow on Boss
                // Boss contact for the active ability, in the same else-if order as before. Each
                // ability needs a boss entry with state1 and state3 clear, and tests the player's
                // body sphere against the boss box.
                if (playerManagerInterface.GetPlayers[playerNumber].jolt)
                {
                    weaponType = 2;
                    damageColor = Values.damageColors[1];

                    if (enemyManagerInterface.GetEnemyBoss.Count > 0 && !state3 && !state1)
                    {
                        BoundingSphere bs1 = playerManagerInterface.GetPlayers[playerNumber].getBoundingSphere();

                        // hitWithJolt limits boss hits and hitWithJoltTimer restarts; this method
                        // does not clear the flag. Damage is joltDamage divided by numberOfPlayers
                        // with no protection, so 18 with 3 players gives 6.
                        if (bs1.Intersects(enemyManagerInterface.GetEnemyBoss[0].getBoundingBox()) && !playerManagerInterface.GetPlayers[playerNumber].hitWithJolt)
                        {
                            weaponType = 2;
                            damageColor = Values.damageColors[1];

                            damage = playerManagerInterface.GetPlayers[playerNumber].joltDamage / numberOfPlayers;

                            if (!enemyManagerInterface.GetEnemyBoss[0].hurt)
                            {
                                ActivateDamageItem(enemyManagerInterface.GetEnemyBoss[0].position, damage, damageColor);
                            }

                            enemyManagerInterface.GetEnemyBoss[0].Injure(damage);

                            spriteEffect.ActivateHitStar(enemyManagerInterface.GetEnemyBoss[0].position);

                            playerManagerInterface.GetPlayers[playerNumber].hitWithJoltTimer = 0;
                            playerManagerInterface.GetPlayers[playerNumber].hitWithJolt = true;
                        }
                    }
                }
                else if (playerManagerInterface.GetPlayers[playerNumber].toxicDash)
                {
                    #region Q4 Quest toxicDash ability
                    // Adds 1 to questConvertCount on each frame toxic dash is active for a player
                    // on primary quest 4 without questReward. The count grows with the dash's
                    // length in frames, not with hits.
                    if (playerManagerInterface.GetPlayers[playerNumber].pQuest == 4 && !playerManagerInterface.GetPlayers[playerNumber].questReward)
                    {
                        playerManagerInterface.GetPlayers[playerNumber].questConvertCount += 1;
                    }
                    #endregion

                    if (enemyManagerInterface.GetEnemyBoss.Count > 0 && !state3 && !state1)
                    {
                        BoundingSphere bs1 = playerManagerInterface.GetPlayers[playerNumber].getBoundingSphere();

                        // Toxic dash reuses hitWithJolt and its timer, so jolt and dash share one
                        // boss-hit window.
                        if (bs1.Intersects(enemyManagerInterface.GetEnemyBoss[0].getBoundingBox()) && !playerManagerInterface.GetPlayers[playerNumber].hitWithJolt)
                        {
                            weaponType = 3;
                            damageColor = Values.damageColors[2];

                            damage = playerManagerInterface.GetPlayers[playerNumber].toxicDashdamage / numberOfPlayers;

                            if (!enemyManagerInterface.GetEnemyBoss[0].hurt)
                            {
                                ActivateDamageItem(enemyManagerInterface.GetEnemyBoss[0].position, damage, damageColor);

                                spriteEffect.ActivateHitStar(enemyManagerInterface.GetEnemyBoss[0].position);
                            }

                            enemyManagerInterface.GetEnemyBoss[0].Injure(damage);

                            playerManagerInterface.GetPlayers[playerNumber].hitWithJoltTimer = 0;
                            playerManagerInterface.GetPlayers[playerNumber].hitWithJolt = true;
                        }
                    }
                }
                else if (playerManagerInterface.GetPlayers[playerNumber].charge)
                {
                    if (enemyManagerInterface.GetEnemyBoss.Count > 0 && !state3 && !state1)
                    {
                        BoundingSphere bs1 = playerManagerInterface.GetPlayers[playerNumber].getBoundingSphere();

                        // A charge on the boss also needs the boss not hurt. Damage is
                        // chargeDamage / numberOfPlayers * 2, and the number shown doubles it
                        // again: 30 with 3 players injures by 20 and shows 40. The hit switches
                        // the boss to animation clip 6.
                        if (bs1.Intersects(enemyManagerInterface.GetEnemyBoss[0].getBoundingBox()) && 
                            !playerManagerInterface.GetPlayers[playerNumber].hitWithCharge 
                            && !playerManagerInterface.GetPlayers[playerNumber].falling
                            && !enemyManagerInterface.GetEnemyBoss[0].hurt)
                        {
                            weaponType = 1;
                            damageColor = Values.damageColors[0];

                            damage = playerManagerInterface.GetPlayers[playerNumber].chargeDamage / numberOfPlayers * 2;

                            if (!enemyManagerInterface.GetEnemyBoss[0].hurt)
                            {
                                ActivateDamageItem(enemyManagerInterface.GetEnemyBoss[0].position, damage * 2, damageColor);

                                spriteEffect.ActivateHitStar(enemyManagerInterface.GetEnemyBoss[0].position);

                                soundInterface.GetSounds.PlaySwing();
                            }

                            enemyManagerInterface.GetEnemyBoss[0].Injure(damage);

                            enemyManagerInterface.GetEnemyBoss[0].activeAnimationClipIndex = 6;

                            playerManagerInterface.GetPlayers[playerNumber].position.X += 0;

                            playerManagerInterface.GetPlayers[playerNumber].chargeID = 3;

                            playerManagerInterface.GetPlayers[playerNumber].chargeHitTimer = 0;
                            playerManagerInterface.GetPlayers[playerNumber].hitWithCharge = true;
                        }
                    }
                }
                else if (playerManagerInterface.GetPlayers[playerNumber].spikeBall && enemyManagerInterface.GetEnemyBoss.Count > 0 && !state3 && !state1)
                {
                    // The boss entry and state flags are part of this branch's own condition. The
                    // rule that either flag being clear allows a hit matches the bacteria case,
                    // using the boss's gotSpikeballed and hitBySpikeBallTimer.
                    BoundingSphere bs1 = playerManagerInterface.GetPlayers[playerNumber].getBoundingSphere();

                    if (bs1.Intersects(enemyManagerInterface.GetEnemyBoss[0].getBoundingBox()))
                    {
                        if (!playerManagerInterface.GetPlayers[playerNumber].hitWithSpikeBall
                                || !enemyManagerInterface.GetEnemyBoss[0].gotSpikeballed)
                        {
                            weaponType = 1;
                            damageColor = Values.damageColors[0];

                            damage = playerManagerInterface.GetPlayers[playerNumber].spikeballDamage / numberOfPlayers;

                            if (!enemyManagerInterface.GetEnemyBoss[0].hurt)
                            {
                                ActivateDamageItem(enemyManagerInterface.GetEnemyBoss[0].position, damage, damageColor);

                                // The hit star is placed at the player's position rather than at
                                // the boss.
                                spriteEffect.ActivateHitStar(playerManagerInterface.GetPlayers[playerNumber].position);

                                soundInterface.GetSounds.PlaySwing();
                            }

                            enemyManagerInterface.GetEnemyBoss[0].Injure(damage);
                            playerManagerInterface.GetPlayers[playerNumber].spikeBallHitTimer = 0;
                            playerManagerInterface.GetPlayers[playerNumber].hitWithSpikeBall = true;
                            enemyManagerInterface.GetEnemyBoss[0].gotSpikeballed = true;
                            enemyManagerInterface.GetEnemyBoss[0].hitBySpikeBallTimer = 0;
                        }
                    }
                }
                #endregion
                #region Check for damages from Player of positive Bullets
                // Infected players are damaged by active player bullets. There is no per-bullet
                // memory here, so a physical bullet, which stays active, hurts an overlapping
                // infected player on every frame of contact. No protection is subtracted.
                for (int j = 0; j < weaponManagerInterface.GetBullets.Count; j++)
                {
                    if (weaponManagerInterface.GetBullets[j].active)
                    {
                        // bulletOwner is recomputed for each bullet and only selects whose damage
                        // stats apply, not who is hit.
                        bulletOwner = weaponManagerInterface.GetBullets[j].playerNumber - 1;

                        if (playerManagerInterface.GetPlayers[playerNumber].isInfected)
                        {
                            BoundingSphere bS1 = weaponManagerInterface.GetBullets[j].getBoundingSphere();

                            if (bS1.Intersects(playerManagerInterface.GetPlayers[playerNumber].getBoundingSphere()))
                            {
                                if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.RADIATION_BULLET))
                                {
                                    weaponType = 4;
                                    damageColor = Values.damageColors[3];
                                    bulletDamage = playerManagerInterface.GetPlayers[bulletOwner].rangedDamage;
                                }
                                // A separate if, as in the bacteria case; a radiation bullet
                                // matches nothing in this chain.
                                if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.POISON_BULLET))
                                {
                                    weaponType = 3;
                                    damageColor = Values.damageColors[2];
                                    bulletDamage = playerManagerInterface.GetPlayers[bulletOwner].poisonAmmoDamage;
                                }
                                else if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.PHYSICAL_BULLET))
                                {
                                    weaponType = 1;
                                    damageColor = Values.damageColors[0];
                                    bulletDamage = playerManagerInterface.GetPlayers[bulletOwner].piercingShotDamage;
                                }
                                else if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.ELECTRIC_BULLET))
                                {
                                    weaponType = 2;
                                    damageColor = Values.damageColors[1];
                                    bulletDamage = playerManagerInterface.GetPlayers[bulletOwner].stunShotDamage;
                                }

                                // Radiation, physical and electric hits always injure, even with
                                // zero damage. Electric adds the spark effect but applies no stun
                                // to players.
                                if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.RADIATION_BULLET))
                                {
                                    playerManagerInterface.GetPlayers[playerNumber].Injure(bulletDamage);

                                    ActivateDamageItem(playerManagerInterface.GetPlayers[playerNumber].position, bulletDamage, damageColor);
                                }
                                else if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.PHYSICAL_BULLET))
                                {
                                    playerManagerInterface.GetPlayers[playerNumber].Injure(bulletDamage);

                                    ActivateDamageItem(playerManagerInterface.GetPlayers[playerNumber].position, bulletDamage, damageColor);
                                }
                                else if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.ELECTRIC_BULLET))
                                {
                                    spriteEffect.ActivateElectricStartAndEnd(playerManagerInterface.GetPlayers[playerNumber].position);

                                    playerManagerInterface.GetPlayers[playerNumber].Injure(bulletDamage);

                                    ActivateDamageItem(playerManagerInterface.GetPlayers[playerNumber].position, bulletDamage, damageColor);
                                }

                                // Poison injures only with positive damage and otherwise shows a
                                // bare marker. Bullets do not poison players here.
                                if (weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.POISON_BULLET))
                                {
                                    if(bulletDamage > 0)
                                    {
                                        playerManagerInterface.GetPlayers[playerNumber].Injure(bulletDamage);

                                        ActivateDamageItem(playerManagerInterface.GetPlayers[playerNumber].position, bulletDamage, damageColor);
                                    }
                                    else
                                    {
                                        ActivateDamageItem(playerManagerInterface.GetPlayers[playerNumber].position, damageColor);
                                    }
                                }

                                // Non-physical bullets are used up on the infected player they
                                // hit.
                                if (!weaponManagerInterface.GetBullets[j].bulletType.Equals(Values.PHYSICAL_BULLET))
                                {
                                    weaponManagerInterface.GetBullets[j].active = false;
                                }
                            }
                        }
                    }
                }

                #endregion
                #region Check for Collisions with bacspits
                // Bacteria spit hits only healthy players. The spit is deactivated on contact even
                // when playerHit blocks the damage.
                for (int j = 0; j < bacteriaSpitList.Count; j++)
                {
                    if (bacteriaSpitList[j].active
                        && !playerManagerInterface.GetPlayers[playerNumber].isInfected)
                    {
                        BoundingSphere bs1 = bacteriaSpitList[j].GetBoundingSphere();
                        if (bs1.Intersects(playerManagerInterface.GetPlayers[playerNumber].getBoundingSphere()) )
                        {
                            // playerHit skips the damage, not the collision. damageColors[4] is
                            // the spit colour, so damageColors must hold at least five entries.
                            if (!playerManagerInterface.GetPlayers[playerNumber].playerHit)
                            {
                                damage = bacteriaSpitList[j].damage;
                                playerManagerInterface.GetPlayers[playerNumber].Injure(damage);

                                damageColor = Values.damageColors[4];

                                ActivateDamageItem(playerManagerInterface.GetPlayers[playerNumber].position, bacteriaSpitList[j].damage, damageColor);
                            }

                            bacteriaSpitList[j].active = false;
                        }
                    }
                }
                #endregion

                #region Check for collissions with acids
                // Ground acid damages a player who is not in playerHit and not using spike ball,
                // jolt, toxic dash or berserk; such players pass over acid without using it up. A
                // hit consumes the acid and shows a poison puff.
                for (int j = 0; j < acidList.Count; j++)
                {
                    //if attention: only if player is not in spikeball, jolt, toxicdash or berserk mode
                    if (!playerManagerInterface.GetPlayers[playerNumber].playerHit
                         && !playerManagerInterface.GetPlayers[playerNumber].spikeBall
                         && !playerManagerInterface.GetPlayers[playerNumber].jolt
                         && !playerManagerInterface.GetPlayers[playerNumber].toxicDash
                         && !playerManagerInterface.GetPlayers[playerNumber].berserk
                         && acidList[j].active)
                    {//if player hits acid, injure him, deactivate acid and let bubbles pop
                        if (acidList[j].GetBoundingSphere().Intersects(playerManagerInterface.GetPlayers[playerNumber].getBoundingSphere()))
                        {
                            damage = acidList[j].damage;
                            playerManagerInterface.GetPlayers[playerNumber].Injure(damage);
                            acidList[j].active = false;
                            // Acid uses a fixed YellowGreen colour instead of damageColors.
                            ActivateDamageItem(playerManagerInterface.GetPlayers[playerNumber].position, damage, Color.YellowGreen);
                            spriteEffect.ActivatePoisonPuff(playerManagerInterface.GetPlayers[playerNumber].position);
                        }
                    }
                }
                #endregion
            }
            #endregion

            #region Check for EBB element

            // Electric bolt areas deal damage on a tick rather than on every frame. ebbTimer
            // collects frame time, and once it exceeds 20 ms every bolt is processed and the timer
            // resets. At 16.7 ms frames, the first frame gives 16.7 and the second 33.4, which
            // ticks, so a tick comes about every second frame.
            if (electricBBList.Count > 0)
            {
                ebbTimer += elapsedMilliseconds;

                if (ebbTimer > 20)
                {
                    for (int i = 0; i < electricBBList.Count; i++)
                    {
                        for (int j = 0; j < playerManagerInterface.GetPlayers.Count; j++)
                        {
                            // Infected players inside a bolt take the owner's electricTowerDamage
                            // on each tick, with no protection, no division and no repeat guard.
                            // The owner is found through the bolt's 1-based playerNumber.
                            if (playerManagerInterface.GetPlayers[j].isInfected && electricBBList[i].bb.Intersects(playerManagerInterface.GetPlayers[j].getBoundingSphere()))
                            {
                                damage = playerManagerInterface.GetPlayers[electricBBList[i].playerNumber - 1].electricTowerDamage;
                                damageColor = Values.damageColors[1];

                                playerManagerInterface.GetPlayers[j].Injure(damage);

                                spriteEffect.ActivateHitStar(playerManagerInterface.GetPlayers[j].position);

                                ActivateDamageItem(playerManagerInterface.GetPlayers[j].position, damage, damageColor);
                            }
                        }

                        for (int j = 0; j < enemyManagerInterface.GetEnemyBacList.Count; j++)
                        {
                            // electricBoltNumber records the last bolt index that hit a bacterium,
                            // so that bolt skips it on later ticks while another bolt can still
                            // strike it.
                            if (electricBBList[i].bb.Intersects(enemyManagerInterface.GetEnemyBacList[j].getBoundingSphere())
                                && enemyManagerInterface.GetEnemyBacList[j].infected && !enemyManagerInterface.GetEnemyBacList[j].dying
                                && enemyManagerInterface.GetEnemyBacList[j].electricBoltNumber != i)
                            {
                                weaponType = 2;
                                damageColor = Values.damageColors[1];

                                // Damage is electricTowerDamage minus protectionElectric. Positive
                                // damage stuns the same way bullets do and injures divided by
                                // numberOfPlayers; otherwise a bare marker appears. The bolt index
                                // is recorded either way.
                                damage = playerManagerInterface.GetPlayers[electricBBList[i].playerNumber - 1].electricTowerDamage - enemyManagerInterface.GetEnemyBacList[j].protectionElectric; 

                                if (damage > 0)
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damage, damageColor);

                                    if (!enemyManagerInterface.GetEnemyBacList[j].stunned && enemyManagerInterface.GetEnemyBacList[j].type != 2)
                                    {
                                        spriteEffect.ActivateElectricStartAndEnd(enemyManagerInterface.GetEnemyBacList[j].position);
                                        enemyManagerInterface.GetEnemyBacList[j].oldSpeedBonus = enemyManagerInterface.GetEnemyBacList[j].speedBonus;
                                        enemyManagerInterface.GetEnemyBacList[j].stunnedTimer = 0;
                                        enemyManagerInterface.GetEnemyBacList[j].stunned = true;
                                    }

                                    enemyManagerInterface.GetEnemyBacList[j].Injure(damage / numberOfPlayers, electricBBList[i].playerNumber, weaponType);
                                }
                                else
                                {
                                    ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, damageColor);
                                }

                                enemyManagerInterface.GetEnemyBacList[j].electricBoltNumber = i;
                                enemyManagerInterface.GetEnemyBacList[j].hitByElectricBoltTimer = 0;
                            }
                        }

                        // The boss follows the same one-hit-per-bolt rule, taking damage divided
                        // by numberOfPlayers with no protection. The number and star show only
                        // while the boss is not hurt.
                        if (enemyManagerInterface.GetEnemyBoss.Count > 0 && !state3 && !state1 &&
                            electricBBList[i].bb.Intersects(enemyManagerInterface.GetEnemyBoss[0].getBoundingBox()) &&
                            enemyManagerInterface.GetEnemyBoss[0].electricBoltNumber != i)
                        {
                            damageColor = Values.damageColors[1];

                            damage = playerManagerInterface.GetPlayers[electricBBList[i].playerNumber - 1].electricTowerDamage / numberOfPlayers;

                            if (!enemyManagerInterface.GetEnemyBoss[0].hurt)
                            {
                                ActivateDamageItem(enemyManagerInterface.GetEnemyBoss[0].position, damage, damageColor);

                                spriteEffect.ActivateHitStar(enemyManagerInterface.GetEnemyBoss[0].position);
                            }

                            enemyManagerInterface.GetEnemyBoss[0].Injure(damage);

                            enemyManagerInterface.GetEnemyBoss[0].electricBoltNumber = i;
                            enemyManagerInterface.GetEnemyBoss[0].hitByElectricBoltTimer = 0;
                        }
                    }
                    // Reset after every tick, hit or not, so ticks stay more than 20 ms of frame
                    // time apart.
                    ebbTimer = 0;
                }
            }
            else
            {
                // An empty bolt list resets ebbTimer, so the first tick of a new bolt needs a
                // fresh 20 ms.
                ebbTimer = 0;
            }
            #endregion

            #region Check for Splash element

            // Splash areas damage on every frame. Each infected player, each infected non-dying
            // bacterium and, with state2 set and state1 and state3 clear, the boss, takes 1 per
            // overlapping splash, with no protection or division. Three overlapping splashes
            // therefore deal 3 per frame.
            if (splash.Count > 0)
            {
                // splashBoundingSphereTimer is one timer for the whole list, advanced once per
                // frame while any splash exists.
                splashBoundingSphereTimer += elapsedMilliseconds;

                for (int i = 0; i < splash.Count; i++)
                {
                    for (int j = 0; j < playerManagerInterface.GetPlayers.Count; j++)
                    {
                        if (splash[i].bs.Intersects(playerManagerInterface.GetPlayers[j].getBoundingSphere()) &&
                            playerManagerInterface.GetPlayers[j].isInfected)
                        {
                            weaponType = 4;
                            damageColor = Values.damageColors[3];

                            ActivateDamageItem(playerManagerInterface.GetPlayers[j].position, 1, damageColor);

                            playerManagerInterface.GetPlayers[j].Injure(1);
                        }
                    }

                    for (int j = 0; j < enemyManagerInterface.GetEnemyBacList.Count; j++)
                    {
                        if (splash[i].bs.Intersects(enemyManagerInterface.GetEnemyBacList[j].getBoundingSphere()) &&
                            enemyManagerInterface.GetEnemyBacList[j].infected)
                        {
                            if (!enemyManagerInterface.GetEnemyBacList[j].dying)
                            {
                                weaponType = 4;
                                damageColor = Values.damageColors[3];

                                ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[j].position, 1, damageColor);

                                // The splash's playerNumber is passed to Injure as the attacker
                                // id.
                                enemyManagerInterface.GetEnemyBacList[j].Injure(1, splash[i].playerNumber, weaponType);
                            }
                        }
                    }

                    if (enemyManagerInterface.GetEnemyBoss.Count > 0 && !state3 && !state1 && state2 &&
                        splash[i].bs.Intersects(enemyManagerInterface.GetEnemyBoss[0].getBoundingBox()))
                    {
                        enemyManagerInterface.GetEnemyBoss[0].Injure(1);
                    }

                    // While the shared timer is above 1000 ms, each splash is removed right after
                    // dealing its damage. The i-- keeps the loop from skipping the element that
                    // moves into slot i.
                    if (splashBoundingSphereTimer > 1000)
                    {
                        splash.RemoveAt(i--);
                    }
                }
            }
            #endregion

            #region Check if player hits a  boost tower
            // Active physical towers damage what their sphere touches, with the owner found
            // through the tower's 1-based playerNumber.
            for (int k = 0; k < weaponManagerInterface.GetWeaponManager.physicalTower.towers.Count; k++)
            {
                if (weaponManagerInterface.GetWeaponManager.physicalTower.towers[k].active)
                {
                    for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
                    {
                        // Infected players take the owner's meleeTowerDamage on each frame they
                        // overlap a tower, with no protection or repeat guard.
                        if (weaponManagerInterface.GetWeaponManager.physicalTower.towers[k].boundingSphere.Intersects(playerManagerInterface.GetPlayers[i].getBoundingSphere())
                            && playerManagerInterface.GetPlayers[i].isInfected)
                        {
                            damageColor = Values.damageColors[0];
                            damage = playerManagerInterface.GetPlayers[weaponManagerInterface.GetWeaponManager.physicalTower.towers[k].playerNumber - 1].meleeTowerDamage;

                            ActivateDamageItem(playerManagerInterface.GetPlayers[i].position, damage, damageColor);

                            playerManagerInterface.GetPlayers[i].Injure(damage);
                        }
                    }

                    for (int i = 0; i < enemyManagerInterface.GetEnemyBacList.Count; i++)
                    {
                        // towerNumber keeps a bacterium from being hit again by the same tower
                        // index while it stays set, and hitByTowerTimer restarts on each hit.
                        // Damage subtracts protectionPhysical and is divided by numberOfPlayers
                        // before Injure.
                        if (weaponManagerInterface.GetWeaponManager.physicalTower.towers[k].boundingSphere.Intersects(enemyManagerInterface.GetEnemyBacList[i].getBoundingSphere())
                         && enemyManagerInterface.GetEnemyBacList[i].infected && enemyManagerInterface.GetEnemyBacList[i].towerNumber != k
                         && !enemyManagerInterface.GetEnemyBacList[i].dying)
                        {
                            enemyManagerInterface.GetEnemyBacList[i].towerNumber = k;
                            enemyManagerInterface.GetEnemyBacList[i].hitByTowerTimer = 0;

                            weaponType = 1;
                            damageColor = Values.damageColors[0];

                            damage = playerManagerInterface.GetPlayers[weaponManagerInterface.GetWeaponManager.physicalTower.towers[k].playerNumber - 1].meleeTowerDamage - enemyManagerInterface.GetEnemyBacList[i].protectionPhysical;

                            if (damage > 0)
                            {
                                ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[i].position, damage, damageColor);

                                enemyManagerInterface.GetEnemyBacList[i].Injure(damage / numberOfPlayers, weaponManagerInterface.GetWeaponManager.physicalTower.towers[k].playerNumber, weaponType);
                            }
                            else
                            {
                                ActivateDamageItem(enemyManagerInterface.GetEnemyBacList[i].position, damageColor);
                            }
                        }
                    }

                    // The boss uses the same per-tower guard and takes meleeTowerDamage divided by
                    // numberOfPlayers. The sound, star and number appear only while the boss is
                    // not hurt.
                    if (enemyManagerInterface.GetEnemyBoss.Count > 0 && !state3 && !state1 &&
                        weaponManagerInterface.GetWeaponManager.physicalTower.towers[k].boundingSphere.Intersects(enemyManagerInterface.GetEnemyBoss[0].getBoundingBox())
                        && enemyManagerInterface.GetEnemyBoss[0].towerNumber != k)
                    {
                        damage = playerManagerInterface.GetPlayers[weaponManagerInterface.GetWeaponManager.physicalTower.towers[k].playerNumber - 1].meleeTowerDamage / numberOfPlayers; 
                        damageColor = Values.damageColors[0];

                        if (!enemyManagerInterface.GetEnemyBoss[0].hurt)
                        {
                            soundInterface.GetSounds.PlaySwing();

                            spriteEffect.ActivateHitStar(enemyManagerInterface.GetEnemyBoss[0].position);

                            ActivateDamageItem(enemyManagerInterface.GetEnemyBoss[0].position, damage, damageColor);
                        }

                        enemyManagerInterface.GetEnemyBoss[0].Injure(damage);

                        enemyManagerInterface.GetEnemyBoss[0].towerNumber = k;
                        enemyManagerInterface.GetEnemyBoss[0].hitByTowerTimer = 0;
                    }
                }
            }
            #endregion

            #region Check for infected bacterias dying
            // Bacteria are not removed from the list here. One whose health is below 1 counts
            // dyingTime and, after more than 600 ms, switches between infected and healthy and
            // returns at full health.
            for (int i = 0; i < enemyManagerInterface.GetEnemyBacList.Count; i++)
            {
                if (enemyManagerInterface.GetEnemyBacList[i].health < 1)
                {
                    // The cast drops the fraction of each frame, so 16.7 adds 16. At that rate the
                    // switch comes after 38 frames, at 608 ms.
                    enemyManagerInterface.GetEnemyBacList[i].dyingTime += (int)elapsedMilliseconds;
                    if (enemyManagerInterface.GetEnemyBacList[i].dyingTime > 600)
                    {
                        // Before the reset, the bacterium is added to killedList and its
                        // per-player damage, reward XP and position are copied into the Old
                        // fields, then damageByPlayer is zeroed. CopyTo needs damageByPlayerOld to
                        // be at least as long as damageByPlayer; four entries are cleared, one per
                        // player slot.
                        killedList.Add(enemyManagerInterface.GetEnemyBacList[i]);
                        enemyManagerInterface.GetEnemyBacList[i].damageByPlayer.CopyTo(enemyManagerInterface.GetEnemyBacList[i].damageByPlayerOld, 0);
                        enemyManagerInterface.GetEnemyBacList[i].damageByPlayer[0] = 0;
                        enemyManagerInterface.GetEnemyBacList[i].damageByPlayer[1] = 0;
                        enemyManagerInterface.GetEnemyBacList[i].damageByPlayer[2] = 0;
                        enemyManagerInterface.GetEnemyBacList[i].damageByPlayer[3] = 0;
                        enemyManagerInterface.GetEnemyBacList[i].rewardXpOld = enemyManagerInterface.GetEnemyBacList[i].rewardXp;
                        enemyManagerInterface.GetEnemyBacList[i].oldPosition = enemyManagerInterface.GetEnemyBacList[i].position;
                        enemyManagerInterface.GetEnemyBacList[i].attacking = false;

                        // An infected bacterium turns healthy and counts for quests, while a
                        // healthy one turns infected again. Both cases count toward enemyKills and
                        // enemyKillsForHealth.
                        if (enemyManagerInterface.GetEnemyBacList[i].infected)
                        {
                            #region S2 Quest Started
                            // For each playing player with a gained, unrewarded secondary quest,
                            // the switch adds 1 to sQuestConvertCount in three cases: sQuest is 0
                            // and the bacterium is a giant, sQuest is 2 and it is annoying, or
                            // sQuest is 4.
                            for (int j = 0; j < playerManagerInterface.GetPlayers.Count; j++)
                            {
                                if (playerManagerInterface.GetPlayers[j].isPlaying)
                                {
                                    playerNumberHolder = j;

                                    if (playerManagerInterface.GetPlayers[j].sQuestGained
                                    && !playerManagerInterface.GetPlayers[j].sQuestReward)
                                    {
                                        if (enemyManagerInterface.GetEnemyBacList[i].giantBacteria
                                            && playerManagerInterface.GetPlayers[j].sQuest == 0)
                                        {
                                            playerManagerInterface.GetPlayers[j].sQuestConvertCount += 1;
                                        }
                                        else if (enemyManagerInterface.GetEnemyBacList[i].annoying
                                            && playerManagerInterface.GetPlayers[j].sQuest == 2)
                                        {
                                            playerManagerInterface.GetPlayers[j].sQuestConvertCount += 1;
                                        }
                                        else if (playerManagerInterface.GetPlayers[j].sQuest == 4)
                                        {
                                            playerManagerInterface.GetPlayers[j].sQuestConvertCount += 1;
                                        }
                                    }
                                    // Set from each playing player in turn, so the last playing
                                    // slot's friendlyBacteriaExtraDamage is the one kept;
                                    // playerNumberHolder likewise ends on the last playing slot.
                                    enemyManagerInterface.GetEnemyBacList[i].friendlyBacteriaExtraDamage = playerManagerInterface.GetPlayers[j].friendlyBacteriaExtraDamage;

                                    // Primary quest 1, when gained, counts each bacterium that
                                    // turns healthy.
                                    if (playerManagerInterface.GetPlayers[j].pQuest == 1 && playerManagerInterface.GetPlayers[j].pQuestGained)
                                    {
                                        playerManagerInterface.GetPlayers[j].questConvertCount++;
                                    }
                                }
                            }
                            #endregion   

                            enemyManagerInterface.GetEnemyBacList[i].infected = false;
                        }
                        else if (!enemyManagerInterface.GetEnemyBacList[i].infected)
                        {
                            enemyManagerInterface.GetEnemyBacList[i].infected = true;
                        }

                        enemyKills++;

                        enemyKillsForHealth++;

                        // dyingTime returns to 0 so the new state starts without a countdown.
                        // Health refills, poison and injury clear, and RaiseLevel runs on each
                        // switch.
                        enemyManagerInterface.GetEnemyBacList[i].dyingTime = 0;
                        enemyManagerInterface.GetEnemyBacList[i].health = enemyManagerInterface.GetEnemyBacList[i].maxHealth;
                        enemyManagerInterface.GetEnemyBacList[i].poisoned = false;
                        enemyManagerInterface.GetEnemyBacList[i].injured = false;
                        enemyManagerInterface.GetEnemyBacList[i].RaiseLevel();
                    }
                }
            }
            #endregion

            #region Check Flags and Timers for Spikeball/Jolt/Charge weapons

            // Advances the ability windows for player slots 0 to 3, so the players list needs at
            // least four entries. Each timer grows only while its ability is active.
            for (int playerNumber = 0; playerNumber < 4; playerNumber++)
            {
                if (playerManagerInterface.GetPlayers[playerNumber].spikeBall)
                {
                    playerManagerInterface.GetPlayers[playerNumber].spikeBallHitTimer += elapsedMilliseconds;
                }

                // hitWithSpikeBall clears once spikeBallHitTimer exceeds 250 ms. The timer keeps
                // its value after the ability ends, so the flag stays clear until a hit restarts
                // the timer.
                if (playerManagerInterface.GetPlayers[playerNumber].spikeBallHitTimer > 250)
                {
                    playerManagerInterface.GetPlayers[playerNumber].hitWithSpikeBall = false;
                }

                if (playerManagerInterface.GetPlayers[playerNumber].charge)
                {
                    playerManagerInterface.GetPlayers[playerNumber].chargeHitTimer += elapsedMilliseconds;
                }

                // Charge uses the same 250 ms rule. After a hit at timer 0 with 16.7 ms frames,
                // hitWithCharge clears on the 15th charging frame, at about 250.5 ms.
                if (playerManagerInterface.GetPlayers[playerNumber].chargeHitTimer > 250)
                {
                    playerManagerInterface.GetPlayers[playerNumber].hitWithCharge = false;
                }

                // swingTimer only accumulates here; this method neither reads nor resets it.
                if (playerManagerInterface.GetPlayers[playerNumber].swinged)
                {
                    playerManagerInterface.GetPlayers[playerNumber].swingTimer += elapsedMilliseconds;
                }

                // While dashing, a poison puff appears at the player each time toxicDashTimer
                // exceeds toxicDashCloudIntervall, and the timer restarts from 0, dropping any
                // overshoot.
                if (playerManagerInterface.GetPlayers[playerNumber].toxicDash)
                {
                    playerManagerInterface.GetPlayers[playerNumber].toxicDashTimer += elapsedMilliseconds;

                    if (playerManagerInterface.GetPlayers[playerNumber].toxicDashTimer > toxicDashCloudIntervall)
                    {
                        spriteEffect.ActivatePoisonPuff(playerManagerInterface.GetPlayers[playerNumber].position);

                        playerManagerInterface.GetPlayers[playerNumber].toxicDashTimer = 0;
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
