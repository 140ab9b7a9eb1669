using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Infected
{
    public partial class CollisionDetection : DrawableGameComponent, CollisionDetectionInterface
    {
        /// <summary>
        /// Runs once per update. It clears each playing player's movement limits and then sets them
        /// again from the level boxes. It also records who stands on the teleport, hands out
        /// power-ups and ends bullets that touch any level geometry.
        /// </summary>
        private void CheckEnvironment()
        {
            //teleportare för att komma till level 2
            allPlayersInTeleport = true;
            // Only four slots are cleared. The loop below writes playersInTeleport[i], so it
            // relies on the player list holding no more than four entries.
            playersInTeleport[0] = false;
            playersInTeleport[1] = false;
            playersInTeleport[2] = false;
            playersInTeleport[3] = false;

            // Players that are not playing are skipped entirely, so they can never clear
            // allPlayersInTeleport. Only playing players decide whether everyone is on the
            // teleport.
            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying)
                {
                    //ray högerut
                    rayRight.Position = playerManagerInterface.GetPlayers[i].position;
                    // Landing sets Y to the top of a box plus 0.1, so position is the feet. The
                    // side rays start 5 units higher so that they meet walls at body height
                    // instead of the floor being stood on.
                    rayRight.Position.Y += 5;

                    //ray vänsterut
                    rayLeft.Position = playerManagerInterface.GetPlayers[i].position;
                    rayLeft.Position.Y += 5;

                    //ray nedåt
                    rayDown.Position = playerManagerInterface.GetPlayers[i].position;
                    rayDown.Position.Y += 0.01f; // MonoGame's Ray.Intersects misses a box whose face the ray starts on; XNA's gave 0

                    //ray uppåt
                    rayUp.Position = playerManagerInterface.GetPlayers[i].position;
                    // The upward ray starts at head height, which grows with sizeBonus (sizeBonus
                    // 2 puts it 14 units up). The ceiling tests below only accept a hit closer
                    // than 0.01, so this origin must sit right at the top of the head.
                    rayUp.Position.Y += 7 * playerManagerInterface.GetPlayers[i].sizeBonus;

                    // Every direction starts as allowed each frame. A flag stays false only if
                    // some box below blocks it again in this same pass.
                    playerManagerInterface.GetPlayers[i].canGoRight = true;
                    playerManagerInterface.GetPlayers[i].canGoLeft = true;
                    playerManagerInterface.GetPlayers[i].canGoUp = true;
                    playerManagerInterface.GetPlayers[i].canGoDown = true;
                    // A grounded player is put back into falling every frame, and only a floor hit
                    // below clears it again. This is how standing is re-confirmed each frame.
                    // fallTimer restarts only on this switch into falling.
                    if (!playerManagerInterface.GetPlayers[i].jumping && !playerManagerInterface.GetPlayers[i].falling && !playerManagerInterface.GetPlayers[i].spikeBall)
                    {
                        playerManagerInterface.GetPlayers[i].falling = true;
                        playerManagerInterface.GetPlayers[i].fallTimer = playerManagerInterface.GetPlayers[i].fallTimerStart;
                    }

                    //teleportplattform
                    if ((!state2 && !state3))
                    {
                        // Teleport 1 is used when neither state2 nor state3 is set, and teleport 2
                        // is used in state3. State2 alone checks no teleport, so
                        // allPlayersInTeleport stays true there; it is only read together with
                        // state3.
                        if (!playerManagerInterface.GetPlayers[i].getBoundingSphere().Intersects(bbTeleport1))
                        {
                            allPlayersInTeleport = false;
                        }
                        if (playerManagerInterface.GetPlayers[i].getBoundingSphere().Intersects(bbTeleport1))
                        {
                            playersInTeleport[i] = true;
                        }
                    }
                    if (state3)
                    {
                        if (!playerManagerInterface.GetPlayers[i].getBoundingSphere().Intersects(bbTeleport2))
                        {
                            allPlayersInTeleport = false;
                        }
                        if (playerManagerInterface.GetPlayers[i].getBoundingSphere().Intersects(bbTeleport2))
                        {
                            playersInTeleport[i] = true;
                        }
                    }
                    
                  

                    //kolla levelkollision
                    if (!state2 && !state3)
                    {
                        // Ray.Intersects returns null when nothing is hit, and a null distance
                        // compares false with <. So a block needs a real hit closer than 5 units.
                        for (int l = 0; l < bbLevel.Length; l++)
                        {
                            // Once one box blocks a side, that side's ray is not cast against the
                            // remaining boxes.
                            if (playerManagerInterface.GetPlayers[i].canGoRight)
                            {
                                if (rayRight.Intersects(bbLevel[l]) < 5f && rayRight.Intersects(bbLevel[l]) != null) playerManagerInterface.GetPlayers[i].canGoRight = false;
                            }
                            if (playerManagerInterface.GetPlayers[i].canGoLeft)
                            {
                                if (rayLeft.Intersects(bbLevel[l]) < 5f && rayLeft.Intersects(bbLevel[l]) != null) playerManagerInterface.GetPlayers[i].canGoLeft = false;
                            }
                            // SpikeBall players are never put into falling above, so they are
                            // tested for landing here explicitly.
                            if (playerManagerInterface.GetPlayers[i].falling || playerManagerInterface.GetPlayers[i].spikeBall)
                            {
                                // The snap below puts Y 0.1 above the box top, so next frame's ray
                                // starts just above the face it rests on. Example: a box top of 20
                                // gives Y 20.1, a ray origin of 20.11 and a hit at 0.11, which is
                                // under 1, so the player stays landed.
                                if (rayDown.Intersects(bbLevel[l]) < 1 && rayDown.Intersects(bbLevel[l]) != null)
                                {
                                    playerManagerInterface.GetPlayers[i].falling = false;
                                    playerManagerInterface.GetPlayers[i].canGoDown = false;
                                    playerManagerInterface.GetPlayers[i].position.Y = (bbLevel[l].Max.Y + 0.1f);
                                    playerManagerInterface.GetPlayers[i].inAir = false;
                                }
                            }
                        }
                    }
                    else //if state2 || state3
                    {
                        // In state2 or state3 the boss-area level and wall boxes replace the
                        // normal ones. The ceiling arrays further down are tested in every state.
                        for (int l = 0; l < bbLevelBoss.Length; l++)
                        {
                            if (playerManagerInterface.GetPlayers[i].canGoRight)
                            {
                                if (rayRight.Intersects(bbLevelBoss[l]) < 5f && rayRight.Intersects(bbLevelBoss[l]) != null) playerManagerInterface.GetPlayers[i].canGoRight = false;
                            }
                            if (playerManagerInterface.GetPlayers[i].canGoLeft)
                            {
                                if (rayLeft.Intersects(bbLevelBoss[l]) < 5f && rayLeft.Intersects(bbLevelBoss[l]) != null) playerManagerInterface.GetPlayers[i].canGoLeft = false;
                            }
                            if (playerManagerInterface.GetPlayers[i].falling || playerManagerInterface.GetPlayers[i].spikeBall)
                            {
                                if (rayDown.Intersects(bbLevelBoss[l]) < 1 && rayDown.Intersects(bbLevelBoss[l]) != null)
                                {
                                    playerManagerInterface.GetPlayers[i].falling = false;
                                    playerManagerInterface.GetPlayers[i].canGoDown = false;
                                    playerManagerInterface.GetPlayers[i].position.Y = bbLevelBoss[l].Max.Y + 0.1f;
                                    playerManagerInterface.GetPlayers[i].inAir = false;
                                }
                            }
                        }
                    }
                    
                    // Wall boxes are held to the same 5 and 1 unit limits as level boxes, so their
                    // tops can also be landed on.
                    if (!state2 && !state3)
                    {
                        for (int l = 0; l < bbWalls.Length; l++)
                        {
                            if (playerManagerInterface.GetPlayers[i].canGoRight)
                            {
                                if (rayRight.Intersects(bbWalls[l]) < 5f && rayRight.Intersects(bbWalls[l]) != null) playerManagerInterface.GetPlayers[i].canGoRight = false;
                            }
                            if (playerManagerInterface.GetPlayers[i].canGoLeft)
                            {
                                if (rayLeft.Intersects(bbWalls[l]) < 5f && rayLeft.Intersects(bbWalls[l]) != null) playerManagerInterface.GetPlayers[i].canGoLeft = false;
                            }
                            if (playerManagerInterface.GetPlayers[i].falling || playerManagerInterface.GetPlayers[i].spikeBall)
                            {
                                if (rayDown.Intersects(bbWalls[l]) < 1 && rayDown.Intersects(bbWalls[l]) != null)
                                {
                                    playerManagerInterface.GetPlayers[i].falling = false;
                                    playerManagerInterface.GetPlayers[i].canGoDown = false;
                                    playerManagerInterface.GetPlayers[i].position.Y = bbWalls[l].Max.Y + 0.1f;
                                    playerManagerInterface.GetPlayers[i].inAir = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int l = 0; l < bbWallsBoss.Length; l++)
                        {
                            if (playerManagerInterface.GetPlayers[i].canGoRight)
                            {
                                if (rayRight.Intersects(bbWallsBoss[l]) < 5f && rayRight.Intersects(bbWallsBoss[l]) != null) playerManagerInterface.GetPlayers[i].canGoRight = false;
                            }
                            if (playerManagerInterface.GetPlayers[i].canGoLeft)
                            {
                                if (rayLeft.Intersects(bbWallsBoss[l]) < 5f && rayLeft.Intersects(bbWallsBoss[l]) != null) playerManagerInterface.GetPlayers[i].canGoLeft = false;
                            }
                            if (playerManagerInterface.GetPlayers[i].falling || playerManagerInterface.GetPlayers[i].spikeBall)
                            {
                                if (rayDown.Intersects(bbWallsBoss[l]) < 1 && rayDown.Intersects(bbWallsBoss[l]) != null)
                                {
                                    playerManagerInterface.GetPlayers[i].falling = false;
                                    playerManagerInterface.GetPlayers[i].canGoDown = false;
                                    playerManagerInterface.GetPlayers[i].position.Y = bbWallsBoss[l].Max.Y + 0.1f;
                                    playerManagerInterface.GetPlayers[i].inAir = false;
                                }
                            }
                        }
                    }
                    

                    // Ceilings only stop players who are jumping, spike-balling or dashing.
                    // Clearing jumping ends the upward move the moment the head touches.
                    for (int l = 0; l < bbCeiling.Length; l++)
                    {
                        if (playerManagerInterface.GetPlayers[i].jumping || playerManagerInterface.GetPlayers[i].spikeBall || playerManagerInterface.GetPlayers[i].dash || playerManagerInterface.GetPlayers[i].toxicDash)
                        {
                            if (rayUp.Intersects(bbCeiling[l]) < .01f && rayUp.Intersects(bbCeiling[l]) != null)
                            {
                                playerManagerInterface.GetPlayers[i].jumping = false;
                                playerManagerInterface.GetPlayers[i].canGoUp = false;
                            }
                        }
                    }

                    // Boss ceilings are tested whatever the state, just like the normal ceilings
                    // above.
                    for (int l = 0; l < bbCeilingBoss.Length; l++)
                    {
                        if (playerManagerInterface.GetPlayers[i].jumping || playerManagerInterface.GetPlayers[i].spikeBall || playerManagerInterface.GetPlayers[i].dash || playerManagerInterface.GetPlayers[i].toxicDash)
                        {
                            if (rayUp.Intersects(bbCeilingBoss[l]) < .01f && rayUp.Intersects(bbCeilingBoss[l]) != null)
                            {
                                playerManagerInterface.GetPlayers[i].jumping = false;
                                playerManagerInterface.GetPlayers[i].canGoUp = false;
                            }
                        }
                    }//taket state2

                    //thickobjs
                    for (int l = 0; l < bbThick.Length; l++)
                    {
                        // Thick objects stop only jumping and spikeBall players; dashes pass
                        // through them.
                        if (playerManagerInterface.GetPlayers[i].jumping || playerManagerInterface.GetPlayers[i].spikeBall)
                        {
                            if (rayUp.Intersects(bbThick[l]) < .01f && rayUp.Intersects(bbThick[l]) != null)
                            {
                                playerManagerInterface.GetPlayers[i].jumping = false;
                                playerManagerInterface.GetPlayers[i].canGoUp = false;
                            }
                        }
                    }

                    //powerUpCollision
                    for (int p = 0; p < powerUps.puList.Count; p++)
                    {
                        // One shared sphere is moved onto each power-up in turn; its radius is set
                        // elsewhere.
                        powerUpSphere.Center = powerUps.puList[p].position;
                        // Infected players cannot collect power-ups.
                        if (powerUps.puList[p].active && playerManagerInterface.GetPlayers[i].isInfected == false)
                        {
                            if (playerManagerInterface.GetPlayers[i].getBoundingSphere().Intersects(powerUpSphere))
                            {
                                if (powerUps.puList[p].type == "medpack")
                                {
                                    playerManagerInterface.GetPlayers[i].health = playerManagerInterface.GetPlayers[i].maxHealth;
                                    playerManagerInterface.GetPlayers[i].healthpacksCollected++;
                                    // Quest progress is shared: one pickup raises the counter of
                                    // every playing player, not only the collector's.
                                    if (playerManagerInterface.GetPlayers[i].pQuest == 3 && playerManagerInterface.GetPlayers[i].pQuestGained)
                                    {
                                        if (playerManagerInterface.GetPlayers[0].isPlaying)
                                            playerManagerInterface.GetPlayers[0].questConvertCount++;
                                        if (playerManagerInterface.GetPlayers[1].isPlaying)
                                            playerManagerInterface.GetPlayers[1].questConvertCount++;
                                        if (playerManagerInterface.GetPlayers[2].isPlaying)
                                            playerManagerInterface.GetPlayers[2].questConvertCount++;
                                        if (playerManagerInterface.GetPlayers[3].isPlaying)
                                            playerManagerInterface.GetPlayers[3].questConvertCount++;
                                    }
                                    if (playerManagerInterface.GetPlayers[i].sQuestGained && playerManagerInterface.GetPlayers[i].sQuest == 6)
                                    {
                                        if (playerManagerInterface.GetPlayers[0].isPlaying)
                                            playerManagerInterface.GetPlayers[0].sQuestConvertCount++;
                                        if (playerManagerInterface.GetPlayers[1].isPlaying)
                                            playerManagerInterface.GetPlayers[1].sQuestConvertCount++;
                                        if (playerManagerInterface.GetPlayers[2].isPlaying)
                                            playerManagerInterface.GetPlayers[2].sQuestConvertCount++;
                                        if (playerManagerInterface.GetPlayers[3].isPlaying)
                                            playerManagerInterface.GetPlayers[3].sQuestConvertCount++;
                                    }
                                    // Deactivating here also stops a later player in this same
                                    // frame from taking the item, because the active check above
                                    // runs first.
                                    powerUps.puList[p].active = false;
                                    // gotPowerUp codes: 1 medpack, 2 energypack, 3 coin, 4 quest
                                    // item.
                                    playerManagerInterface.GetPlayers[i].gotPowerUp = 1;
                                    soundInterface.GetSounds.bonusMedPack.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                                    
                                }
                                else if (powerUps.puList[p].type == "energypack")
                                {
                                    // Energy is set to a flat 100, not added.
                                    playerManagerInterface.GetPlayers[i].power = 100;
                                    powerUps.puList[p].active = false;
                                    playerManagerInterface.GetPlayers[i].gotPowerUp = 2;
                                    if (playerManagerInterface.GetPlayers[i].sQuestGained && playerManagerInterface.GetPlayers[i].sQuest == 5)
                                    {
                                        if (playerManagerInterface.GetPlayers[0].isPlaying)
                                            playerManagerInterface.GetPlayers[0].sQuestConvertCount++;
                                        if (playerManagerInterface.GetPlayers[1].isPlaying)
                                            playerManagerInterface.GetPlayers[1].sQuestConvertCount++;
                                        if (playerManagerInterface.GetPlayers[2].isPlaying)
                                            playerManagerInterface.GetPlayers[2].sQuestConvertCount++;
                                        if (playerManagerInterface.GetPlayers[3].isPlaying)
                                            playerManagerInterface.GetPlayers[3].sQuestConvertCount++;
                                    }
                                    soundInterface.GetSounds.bonusEnergy.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                                    
                                }
                                else if (powerUps.puList[p].type == "coin")
                                {
                                    playerManagerInterface.GetPlayers[i].points += 100;
                                    playerManagerInterface.GetPlayers[i].coinsCollected++;
                                    if (playerManagerInterface.GetPlayers[i].sQuestGained && playerManagerInterface.GetPlayers[i].sQuest == 1)
                                    {
                                        if (playerManagerInterface.GetPlayers[0].isPlaying)
                                            playerManagerInterface.GetPlayers[0].sQuestConvertCount++;
                                        if (playerManagerInterface.GetPlayers[1].isPlaying)
                                            playerManagerInterface.GetPlayers[1].sQuestConvertCount++;
                                        if (playerManagerInterface.GetPlayers[2].isPlaying)
                                            playerManagerInterface.GetPlayers[2].sQuestConvertCount++;
                                        if (playerManagerInterface.GetPlayers[3].isPlaying)
                                            playerManagerInterface.GetPlayers[3].sQuestConvertCount++;
                                    }
                                    powerUps.puList[p].active = false;
                                    playerManagerInterface.GetPlayers[i].gotPowerUp = 3;
                                    soundInterface.GetSounds.bonusCoin.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                                }
                                else if (powerUps.puList[p].type == "quest")
                                {
                                    if (playerManagerInterface.GetPlayers[i].pQuestGained && playerManagerInterface.GetPlayers[i].pQuest == 9)
                                    {
                                        if (playerManagerInterface.GetPlayers[0].isPlaying)
                                            playerManagerInterface.GetPlayers[0].questConvertCount++;
                                        if (playerManagerInterface.GetPlayers[1].isPlaying)
                                            playerManagerInterface.GetPlayers[1].questConvertCount++;
                                        if (playerManagerInterface.GetPlayers[2].isPlaying)
                                            playerManagerInterface.GetPlayers[2].questConvertCount++;
                                        if (playerManagerInterface.GetPlayers[3].isPlaying)
                                            playerManagerInterface.GetPlayers[3].questConvertCount++;
                                    }
                                    // While the boss is hurt, a quest item is left active and
                                    // untouched, so touching it does nothing until the boss is no
                                    // longer hurt.
                                    if (!enemyManagerInterface.GetEnemyBoss[0].hurt)
                                    {
                                        // Random.Next excludes its upper bound, so 7 is never
                                        // drawn.
                                        sQuest = randSQuest.Next(0, 7); //0-6 
                                        if (sQuest == 0) bigBacs++;
                                        // All four slots get the same side quest, but only playing
                                        // players are marked as having gained it.
                                        playerManagerInterface.GetPlayers[0].sQuest = sQuest;
                                        playerManagerInterface.GetPlayers[1].sQuest = sQuest;
                                        playerManagerInterface.GetPlayers[2].sQuest = sQuest;
                                        playerManagerInterface.GetPlayers[3].sQuest = sQuest;
                                        if (playerManagerInterface.GetPlayers[0].isPlaying)
                                            playerManagerInterface.GetPlayers[0].sQuestGained = true;
                                        if (playerManagerInterface.GetPlayers[1].isPlaying)
                                            playerManagerInterface.GetPlayers[1].sQuestGained = true;
                                        if (playerManagerInterface.GetPlayers[2].isPlaying)
                                            playerManagerInterface.GetPlayers[2].sQuestGained = true;
                                        if (playerManagerInterface.GetPlayers[3].isPlaying)
                                            playerManagerInterface.GetPlayers[3].sQuestGained = true;
                                        soundInterface.GetSounds.bonusCoin.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                                        inactiveQu = false; //activated quest item
                                        addQuestItemTimer = 0f;
                                        powerUps.puList[p].active = false;
                                        playerManagerInterface.GetPlayers[i].gotPowerUp = 4; //gotPowerUp = 4 means quest item
                                    }
                                }
                            }
                        }
                    }

                }





            }

            //kolla om man klara quiz, gå sedan till teleport2
            if(state3 && allPlayersInTeleport && !quiz.questing && quiz.done)
            {
                // With more than one player, standing on teleport 2 after the quiz is enough to
                // teleport. A lone player must also hold RightShoulder.
                if (playerManagerInterface.GetPlayerManager.CountPlayers() > 1)
                {
                    //teleport
                    TeleportAfterBossKilled();
                }
                else
                {
                    for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
                    {
                        if (playerManagerInterface.GetPlayers[i].isPlaying)
                        {
                            // Controllers are indexed with the same i as players.
                            if (playerManagerInterface.GetPlayerManager.controllers[i].gamePadState.IsButtonDown(Buttons.RightShoulder))
                            {
                                //teleport
                                TeleportAfterBossKilled();
                                // Stops after the first press so that TeleportAfterBossKilled runs
                                // at most once per frame.
                                break;
                            }
                        }
                    }
                }
            }

            //kolla kollision med environment för kulorna
            for (int k = 0; k < weaponManagerInterface.GetBullets.Count; k++)
            {
                // Bullets are tested against normal and boss geometry in every state. Each break
                // only leaves the current array's loop, so the later arrays are still tested.
                if (weaponManagerInterface.GetBullets[k].active)
                {
                    for (int q = 0; q < bbLevel.Length; q++)
                    {
                        BoundingSphere bS = weaponManagerInterface.GetBullets[k].getBoundingSphere();
                        if (bS.Intersects(bbLevel[q]))
                        {
                            weaponManagerInterface.GetBullets[k].active = false;
                            break;
                        }
                    }

                    for (int q = 0; q < bbLevelBoss.Length; q++)
                    {
                        BoundingSphere bS = weaponManagerInterface.GetBullets[k].getBoundingSphere();
                        if (bS.Intersects(bbLevelBoss[q]))
                        {
                            weaponManagerInterface.GetBullets[k].active = false;
                            break;
                        }
                    }
                       
                    for (int q = 0; q < bbWalls.Length; q++)
                    {
                        BoundingSphere bS = weaponManagerInterface.GetBullets[k].getBoundingSphere();
                        if (bS.Intersects(bbWalls[q]))
                        {
                            weaponManagerInterface.GetBullets[k].active = false;
                            break;
                        }
                    }
                    for (int q = 0; q < bbWallsBoss.Length; q++)
                    {
                        BoundingSphere bS = weaponManagerInterface.GetBullets[k].getBoundingSphere();
                        if (bS.Intersects(bbWallsBoss[q]))
                        {
                            weaponManagerInterface.GetBullets[k].active = false;
                            break;
                        }
                    }
                    for (int q = 0; q < bbCeiling.Length; q++)
                    {
                        BoundingSphere bS = weaponManagerInterface.GetBullets[k].getBoundingSphere();
                        if (bS.Intersects(bbCeiling[q]))
                        {
                            weaponManagerInterface.GetBullets[k].active = false;
                            break;
                        }
                    }
                    for (int q = 0; q < bbCeilingBoss.Length; q++)
                    {
                        if (weaponManagerInterface.GetBullets[k].getBoundingSphere().Intersects(bbCeilingBoss[q]))
                        {
                            weaponManagerInterface.GetBullets[k].active = false;
                            break;
                        }
                    }
                }
            }


        }

    }
}
