/*
 * Runs the per-frame game flow and 3D drawing for this component, and moves play on to the next
 * level after a boss. Update first handles the effects that run even while paused: symbols, the
 * quest sound, the intro lock and which teleport model to use. It then returns early when paused;
 * otherwise it starts the boss quiz, sets the shop and busy flags, runs the collision checks,
 * spawns power-ups and quest items, moves acid and spit, sets the camera distance and closes the
 * score screen, and finally updates the quiz, shop, score and power-ups. TeleportAfterBossKilled
 * swaps in the next level's bounding boxes, camera offset, boss, story texture and towers, and
 * hands level 10 to TeleportAfterLastBoss, which ends the run and loads the credit bubbles. Draw
 * renders both teleports, the spinning exit sign and the boss story. Draw also writes teleportOn
 * and the camera's quizDist, which Update reads on the next frame.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Infected
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public partial class CollisionDetection : DrawableGameComponent, CollisionDetectionInterface
    {
        #region Update
        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // Runs before the pause check, so the symbols keep updating while the game is paused.
            symbols.Update();

            // Edge trigger: the cue plays on the first frame questSound is true, and the raised
            // soundTimer stops it repeating. Once questSound goes false, soundTimer returns to 0
            // and the next quest can play the cue again.
            if (questSound && soundTimer == 0)
            {
                soundInterface.GetSounds.questAppears.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);
                soundTimer++;
            }
            else if (!questSound && soundTimer > 0)
            {
                soundTimer = 0;
            }

            // Latches the flag; nothing here clears it again once twenty friendly bacteria have
            // been reached.
            if (friendlyBacterias >= 20)
                areaCleared = true;

            // introLock goes from 0 to 1 the first time the players are close, so the intro movie
            // can start only once.
            if (playersAreClose && (introLock == 0))
            {
                introMovie = true;
                introLock++;
            }

            // Picks the teleport model that Draw renders: teleport2 once Draw has set teleportOn
            // after the boss story, otherwise teleport3.
            if (teleportOn)
                teleport = teleport2;
            else teleport = teleport3;

            // While the intro runs, each playing player in slots 0 to 3 is forced back to idle on
            // every frame. The intro ends when boss 0 reports that it has landed.
            if (introMovie)
            {
                if (playerManagerInterface.GetPlayers[0].isPlaying)
                    playerManagerInterface.GetPlayers[0].gotoIdle = true;

                if (playerManagerInterface.GetPlayers[1].isPlaying)
                    playerManagerInterface.GetPlayers[1].gotoIdle = true;

                if (playerManagerInterface.GetPlayers[2].isPlaying)
                    playerManagerInterface.GetPlayers[2].gotoIdle = true;

                if (playerManagerInterface.GetPlayers[3].isPlaying)
                    playerManagerInterface.GetPlayers[3].gotoIdle = true;


                if (enemyManagerInterface.GetEnemyBoss[0].justLanded)
                    introMovie = false;
            }

            // Everything above still runs while paused. Everything below is skipped, including the
            // quiz, shop, score and power-up updates at the end.
            if (gamePaused)
                return;

            #region Quest and story sequence
            // Moves questLock from 1 to 2 once, on reaching a level above 1, and requests a quest
            // item. questLock == 2 later lets players who lack the quest item request another one.
            if (levelNumber > 1 && questLock == 1)
            {
                inactiveQu = true;
                questLock++;
            }

            // showStory stays set after questing and is cleared only in TeleportAfterBossKilled.
            // Draw uses it, together with quiz.done, to show the story and open the teleport.
            if (quiz.questing)
            {
                showStory = true;
            }
            #endregion

            #region Boss specific starting events
            
            // Boss-specific flow runs only when a boss exists.
            if (enemyManagerInterface.GetEnemyBoss.Count > 0)
            {
                // A quiz may start only when none is running, the current one isn't finished and
                // the score screen is closed.
                if (!quiz.questing && !quiz.done && !score.active)
                {
                    // The quiz is triggered while boss 0 plays animation clip 14, 15 or 16.
                    if (enemyManagerInterface.GetEnemyBoss[0].activeAnimationClipIndex == 14 || enemyManagerInterface.GetEnemyBoss[0].activeAnimationClipIndex == 15
                        || enemyManagerInterface.GetEnemyBoss[0].activeAnimationClipIndex == 16 )
                    {
                        // After a win, the quiz is skipped and marked done, which goes straight to
                        // the shop checks below.
                        if (!gameWon)
                        {
                            // Bosses of type 8 wait before the quiz. boss8Timer adds the frame's
                            // milliseconds and must pass 8000; at about 16 ms per frame that is
                            // roughly 500 frames. The timer is not reset here.
                            if (enemyManagerInterface.GetEnemyBoss[0].bossType != 8)
                                quiz.StartQuiz(levelNumber);
                            else
                            {
                                boss8Timer += gameTime.ElapsedGameTime.Milliseconds;
                                if (boss8Timer > 8000)
                                {
                                    quiz.StartQuiz(levelNumber);
                                }
                            }
                        }
                        else
                        {
                            quiz.done = true;
                        }
                    }
                }

                // Shopping and busy flags are cleared for every player on each frame and then set
                // again only for players whose bounding sphere touches boss 0's box once the quiz
                // is done. A player outside that range has playerBought cleared.
                for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
                {
                    weaponShop.playerShopping[i] = false;
                    playerManagerInterface.GetPlayers[i].busy = false;
                    if (quiz.done && playerManagerInterface.GetPlayers[i].getBoundingSphere().Intersects(enemyManagerInterface.GetEnemyBoss[0].getBoundingBox()) && !gameWon)
                    {
                        weaponShop.playerShopping[i] = true;
                        playerManagerInterface.GetPlayers[i].busy = true;
                    }
                    else
                    {
                        weaponShop.playerBought[i] = false;
                    }
                    // Any playing player without the quest item keeps inactiveQu raised while
                    // questLock is 2, so quest items keep being offered.
                    if ((!playerManagerInterface.GetPlayers[i].sQuestGained) && playerManagerInterface.GetPlayers[i].isPlaying && (questLock == 2))
                        inactiveQu = true;
                }
            }
            #endregion

            #region Checking collisions between objects, cervantes and players
            // Collision checks run in this fixed order on each unpaused frame.
            CheckCollision(gameTime);
            CheckPlayerBoss(gameTime);
            CheckGrenade(gameTime);
            CheckAttacking(gameTime);
            CheckBoss(gameTime);
            CheckInfectedPlayer(gameTime);

            // gt adds elapsed milliseconds only while state3 is off.
            if(!state3)
                gt += gameTime.ElapsedGameTime.Milliseconds;

            #endregion

            CheckEnvironment();
            #region Ranged weapon system at bacteria

            #region Electric weapon has AOE dmg - updating electric values
            // Ages the electric AOE boxes that AddElectricBB adds. A box added with lifetime L
            // survives L+1 updates: L=2 goes 1, 0, -1 and is removed on the third. The i-- keeps
            // the loop from skipping the element that shifts into the freed index.
            for (int i = 0; i < electricBBList.Count; i++)
            {
                electricBBList[i].lifetime--;
                if (electricBBList[i].lifetime < 0)
                    electricBBList.RemoveAt(i--);
            }
            #endregion
            #endregion
            #region Power-up and special quest item stuff

            //Check if there is an inactive powerup
            inactivePU = false;
            // Spawning is only tried when at least one power-up slot is inactive.
            for (int i = 0; i < powerUps.puList.Count; i++)
            {
                if (!powerUps.puList[i].active)
                {
                    inactivePU = true;
                    break;
                }
            }

            //Add new powerup
            if (inactivePU && !gameOver)
            {
                // Once more than 4000 ms have built up, r takes a value from 0 to 100 on every
                // frame until a branch fires. 0 to 34 gives a medpack, 35 to 66 an energy pack and
                // 67 to 100 a coin. If the chosen item is already active or its conditions fail,
                // the timer is not reset and the next frame rolls again.
                addPowerUpTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (addPowerUpTimer > 4000)
                {
                    r = random.Next(0,101);

                    if (r < 35 && !powerUps.medpack.active && !state3 && !introMovie)
                    {
                        // Spawn X is -180 to 179. Spawn Y is 100 to 199 above the camera bottom;
                        // with bottom at 440, that gives 540 to 639.
                        puPosition.X = random.Next(-180, 180);
                        puPosition.Y = random.Next((int)(100 + cameraInterface.GetCamera.bottom), (int)(200 + cameraInterface.GetCamera.bottom)); 
                        powerUpRay.Position = puPosition;
                        // When CheckPickUps reports a hit at the chosen spot, nothing is added,
                        // but the timer still resets, so the next try waits another 4000 ms.
                        if (!CheckPickUps(puPosition))
                        {
                            powerUps.AddMedPack(puPosition);
                        }
                        addPowerUpTimer = 0f;
                    }
                    else if (r > 34 && r < 67 && !powerUps.energypack.active && !state3 && !introMovie)
                    {
                        puPosition.X = random.Next(-180, 180);
                        puPosition.Y = random.Next((int)(100 + cameraInterface.GetCamera.bottom), (int)(200 + cameraInterface.GetCamera.bottom)); 
                        powerUpRay.Position = puPosition;
                        if (!CheckPickUps(puPosition))
                        {
                            powerUps.AddEnergyPack(puPosition);
                        }
                        addPowerUpTimer = 0f;
                    }
                    else if (r > 66 && !powerUps.coin.active && !state3 && !enemyManagerInterface.GetEnemyBoss[0].hurt)
                    {
                        puPosition.X = random.Next(-180, 180);
                        puPosition.Y = random.Next((int)(100 + cameraInterface.GetCamera.bottom), (int)(200 + cameraInterface.GetCamera.bottom));
                        powerUpRay.Position = puPosition;
                        if (!CheckPickUps(puPosition))
                        {
                            powerUps.AddCoin(puPosition);
                        }
                        addPowerUpTimer = 0f;
                    }
                }
            }

            //Add new special quest item
            if (inactiveQu && !state2 && !state3 && !enemyManagerInterface.GetEnemyBoss[0].hurt)
            {
                // Quest items follow a different rule from power-ups. The timer and inactiveQu
                // reset only on a successful spawn, so a blocked spot is retried on the next frame
                // instead of waiting another 10000 ms. Any other frame sets inactivateSQuest to
                // true.
                powerUps.inactivateSQuest = false;
                addQuestItemTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (addQuestItemTimer > 10000 && !powerUps.quest.active && !state3)
                {
                    puPosition.X = random.Next(-180, 180);
                    puPosition.Y = random.Next((int)(100 + cameraInterface.GetCamera.bottom), (int)(200 + cameraInterface.GetCamera.bottom));
                    powerUpRay.Position = puPosition;
                    if(!CheckPickUps(puPosition))
                    {
                        powerUps.AddQuest(puPosition);
                        inactiveQu = false;
                        addQuestItemTimer = 0f;
                    }
                }
            }
            else powerUps.inactivateSQuest = true;

            // A falling power-up stops falling as soon as CheckPickUps reports a hit at its
            // position.
            for (int i = 0; i < powerUps.puList.Count; i++)
            {
                if (powerUps.puList[i].falling && CheckPickUps(powerUps.puList[i].position))
                    powerUps.puList[i].falling = false;
            }
            #endregion

            #region Acid action
            // Active acid drops 1 unit per frame and stops when it hits something or when its
            // lifetime falls below 1, so lifetime L gives at most L frames. Inactive entries stay
            // in the list.
            for (int i = 0; i < acidList.Count; i++)
            {
                if (acidList[i].active)
                {
                    acidList[i].position.Y -= 1f;
                    acidList[i].lifetime--;

                    if (CheckPickUps(acidList[i].position))
                    {
                        acidList[i].active = false;
                    }

                    if (acidList[i].lifetime < 1)
                        acidList[i].active = false;
                }
            }

            #region Bacteria spit collision
            
            // Spit moves by its direction vector on each frame and deactivates on a hit or when
            // its lifetime falls below 1, the same rule as acid.
            for (int i = 0; i < bacteriaSpitList.Count; i++)
            {
                if (bacteriaSpitList[i].active)
                {
                    bacteriaSpitList[i].position += bacteriaSpitList[i].direction;
                    bacteriaSpitList[i].lifetime--;

                    if (CheckPickUps(bacteriaSpitList[i].position))
                    {
                        bacteriaSpitList[i].active = false;
                    }

                    if (bacteriaSpitList[i].lifetime < 1)
                        bacteriaSpitList[i].active = false;
                }
            }

            #endregion

            #endregion

            if (quiz.questing)
            {
                cameraInterface.GetCamera.quizDist = cameraInterface.GetCamera.maxZ;
                    // Players who haven't finished the quiz are marked busy again here, after the
                    // boss loop above cleared busy for everyone on this frame.
                    if(!quiz.player1Done)
                        playerManagerInterface.GetPlayerManager.player1.busy = true;

                    if(!quiz.player2Done)
                        playerManagerInterface.GetPlayerManager.player2.busy = true;

                    if(!quiz.player3Done)
                        playerManagerInterface.GetPlayerManager.player3.busy = true;

                    if (!quiz.player4Done)
                        playerManagerInterface.GetPlayerManager.player4.busy = true;
            }

            // Camera distance is maxZ during a quiz, in the shop or after game over, and 0
            // otherwise. Draw can raise it to maxZ again while the boss story shows.
            if (quiz.questing || weaponShop.shopping || gameOver)
                cameraInterface.GetCamera.quizDist = cameraInterface.GetCamera.maxZ;
            else cameraInterface.GetCamera.quizDist = 0;

            if (score.active)
            {
                // Once the score screen is done, it closes only when every playing slot has
                // pressed; slots not in play count as having pressed. With only players 0 and 2
                // playing, pressed[0] and pressed[2] are enough.
                if (score.done)
                {
                    if ((playerManagerInterface.GetPlayers[0].isPlaying && pressed[0] || !playerManagerInterface.GetPlayers[0].isPlaying)
                        && (playerManagerInterface.GetPlayers[1].isPlaying && pressed[1] || !playerManagerInterface.GetPlayers[1].isPlaying)
                        && (playerManagerInterface.GetPlayers[2].isPlaying && pressed[2] || !playerManagerInterface.GetPlayers[2].isPlaying)
                        && (playerManagerInterface.GetPlayers[3].isPlaying && pressed[3] || !playerManagerInterface.GetPlayers[3].isPlaying))
                    {
                        score.active = false;
                        pressed[0] = false;
                        pressed[1] = false;
                        pressed[2] = false;
                        pressed[3] = false;
                    }
                }
                else
                {
                    // Until the score screen is done, presses are wiped on each frame, so early
                    // presses can't close it.
                    pressed[0] = false;
                    pressed[1] = false;
                    pressed[2] = false;
                    pressed[3] = false;
                }
            }

            // The sub-components update last, after this frame's flags and camera distance are
            // set.
            quiz.Update(gameTime);
            weaponShop.Update(gameTime);
            score.Update(gameTime);
            powerUps.Update();
        }

        /// <summary>
        /// Advances to the next level after a boss dies. At level 10 it hands over to
        /// TeleportAfterLastBoss. Once defeatedBosses passes bossCount, it only sets noMoreBosses
        /// and returns, leaving the level unchanged. Otherwise it raises levelNumber and moves the
        /// collision boxes, teleports, camera, players, party bacteria and boss up to the new
        /// level. It also resets power-ups, towers and the quiz.
        /// </summary>
        private void TeleportAfterBossKilled()
        {
            showStory = false;

            if(levelNumber == 10)
            {
                TeleportAfterLastBoss();
                return;
            }

            defeatedBosses++;

            if(defeatedBosses > bossCount)
            {
                noMoreBosses = true;
                return;
            }
            
            #region Building level #levelNum
            // levelNumber rises before the story and boss choices below, which use the new value.
            // The collision boxes follow levelModelCounter instead: both 0 and 10 use the level 10
            // set, and any other value leaves bbLevel and bbThick as they were.
            levelNumber++;
            if (levelManager.levelModelCounter == 0)
            {
                bbLevel = bbLevel10;
                bbThick = bbThickLevel10;
            }
            else if (levelManager.levelModelCounter == 1)
            {
                bbLevel = bbLevel1;
                bbThick = bbThickLevel1;
            }
            else if (levelManager.levelModelCounter == 2)
            {
                bbLevel = bbLevel2;
                bbThick = bbThickLevel2;
            }
            else if (levelManager.levelModelCounter == 3)
            {
                bbLevel = bbLevel3;
                bbThick = bbThickLevel3;
            }
            else if (levelManager.levelModelCounter == 4)
            {
                bbLevel = bbLevel4;
                bbThick = bbThickLevel4;
            }
            else if (levelManager.levelModelCounter == 5)
            {
                bbLevel = bbLevel5;
                bbThick = bbThickLevel5;
            }
            else if (levelManager.levelModelCounter == 6)
            {
                bbLevel = bbLevel6;
                bbThick = bbThickLevel6;
            }
            else if (levelManager.levelModelCounter == 7)
            {
                bbLevel = bbLevel7;
                bbThick = bbThickLevel7;
            }
            else if (levelManager.levelModelCounter == 8)
            {
                bbLevel = bbLevel8;
                bbThick = bbThickLevel8;
            }
            else if (levelManager.levelModelCounter == 9)
            {
                bbLevel = bbLevel9;
                bbThick = bbThickLevel9;
            }
            else if (levelManager.levelModelCounter == 10)
            {
                bbLevel = bbLevel10;
                bbThick = bbThickLevel10;
            }
            float r1, g1, b1;
            r1 = random.Next(1, 5) / 10.0f;
            g1 = random.Next(1, 5) / 10.0f;
            b1 = random.Next(1, 5) / 10.0f;
            Vector3 camColor1 = new Vector3(r1, g1, b1);

            float r2, g2, b2;
            r2 = random.Next(1, 5) / 10.0f;
            g2 = random.Next(1, 5) / 10.0f;
            b2 = random.Next(1, 5) / 10.0f;
            Vector3 camColor2 = new Vector3(r2, g2, b2);

            levelManager.AddLevel(new Vector3(0.2f, 0.2f, 0.2f), new Vector3(0.2f, 0.2f, 0.2f));
            #endregion

            #region Raise boundingbox values
            // The same 440 units are added to the new boss's height below.
            RaiseBoundingBoxes(440);
            #endregion
            #region Set new transforms for teleport
                // Each teleport sits 5 units left of its box's X centre and 10 above its box
                // bottom. A box spanning X -20 to 20 with Min.Y 440 puts the teleport at (-5, 450,
                // 0).
                worldTeleport1 = Matrix.CreateScale(1f) * Matrix.CreateTranslation(new Vector3((bbTeleport1.Min.X + bbTeleport1.Max.X) / 2 - 5, bbTeleport1.Min.Y + 10, 0));
                worldTeleport2 = Matrix.CreateScale(1f) * Matrix.CreateTranslation(new Vector3((bbTeleport2.Min.X + bbTeleport2.Max.X) / 2 - 5, bbTeleport2.Min.Y + 10, 0));

                worldSign = Matrix.CreateTranslation(new Vector3(bbTeleport2.Min.X, bbTeleport2.Min.Y + 30, 0))
                 * Matrix.CreateRotationY(rotateSign) * Matrix.CreateScale(10);
            #endregion

            #region Move camera to next level
            // The camera bottom and the global level offset both move up by the same terrain
            // separation distance.
            cameraInterface.GetCamera.bottom += Values.TerrainSeparationDistance;
            Values.levelOffset += new Vector3(0, Values.TerrainSeparationDistance, 0);
            #endregion

            #region Power-ups  & special quest item
            
            // All power-ups are switched off, so none carry over to the new level.
            for (int i = 0; i < powerUps.puList.Count; i++)
            {
                powerUps.puList[i].active = false;
            }

            #endregion
            #region Reset player stuff & map
            // The loop covers all four slots, playing or not, and puts each player at the level's
            // low point with X -50. The old* fields keep the converted and damage totals reached
            // so far.
            for (int i = 0; i < 4; i++)
            {
                playerManagerInterface.GetPlayers[i].position.Y = levelManager.low; 
                playerManagerInterface.GetPlayers[i].position.X = -50;
                playerManagerInterface.GetPlayers[i].busy = false;
                playerManagerInterface.GetPlayers[i].oldConverted = playerManagerInterface.GetPlayers[i].convertedCount;
                playerManagerInterface.GetPlayers[i].oldDamageDone = playerManagerInterface.GetPlayers[i].damageDone;
                playerManagerInterface.GetPlayers[i].currentMap++;
                // The map index wraps only once it exceeds the model count, so it can equal the
                // count. With 3 models it goes 3 then 0.
                if (playerManagerInterface.GetPlayers[i].currentMap > levelManager.levelModels.Count)
                {
                    playerManagerInterface.GetPlayers[i].currentMap = 0;
                }
                teleportOn = false;
                playerManagerInterface.GetPlayers[i].onBossLevel = false;
                playerManagerInterface.GetPlayers[i].healthpacksCollected = 0;
                playerManagerInterface.GetPlayers[i].coinsCollected = 0;
            }

            // Clears both stage flags, so Draw hides the exit sign and the spawn rules above apply
            // again.
            state2 = false;
            state3 = false;
            #endregion
            #region Move infected bacteria to the new stage!
            // Party bacteria rejoin the enemy list as flying, with clip 3, at a random position.
            // The party list is cleared only after the loop, so the loop's indices stay valid.
            for (int i = 0; i < enemyManagerInterface.GetPartyBacList.Count; i++)
            {
                enemyManagerInterface.GetPartyBacList[i].counted = false;
                enemyManagerInterface.GetPartyBacList[i].happydance = false;
                enemyManagerInterface.GetPartyBacList[i].flying = true;
                enemyManagerInterface.GetPartyBacList[i].activeAnimationClipIndex = 3;
                enemyManagerInterface.GetPartyBacList[i].position = enemyManagerInterface.GetEnemyManager.RandomPosition(); 
                enemyManagerInterface.GetEnemyBacList.Add(enemyManagerInterface.GetPartyBacList[i]);
            }
            enemyManagerInterface.GetPartyBacList.Clear();

            #endregion
            // Reopens the quiz for the new boss.
            quiz.done = false;

            #region Reset Towers
            weaponManagerInterface.GetWeaponManager.InactivateTowers();
            #endregion

            #region Change boss story
            // Only levels 2 to 9 load a new story; at level 10 the previous story texture stays.
            if (levelNumber == 2)
                bossStory = this.Game.Content.Load<Texture2D>("Textures/stories/story_level2");
            if (levelNumber == 3)
                bossStory = this.Game.Content.Load<Texture2D>("Textures/stories/story_level3");
            if (levelNumber == 4)
                bossStory = this.Game.Content.Load<Texture2D>("Textures/stories/story_level4");
            if (levelNumber == 5)
                bossStory = this.Game.Content.Load<Texture2D>("Textures/stories/story_level5");
            if (levelNumber == 6)
                bossStory = this.Game.Content.Load<Texture2D>("Textures/stories/story_level6");
            if (levelNumber == 7)
                bossStory = this.Game.Content.Load<Texture2D>("Textures/stories/story_level7");
            if (levelNumber == 8)
                bossStory = this.Game.Content.Load<Texture2D>("Textures/stories/story_level8");
            if (levelNumber == 9)
                bossStory = this.Game.Content.Load<Texture2D>("Textures/stories/story_level9");

            #endregion

            #region Change boss
            // The old boss's height is saved before removal, and the new boss is created 440 units
            // above it.
            y = enemyManagerInterface.GetEnemyBoss[0].position.Y;
            enemyManagerInterface.GetEnemyBoss.RemoveAt(0);
            enemyManagerInterface.GetEnemyManager.CreateBoss(y + 440, levelNumber);
            #endregion

            #region Set new towers
            // Towers are deactivated above and get new parameters here for the new level.
            weaponManagerInterface.GetWeaponManager.physicalTower.SetParameters();
            weaponManagerInterface.GetWeaponManager.electricTower.SetParameters();
            weaponManagerInterface.GetWeaponManager.poisonTower.SetParameters();
            weaponManagerInterface.GetWeaponManager.radiationTower.SetParameters();

            #endregion

            #region Force garbage collection
            
            // Runs a blocking full collection once the old boss has left the list.
            GC.Collect();

            #endregion

            cameraInterface.GetCamera.ZoomOut();
        }

        /// <summary>
        /// Ends the run after the last boss. It clears the levels, sets gameOver, lifts the boss
        /// boxes and boss 1000 units, and gives playing players state 4 and 1000000 health. It cuts
        /// the enemy bacteria to the first six and strengthens them, drops the boss models and
        /// loads the six credit bubble textures.
        /// </summary>
        private void TeleportAfterLastBoss()
        {
            levelManager.ClearLevels();
            gameWon = false;
            gameOver = true;
            state3 = false;

            #region Raise boundingbox values
            // Moves each boss bounding box 1000 units up.
            for (int i = 0; i < bbLevelBoss.Length; i++)
            {
                bbLevelBoss[i].Min.Y += 1000f;
                bbLevelBoss[i].Max.Y += 1000f;
            }

            #endregion
            #region Reset player stuff & map
            for (int i = 0; i < playerManagerInterface.GetPlayers.Count; i++)
            {
                if (playerManagerInterface.GetPlayers[i].isPlaying)
                {
                    playerManagerInterface.GetPlayers[i].currentState = 4;
                    playerManagerInterface.GetPlayers[i].maxHealth = 1000000;
                    playerManagerInterface.GetPlayers[i].health = 1000000;
                }
            }
            enemyManagerInterface.GetEnemyBoss[0].position.Y += 1000f;
            enemyManagerInterface.GetEnemyBoss[0].health = enemyManagerInterface.GetEnemyBoss[0].maxHealth;
            #endregion

            #region Move infected bacteria to the current stage!
            for (int i = 0; i < enemyManagerInterface.GetPartyBacList.Count; i++)
            {
                enemyManagerInterface.GetPartyBacList[i].counted = false;
                enemyManagerInterface.GetPartyBacList[i].happydance = false;
                enemyManagerInterface.GetPartyBacList[i].flying = true;
                enemyManagerInterface.GetPartyBacList[i].activeAnimationClipIndex = 3;
                enemyManagerInterface.GetPartyBacList[i].position = enemyManagerInterface.GetEnemyManager.RandomPosition();
                enemyManagerInterface.GetEnemyBacList.Add(enemyManagerInterface.GetPartyBacList[i]);
            }
            // Cleared after the loop, as in TeleportAfterBossKilled, so the loop's indices stay
            // valid.
            enemyManagerInterface.GetPartyBacList.Clear();


            //Raise infection a lot
            enemyManagerInterface.GetEnemyBacList.RemoveRange(6, enemyManagerInterface.GetEnemyBacList.Count - 6);
            // Each remaining bacterium is infected and gets maxHealth multiplied by 5 times the
            // player count, then full health. With 2 players, 100 becomes 1000. Poison, injury and
            // radiation protection are cleared before RaiseLevel.
            for (int i = 0; i < enemyManagerInterface.GetEnemyBacList.Count; i++)
            {
                enemyManagerInterface.GetEnemyBacList[i].infected = true;
                enemyManagerInterface.GetEnemyBacList[i].maxHealth *= 5 * playerManagerInterface.GetPlayerManager.CountPlayers();
                enemyManagerInterface.GetEnemyBacList[i].health = enemyManagerInterface.GetEnemyBacList[i].maxHealth;
                enemyManagerInterface.GetEnemyBacList[i].poisoned = false;
                enemyManagerInterface.GetEnemyBacList[i].injured = false;
                enemyManagerInterface.GetEnemyBacList[i].protectionRadiation = 0;
                enemyManagerInterface.GetEnemyBacList[i].RaiseLevel();
            }
            #endregion


            #region Power-ups  & special quest item
            for (int i = 0; i < powerUps.puList.Count; i++)
            {
                powerUps.puList[i].active = false;
            }
            #endregion
            #region Remove boss' models
            // Setting the ten boss model references to null lets the collection below reclaim
            // them.
            if (enemyManagerInterface.GetEnemyBoss.Count > 0)
            {
                enemyManagerInterface.GetEnemyBoss[0].bossModel1 = null;
                enemyManagerInterface.GetEnemyBoss[0].bossModel2 = null;
                enemyManagerInterface.GetEnemyBoss[0].bossModel3 = null;
                enemyManagerInterface.GetEnemyBoss[0].bossModel4 = null;
                enemyManagerInterface.GetEnemyBoss[0].bossModel5 = null;
                enemyManagerInterface.GetEnemyBoss[0].bossModel6 = null;
                enemyManagerInterface.GetEnemyBoss[0].bossModel7 = null;
                enemyManagerInterface.GetEnemyBoss[0].bossModel8 = null;
                enemyManagerInterface.GetEnemyBoss[0].bossModel9 = null;
                enemyManagerInterface.GetEnemyBoss[0].bossModel10 = null;
            }
            #endregion
            #region Force garbage collection
            
            GC.Collect();
            #endregion

            GameManager.creditBubbles.Add(this.Game.Content.Load<Texture2D>("Textures/gameOver/creditBubble1"));
            GameManager.creditBubbles.Add(this.Game.Content.Load<Texture2D>("Textures/gameOver/creditBubble2"));
            GameManager.creditBubbles.Add(this.Game.Content.Load<Texture2D>("Textures/gameOver/creditBubble3"));
            GameManager.creditBubbles.Add(this.Game.Content.Load<Texture2D>("Textures/gameOver/creditBubble4"));
            GameManager.creditBubbles.Add(this.Game.Content.Load<Texture2D>("Textures/gameOver/creditBubble5"));
            GameManager.creditBubbles.Add(this.Game.Content.Load<Texture2D>("Textures/gameOver/creditBubble6"));
            // The credit rectangle starts off-screen at (-1000, -1000), sized to the first bubble.
            GameManager.creditRect = new Rectangle(-1000, -1000, GameManager.creditBubbles[0].Width, GameManager.creditBubbles[0].Height);
        }
        #endregion
        #region Quiz, weaponshop & score draws

        /// <summary>
        /// Draws the quiz, shop and score overlays. It then restores the default depth-stencil
        /// state and opaque blending, which sprite drawing changes, so 3D models drawn after this
        /// render correctly.
        /// </summary>
        public void DrawSpriteEffects(GameTime gameTime)
        {
            quiz.Draw();
            weaponShop.Draw();
            score.Draw();
            
            this.Game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            this.Game.GraphicsDevice.BlendState = BlendState.Opaque;
        }

        #endregion
        #region Drawing teleport
        /// <summary>
        /// This is called when the game component should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            // The blend state set here also applies to the teleport and sign meshes drawn below.
            this.GraphicsDevice.BlendState = BlendState.NonPremultiplied;
            symbols.Draw();
            if (!gameOver)
            {
                #region Draws two teleports for this stage.
                // The same teleport model is drawn twice. Its effects are shared, so each pass
                // must set World and the lights just before mesh.Draw, or the second teleport
                // would reuse the first one's transform.
                foreach (ModelMesh mesh in teleport.Meshes)
                {
                    foreach (Effect effect in mesh.Effects)
                    {
                        effect.CurrentTechnique = effect.Techniques["VertexLighting"];
                        effect.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * worldTeleport1);
                        effect.Parameters["Projection"].SetValue(cameraInterface.GetCamera.projection);
                        effect.Parameters["View"].SetValue(cameraInterface.GetCamera.view);
                        effect.Parameters["CameraPosition"].SetValue(cameraInterface.GetCamera.cameraPosition);

                        // Point lights are shifted up by the teleport's height, so the same light
                        // layout follows each level up the shaft.
                        effect.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0] + new Vector3(0, worldTeleport1.Translation.Y, 0));
                        effect.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1] + new Vector3(0, worldTeleport1.Translation.Y, 0));
                        effect.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2] + new Vector3(0, worldTeleport1.Translation.Y, 0));
                        effect.Parameters["PointLight1Range"].SetValue(150f);
                        effect.Parameters["PointLight2Range"].SetValue(150f);
                        effect.Parameters["PointLight3Range"].SetValue(150f);
                        effect.Parameters["PointLight1Color"].SetValue(new Vector4(1, 1, 1, 1));
                        effect.Parameters["PointLight2Color"].SetValue(new Vector4(1, 0.7f, 1, 1));
                        effect.Parameters["PointLight3Color"].SetValue(new Vector4(0.7f, 1, 0.7f, 1));
                        effect.Parameters["SpecularColor"].SetValue(new Vector4(1, 1, 1, 1));
                        effect.Parameters["SpecularIntensity"].SetValue(1f);
                        effect.Parameters["AmbientColor"].SetValue(new Vector4(0.3f, 0.3f, 0.3f, 1));
                        effect.Parameters["AmbientIntensity"].SetValue(1f);
                    }
                    mesh.Draw();

                    foreach (Effect effect in mesh.Effects)
                    {
                        effect.CurrentTechnique = effect.Techniques["VertexLighting"];
                        effect.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * worldTeleport2);
                        effect.Parameters["Projection"].SetValue(cameraInterface.GetCamera.projection);
                        effect.Parameters["View"].SetValue(cameraInterface.GetCamera.view);
                        effect.Parameters["CameraPosition"].SetValue(cameraInterface.GetCamera.cameraPosition);

                        effect.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0] + new Vector3(0, worldTeleport2.Translation.Y, 0));
                        effect.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1] + new Vector3(0, worldTeleport2.Translation.Y, 0));
                        effect.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2] + new Vector3(0, worldTeleport2.Translation.Y, 0));
                        effect.Parameters["PointLight1Range"].SetValue(150f);
                        effect.Parameters["PointLight2Range"].SetValue(150f);
                        effect.Parameters["PointLight3Range"].SetValue(150f);
                        effect.Parameters["PointLight1Color"].SetValue(new Vector4(1, 1, 1, 1));
                        effect.Parameters["PointLight2Color"].SetValue(new Vector4(1, 0.7f, 1, 1));
                        effect.Parameters["PointLight3Color"].SetValue(new Vector4(0.7f, 1, 0.7f, 1));
                        effect.Parameters["SpecularColor"].SetValue(new Vector4(1, 1, 1, 1));
                        effect.Parameters["SpecularIntensity"].SetValue(1f);
                        effect.Parameters["AmbientColor"].SetValue(new Vector4(0.3f, 0.3f, 0.3f, 1));
                        effect.Parameters["AmbientIntensity"].SetValue(1f);
                    }
                    mesh.Draw();
                }

                #endregion
                #region Draws a poster
                if (state3)
                {
                    // The sign turns 0.06 radians per Draw call, about 105 frames per full turn.
                    // Its X works out to Min.X - 35; with Min.X 100 it sits at 65.
                    rotateSign += 0.06f;
                    worldSign = Matrix.CreateScale(0.23f) * Matrix.CreateRotationY(rotateSign) * Matrix.CreateTranslation(new Vector3(bbTeleport2.Max.X - (bbTeleport2.Max.X - bbTeleport2.Min.X) - 35, bbTeleport2.Min.Y + 60, -20));
                    
                    foreach (ModelMesh mesh in exitSign.Meshes)
                    {
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.CurrentTechnique = effect.Techniques["VertexLighting"];
                            effect.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * worldSign);
                            effect.Parameters["Projection"].SetValue(cameraInterface.GetCamera.projection);
                            effect.Parameters["View"].SetValue(cameraInterface.GetCamera.view);
                            effect.Parameters["CameraPosition"].SetValue(cameraInterface.GetCamera.cameraPosition);

                            effect.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0] + new Vector3(0, worldSign.Translation.Y, 0));
                            effect.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1] + new Vector3(0, worldSign.Translation.Y, 0));
                            effect.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2] + new Vector3(0, worldSign.Translation.Y, 0));
                            effect.Parameters["PointLight1Range"].SetValue(150f);
                            effect.Parameters["PointLight2Range"].SetValue(150f);
                            effect.Parameters["PointLight3Range"].SetValue(150f);
                            effect.Parameters["PointLight1Color"].SetValue(new Vector4(1, 1, 1, 1));
                            effect.Parameters["PointLight2Color"].SetValue(new Vector4(1, 1, 1, 1));
                            effect.Parameters["PointLight3Color"].SetValue(new Vector4(1, 1, 1, 1));
                            effect.Parameters["SpecularColor"].SetValue(new Vector4(1, 1, 1, 1));
                            effect.Parameters["SpecularIntensity"].SetValue(1f);
                            effect.Parameters["AmbientColor"].SetValue(new Vector4(0.5f, 0.5f, 0.5f, 1));
                            effect.Parameters["AmbientIntensity"].SetValue(0.5f);
                        }
                        mesh.Draw();
                    }

                    // Once the story is active and the quiz is done, Draw switches teleportOn on,
                    // which makes Update choose teleport2 on the next frame. It also centres the
                    // story rectangle horizontally on boss 0's screen position.
                    if (showStory && quiz.done)
                    {
                        teleportOn = true;
                        if (enemyManagerInterface.GetEnemyBoss.Count > 0)
                        {
                            rec.X = (int)(quiz.Get2Dfrom3D(enemyManagerInterface.GetEnemyBoss[0].position, 0f).X - rec.Width / 2);
                        }
                        // While no one is shopping, the camera is pulled out to maxZ and the story
                        // texture is drawn over the rectangle.
                        if (!weaponShop.shopping)
                        {
                            if (playerManagerInterface.GetPlayerManager.CountPlayers() < 4
                                && cameraInterface.GetCamera.quizDist < cameraInterface.GetCamera.maxZ * 0.6f)
                            {
                                cameraInterface.GetCamera.quizDist = cameraInterface.GetCamera.maxZ;
                            }
                            else
                            {
                                cameraInterface.GetCamera.quizDist = cameraInterface.GetCamera.maxZ;
                            }


                            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                            spriteBatch.Draw(bossStory, rec, Color.White);
                            spriteBatch.End();
                        }
                    }
                }
                #endregion
                #region Draw power ups and special quest item
                // Power-ups and the quest item draw only while the game isn't over.
                powerUps.Draw();
            }
            #endregion

            base.Draw(gameTime);
        }
        #endregion
        #region Adding an electric BoundingBox to eletricbbList
        /// <summary>
        /// Adds an AOE box owned by the given player; Update lowers its lifetime on each frame and
        /// removes it once the lifetime falls below zero.
        /// </summary>
        public void AddElectricBB(int playerNumber, int lifetime, int damage, Vector3 min, Vector3 max)
        {
            electricBBList.Add(new ElectricBoundingBox(playerNumber, lifetime, damage, min, max));
        }

        #endregion
    }
}
