/*
 * Advances one player's state by one frame. Each call runs a fixed sequence of independent blocks:
 * game-over and first-quest timers, stick-angle-to-direction mapping, the primary and secondary
 * quest state machines with their trickled XP payouts, level-ups and per-tree stat milestones,
 * derived damage values, timed status effects (poison, stun, vibration, jolt, charge, spike ball,
 * special ammo, berserk, dash), and finally power, regeneration and score. Most effects follow one
 * pattern: a bool flag plus a timer that counts up each frame and clears the flag once it passes a
 * limit. Order matters: quest XP is added before level-ups are checked, thresholds are recomputed
 * after levels rise, and PlayAnimation runs before fall and jump move the position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using SkinnedModel;

namespace Infected
{
    public partial class Player
    {
        /// <summary>
        /// Expected once per frame. Two timer units are mixed: counters that add 1 per call count
        /// frames, while counters that add ElapsedGameTime.Milliseconds count milliseconds, so
        /// changing the update rate changes the length of only the first kind.
        /// ElapsedGameTime.Milliseconds is the millisecond component of the TimeSpan, not its total
        /// length.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Summed before the level-ups further down, so a level gained in this call is counted
            // in the total only on the next call; for example levels 1, 1, 1, 1 give 4, which
            // later sets lvl4 and can trigger the radiation-tier checks keyed on totalLevel.
            totalLevel = levelElectric+levelPhysical+levelPoison+levelRadiation;
            // Counts frames, not milliseconds, after the game is complete; gameOver is set once
            // the counter passes 600, which is ten seconds if Update runs at XNA's default 60
            // calls per second. The counter keeps growing afterwards.
            if (gameComplete) 
            { 
                gameOverTimer++;
                if (gameOverTimer > 600) 
                { gameOver = true; }
            }
            // Counts the nuke cooldown down in milliseconds and clamps it at zero; for example 10
            // remaining with a 16 ms frame gives -6, which the next line turns into 0, so callers
            // can test nukeDelay == 0.
            if (nukeDelay > 0) { nukeDelay -= gameTime.ElapsedGameTime.Milliseconds; }
            if (nukeDelay < 0) { nukeDelay = 0; }

            // firstQuestLock is a one-shot latch: while it is 0 and the game is playing, frames
            // are counted, and after 361 of them the first primary quest is granted and the lock
            // moves to 1 so this block is never entered again.
            if (firstQuestLock == 0 && isPlaying) 
            {
                firstQuestTimer++;
                if (firstQuestTimer > 360) 
                {
                    pQuestGained = true;
                    firstQuestLock++;
                }
            }
            
            // One-time reset to an idle pose, guarded by introLock: every action flag is cleared,
            // the first animation clip and a zero special value are selected, the model faces
            // rotate -1.57 and both directions are set to 1. introLock becomes 1, so later
            // gotoIdle requests have no effect here.
            if (gotoIdle && introLock == 0)
            {
                supporting = false;
                throwGrenade = false;
                aiming = false;
                moving = false;
                jumping = false;
                attacking = false;
                attacking2 = false;
                ability = false;
                falling = false;
                special = false;
                gettinghit = false;
                jolt = false;
                dash = false;
                toxicDash = false;
                activeAnimationClipIndex = 0;
                loadingSpecialValue = 0;
                if (rotate != -1.57)
                { rotate = -1.57f; }
                shootingDirection = 1;
                movingDirection = 1;
                introLock++;
            }
            // Infection only costs lives in single-player games. After 6000 ms infected, one life
            // is spent, infection ends and the timer restarts; with no lives left the timer keeps
            // growing and the player stays infected.
            if (isInfected && numberOfPlayers == 1)
            {
                infectedTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (infectedTimer > 6000 && lives > 0)
                {
                    lives--;
                    isInfected = false;
                    infectedTimer = 0;
                }
            }
            // Latch that raises showName once per session in multiplayer; whoever reads showName
            // can clear it without it being raised again, because showNameLock stays above 0.
            if (numberOfPlayers > 1 && showNameLock == 0) 
            { 
                showName = true;
                showNameLock++;
            }
            // Recomputed every frame so that berserk changes to baseScale and the physical
            // milestones that set sizeBonus take effect on the next draw; for example baseScale
            // 0.1 with sizeBonus 1.2 gives 0.12.
            scale = baseScale * sizeBonus;
            // While flung, abilities that move the player are cancelled and two Move calls per
            // frame push the player; the fling ends once the player is neither jumping nor
            // falling, but still moves in that last frame. Otherwise leftAngle picks
            // movingDirection: 1.256 to 1.883 gives 2, -1.883 to -1.256 gives 1, the band of
            // angles nearer zero (including exactly 0) and out to about ±2.512 gives 3, and
            // anything beyond gives 0; for example 1.5 gives 2 and 2.8 gives 0.
            if (flung) 
            {
                if (!jumping && !falling)
                { flung = false; }
                charge = false;
                jolt = false;
                toxicDash = false;
                dash = false;
                spikeBall = false;
                // flingDirection 1 pushes left; any other value pushes right.
                if (flingDirection == 1)
                {
                    MoveLeft();
                    MoveLeft();
                }
                else
                {
                    MoveRight();
                    MoveRight();
                }
            }
            else if (leftAngle > 1.256f && leftAngle < 1.883f) { movingDirection = 2; }
            else if (leftAngle < -1.256f && leftAngle > -1.883f) { movingDirection = 1; }
            else if ((leftAngle < 2.512f && leftAngle > 1.882f) || (leftAngle > -2.512f && leftAngle < -1.884f) || (leftAngle < 1.257f && leftAngle > 0) || (leftAngle > -1.255f && leftAngle < 0) || (leftAngle == 0)) { movingDirection = 3; }
            else { movingDirection = 0; }


            // lvl4 is a latch that is never cleared in this method; primary quest 4 reads it.
            if (totalLevel == 4)
            { lvl4 = true; }
            // Without a secondary quest the follow position is forced back to 1 every frame.
            if (!sQuestGained)
            { bacFollowPos = 1; }
            // Primary quest state machine. pQuest selects the active quest and 0 means none. Each
            // case sets pQuestGoal and compares it with questConvertCount, which is raised
            // elsewhere except in quest 4. On completion it plays the sound, starts the XP trickle
            // with the quest's amount, resets the count, records which quest finished for
            // feedback, moves pQuest on and clears pQuestGained, which stops this block until the
            // pDelay step below grants the next quest.
            if (pQuestGained && pQuest != 0)
            {
                if (pQuest == 1)
                {
                    // Quest 1 needs 10 conversions and pays 100 XP, then moves on to quest 2.
                    pQuestGoal = 10;
                    if (questConvertCount >= pQuestGoal) 
                    { 
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        questReward = true;
                        questXpReward = 100;
                        questConvertCount = 0;
                        pQuestRewardFeedback = 1;
                        pQuestFinished = true;
                        pQuest++;
                        pQuestGained = false;
                    }
                }
                else if (pQuest == 2)
                {
                    // Goal scales with the player count, so 3 players need 3; usedAbility is set
                    // by the jolt, charge and dash blocks while pQuest is 2, but completion here
                    // reads only questConvertCount.
                    pQuestGoal = numberOfPlayers;
                    if (questConvertCount >= pQuestGoal) 
                    { 
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        questReward = true;
                        questXpReward = 50;
                        questConvertCount = 0;
                        pQuestRewardFeedback = 2;
                        pQuestFinished = true;
                        pQuest++;
                        pQuestGained = false;
                    }
                }
                else if (pQuest == 3)
                {
                    // Quest 3 completes on the first conversion.
                    pQuestGoal = 1;
                    if (questConvertCount >= pQuestGoal) 
                    { 
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        questReward = true;
                        questXpReward = 100;
                        questConvertCount = 0;
                        pQuestRewardFeedback = 3;
                        pQuestFinished = true;
                        pQuest++;
                        pQuestGained = false;
                    }
                }
                else if (pQuest == 4)
                {
                    // Quest 4 raises its own counter every frame once lvl4 is set, so with a goal
                    // of 1 it completes in the same frame the total level first reaches 4.
                    if (lvl4)  
                    { questConvertCount++; }
                    pQuestGoal = 1;
                    if (questConvertCount >= pQuestGoal) 
                    { 
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        questReward = true;
                        questXpReward = 50;
                        questConvertCount = 0;
                        pQuestRewardFeedback = 4;
                        pQuestFinished = true;
                        pQuest++;
                        pQuestGained = false;
                    }
                }
                else if (pQuest == 5)
                {
                    // Like quest 2: one conversion per player is needed, and it pays 50 XP.
                    pQuestGoal = numberOfPlayers;
                    if (questConvertCount >= pQuestGoal) 
                    { 
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        questReward = true;
                        questXpReward = 50;
                        questConvertCount = 0;
                        pQuestRewardFeedback = 5;
                        pQuestFinished = true;
                        pQuest++;
                        pQuestGained = false;
                    }
                }
                else if (pQuest == 6)
                {
                    // Quest 6 needs a single conversion but pays 200 XP.
                    pQuestGoal = 1;
                    if (questConvertCount >= pQuestGoal) 
                    { 
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        questReward = true;
                        questXpReward = 200;
                        questConvertCount = 0;
                        pQuestRewardFeedback = 6;
                        pQuestFinished = true;
                        pQuest++;
                        pQuestGained = false;
                    }
                }
                else if (pQuest == 7)
                {
                    // Quest 7 needs 20 conversions and ends the chain by setting pQuest to 0,
                    // after which this whole block is skipped.
                    pQuestGoal = 20;
                    if (questConvertCount >= pQuestGoal) 
                    { 
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        questReward = true;
                        questXpReward = 100;
                        questConvertCount = 0;
                        pQuestRewardFeedback = 7;
                        pQuestFinished = true;
                        pQuest = 0;
                        pQuestGained = false;
                    }
                }
                else if (pQuest == 8)
                {
                    // Quest 8 branches on the map: finished on map 0 it parks in 12, which waits
                    // for map 1; finished anywhere else the chain ends at 0. Both branches pay 200
                    // XP.
                    pQuestGoal = 1;
                    if (questConvertCount >= pQuestGoal)
                    {
                        if (currentMap == 0)
                        {
                            soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                            questReward = true;
                            questXpReward = 200;
                            questConvertCount = 0;
                            pQuestRewardFeedback = 8;
                            pQuestFinished = true;
                            pQuest = 12;
                            pQuestGained = false;
                        }
                        else
                        {
                            soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                            questReward = true;
                            questXpReward = 200;
                            questConvertCount = 0;
                            pQuestRewardFeedback = 8;
                            pQuestFinished = true;
                            pQuest = 0;
                            pQuestGained = false;
                        }
                    }
                } else if (pQuest == 9 && currentMap == 1)
                {
                    // Quest 9 runs only on map 1 and completes silently: it plays the sound and
                    // ends the chain but starts no XP trickle and leaves pQuestGained set.
                    pQuestGoal = 1;
                    if (questConvertCount >= pQuestGoal)
                    {
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        questConvertCount = 0;
                        pQuest = 0;
                    }
                } else if (pQuest == 12 && currentMap == 1)
                {
                    // Trace: quest 8 done on map 0 gives 12; after the reward delay pQuestGained
                    // is true again, and once currentMap becomes 1 this turns 12 into 9, which
                    // then needs one conversion.
                    pQuest = 9;
                }
            }
            // Trickles the reward as one XP per frame into the tree named by currentState, after
            // primaryRewardDelay frames. With delay 60 and reward 100 the counter pays at values
            // 61 through 161, because the XP is added before the stop test, so 101 points arrive.
            // A currentState outside 1 to 4 pays nothing, but the timer still runs.
            if (questReward)
            { 
                questXpRewardTimer++;
                if (questXpRewardTimer > primaryRewardDelay) 
                {
                    if (currentState == 1)
                    { xpPhysical++; }
                    else if (currentState == 2)
                    { xpElectric++; }
                    else if (currentState == 3)
                    { xpPoison++; }
                    else if (currentState == 4)
                    { xpRadiation++; }
                    // When the payout ends, the shared counter is zeroed and pDelay starts the gap
                    // before the next quest; pDelay is set only here, so the two phases never use
                    // questXpRewardTimer at the same time.
                    if (questXpRewardTimer > questXpReward + primaryRewardDelay)
                    { 
                        questXpRewardTimer = 0;
                        pQuestFinished = false;
                        questReward = false;
                        pDelay = true;
                    }
                }
            }
            // Waits another primaryRewardDelay frames after the payout, then grants the quest
            // pQuest now points to and clears usedAbility so quest 2 tracking starts fresh.
            if (pDelay) 
            {
                questXpRewardTimer++;
                if (questXpRewardTimer > primaryRewardDelay)  
                { 
                    usedAbility = false;
                    pQuestGained = true;
                    pDelay = false;
                    questXpRewardTimer = 0;
                }
            }
            // Secondary quest state machine, built like the primary one. Value 7 is folded into 6
            // before the cases run. Each completion sets sQuest to 20, which matches no case, and
            // clears sQuestGained, so another secondary quest starts only when other code sets
            // both again.
            if (sQuestGained)
            {
                if (sQuest == 7)
                { sQuest = 6; }
                if (sQuest == 0)
                {
                    // Quest 0 needs one conversion and pays 200 XP.
                    sQuestGoal = 1;
                    if (sQuestConvertCount >= sQuestGoal)
                    {
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        sQuestReward = true;
                        sQuestXpReward = 200;
                        sQuestConvertCount = 0;
                        sQuestRewardFeedback = 0;
                        sQuestGained = false;
                        sQuest = 20;
                        sQuestFinished = true;
                    }
                }
                else if (sQuest == 1)
                {
                    // Quest 1 needs 5 conversions and pays 400 XP.
                    sQuestGoal = 5;
                    if (sQuestConvertCount >= sQuestGoal) 
                    {
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        sQuestReward = true;
                        sQuestXpReward = 400;
                        sQuestConvertCount = 0;
                        sQuestRewardFeedback = 1;
                        sQuestGained = false;
                        sQuest = 20;
                        sQuestFinished = true;
                    }
                }
                else if (sQuest == 2)
                {
                    sQuest++;
                    sQuestGoal = 1;
                    if (sQuestConvertCount >= sQuestGoal)
                    {
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        sQuestReward = true;
                        sQuestXpReward = 200;
                        sQuestConvertCount = 0;
                        sQuestRewardFeedback = 2;
                        sQuestGained = false;
                        // Besides XP, this quest permanently raises friendlyBacteriaExtraDamage by
                        // one.
                        friendlyBacteriaExtraDamage++;
                        sQuest = 20;
                        sQuestFinished = true;
                    }
                }
                else if (sQuest == 3)
                {
                    // Five per player, capped at 15: 2 players need 10, while 4 or more need 15.
                    if (numberOfPlayers < 4)
                    { sQuestGoal = 5 * numberOfPlayers; }
                    else
                    { sQuestGoal = 15; }
                    if (sQuestConvertCount >= sQuestGoal)
                    {
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        sQuestReward = true;
                        sQuestXpReward = 200;
                        sQuestConvertCount = 0;
                        sQuestRewardFeedback = 3;
                        sQuestGained = false;
                        // Also raises friendlyBacteriaExtraDamage by one.
                        friendlyBacteriaExtraDamage++;
                        sQuest = 20;
                        sQuestFinished = true;
                    }
                }
                else if (sQuest == 4)
                {
                    // Ten per player with no cap, so 4 players need 40; pays 400 XP.
                    sQuestGoal = 10 * numberOfPlayers;
                    if (sQuestConvertCount >= sQuestGoal) 
                    {
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        sQuestReward = true;
                        sQuestXpReward = 400;
                        sQuestConvertCount = 0;
                        sQuestRewardFeedback = 4;
                        sQuestGained = false;
                        sQuest = 20;
                        sQuestFinished = true;
                    }
                }
                else if (sQuest == 5)
                {
                    sQuestGoal = 5;
                    if (sQuestConvertCount >= sQuestGoal) 
                    {
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        sQuestReward = true;
                        sQuestXpReward = 200;
                        sQuestConvertCount = 0;
                        sQuestRewardFeedback = 5;
                        sQuestGained = false;
                        // The reward switches on boostit, which the boost block near the end runs
                        // for 10 seconds.
                        boostit = true;
                        sQuest = 20;
                        sQuestFinished = true;
                    }
                }
                else if (sQuest == 6)
                {
                    sQuestGoal = 5;
                    if (sQuestConvertCount >= sQuestGoal)
                    {
                        soundInterface.GetSounds.questComplete.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                        sQuestReward = true;
                        sQuestXpReward = 200;
                        sQuestConvertCount = 0;
                        sQuestRewardFeedback = 6;
                        sQuestGained = false;
                        // The reward switches on juice, which the healing block near the end runs
                        // for 20 seconds.
                        juice = true;
                        sQuest = 20;
                        sQuestFinished = true;
                    }
                }
            }
            // Same trickle as the primary reward but timed by secondaryRewardDelay; with delay 30
            // and reward 200 it pays 201 points. Both trickles can run in the same frame, giving
            // two XP per frame, and no follow-up delay is started here.
            if (sQuestReward)
            {
                sQuestXpRewardTimer++;
                if (sQuestXpRewardTimer > secondaryRewardDelay)
                {
                    if (currentState == 1)
                    { xpPhysical++; }
                    else if (currentState == 2)
                    { xpElectric++; }
                    else if (currentState == 3)
                    { xpPoison++; }
                    else if (currentState == 4)
                    { xpRadiation++; }
                    if (sQuestXpRewardTimer > sQuestXpReward + secondaryRewardDelay)
                    { 
                        sQuestReward = false;
                        sQuestFinished = false;
                        sQuestXpRewardTimer = 0;
                    }
                }
            }
            // Poison tints edColor a bit greener each frame and deals poisonDamageovertime every
            // 500 ms of poisonTimer, resetting the tint on each hit. The whole effect ends after
            // poisonedDamageTime ms; for example 2000 ms gives about four damage ticks.
            if (poisoned) 
            {
                edColor += new Vector3(0, 0.1f, 0);
                poisonOverTimeTimer += gameTime.ElapsedGameTime.Milliseconds;
                poisonTimer += gameTime.ElapsedGameTime.Milliseconds;
                // Ticks only while health is positive, so a player already at 0 takes no further
                // poison damage.
                if (poisonTimer > 500 && health > 0) 
                { 
                    edColor = normalColor; 
                    health -= poisonDamageovertime;
                    poisonTimer = 0;
                    if (health < 1)
                    {
                        if (!isInfected)
                        { isInfected = true; }
                        else if (isInfected)
                        { isInfected = false; }   
                    }
                }
                // Both timers are zeroed on expiry so a later poisoning starts a full cycle.
                if (poisonOverTimeTimer > poisonedDamageTime) 
                {
                    poisonTimer = 0;
                    poisonOverTimeTimer = 0;
                    poisoned = false; 
                }
            }
            // Level-ups are checked per tree; more than one tree can level in the same frame.
            // xpNextLvl is one shared value computed below from the tree named by currentState and
            // is used for all four checks. oldMaxHealth is captured before RaiseLevelPhysical
            // runs, and power is refilled. XP resets to 0 rather than carrying over, so 105
            // against a threshold of 100 gives one level and drops the extra 5.
            if (xpPhysical >= xpNextLvl) 
            {
                soundInterface.GetSounds.levelUpSound.Play(soundInterface.GetSounds.soundEffectVolume * 0.6f, 0f, 0f);
                oldMaxHealth = maxHealth;
                power = maxPower;
                RaiseLevelPhysical();
                gainedLevel = true;
                gainedLevelPhysical = true;
                levelPhysical++;
                xpPhysical = 0;
            }
            // Same level-up sequence for the electric tree.
            if (xpElectric >= xpNextLvl) 
            {
                soundInterface.GetSounds.levelUpSound.Play(soundInterface.GetSounds.soundEffectVolume * 0.6f, 0f, 0f);
                oldMaxHealth = maxHealth;
                power = maxPower;
                RaiseLevelElectric();
                gainedLevel = true;
                gainedLevelElectric = true;
                levelElectric++;
                xpElectric = 0;
            }
            // Same level-up sequence for the poison tree.
            if (xpPoison >= xpNextLvl) 
            {
                soundInterface.GetSounds.levelUpSound.Play(soundInterface.GetSounds.soundEffectVolume * 0.6f, 0f, 0f);
                oldMaxHealth = maxHealth;
                power = maxPower;
                RaiseLevelPoison();
                gainedLevel = true;
                gainedLevelPoison = true;
                levelPoison++;
                xpPoison = 0;
            }
            // Same level-up sequence for the radiation tree.
            if (xpRadiation >= xpNextLvl) 
            {
                soundInterface.GetSounds.levelUpSound.Play(soundInterface.GetSounds.soundEffectVolume * 0.6f, 0f, 0f);
                oldMaxHealth = maxHealth;
                power = maxPower;
                RaiseLevelRadiation();
                gainedLevel = true; 
                gainedLevelRadiation = true;
                levelRadiation++;
                xpRadiation = 0;
            }
            // Threshold for the next level of the active tree: levels 0 to 2 need 100, 3 to 5 need
            // 150, 6 to 12 need 400, 13 to 39 need 450, and above 40 also 450. The value is used
            // by the level-up checks on the next frame.
            if (currentState == 1)
            {
                if (levelPhysical >= 0 && levelPhysical <= 2) 
                { xpNextLvl = 100; }
                else  if (levelPhysical >= 3 && levelPhysical <= 5) 
                { xpNextLvl = 150; }
                else if (levelPhysical >= 6 && levelPhysical <= 9) 
                { xpNextLvl = 400; }
                else if (levelPhysical >= 10 && levelPhysical <= 12) 
                { xpNextLvl = 400; }
                else if (levelPhysical >= 13 && levelPhysical <= 15) 
                { xpNextLvl = 450; }
                else if (levelPhysical >= 16 && levelPhysical <= 18) 
                { xpNextLvl = 450; }
                else if (levelPhysical >= 19 && levelPhysical <= 21) 
                { xpNextLvl = 450; }
                else if (levelPhysical >= 22 && levelPhysical <= 24) 
                { xpNextLvl = 450; }
                else if (levelPhysical >= 25 && levelPhysical <= 27) 
                { xpNextLvl = 450; }
                else if (levelPhysical >= 28 && levelPhysical <= 30) 
                { xpNextLvl = 450; }
                else if (levelPhysical >= 31 && levelPhysical <= 33) 
                { xpNextLvl = 450; }
                else if (levelPhysical >= 34 && levelPhysical <= 36) 
                { xpNextLvl = 450; }
                else if (levelPhysical >= 37 && levelPhysical <= 39) 
                { xpNextLvl = 450; }
                else if (levelPhysical > 40) 
                { xpNextLvl = 450; }
            }
            else if (currentState == 2)
            {
                // Same threshold table, read from the electric level.
                if (levelElectric >= 0 && levelElectric <= 2) 
                { xpNextLvl = 100; }
                else  if (levelElectric >= 3 && levelElectric <= 5) 
                { xpNextLvl = 150; }
                else if (levelElectric >= 6 && levelElectric <= 9) 
                { xpNextLvl = 400; }
                else if (levelElectric >= 10 && levelElectric <= 12) 
                { xpNextLvl = 400; }
                else if (levelElectric >= 13 && levelElectric <= 15) 
                { xpNextLvl = 450; }
                else if (levelElectric >= 16 && levelElectric <= 18) 
                { xpNextLvl = 450; }
                else if (levelElectric >= 19 && levelElectric <= 21) 
                { xpNextLvl = 450; }
                else if (levelElectric >= 22 && levelElectric <= 24) 
                { xpNextLvl = 450; }
                else if (levelElectric >= 25 && levelElectric <= 27) 
                { xpNextLvl = 450; }
                else if (levelElectric >= 28 && levelElectric <= 30) 
                { xpNextLvl = 450; }
                else if (levelElectric >= 31 && levelElectric <= 33) 
                { xpNextLvl = 450; }
                else if (levelElectric >= 34 && levelElectric <= 36) 
                { xpNextLvl = 450; }
                else if (levelElectric >= 37 && levelElectric <= 39) 
                { xpNextLvl = 450; }
                else if (levelElectric > 40) 
                { xpNextLvl = 450; }
            }
            else if (currentState == 3)
            {
                // Same threshold table, read from the poison level.
                if (levelPoison >= 0 && levelPoison <= 2) 
                { xpNextLvl = 100; }
                else  if (levelPoison >= 3 && levelPoison <= 5) 
                { xpNextLvl = 150; }
                else if (levelPoison >= 6 && levelPoison <= 9) 
                { xpNextLvl = 400; }
                else if (levelPoison >= 10 && levelPoison <= 12) 
                { xpNextLvl = 400; }
                else if (levelPoison >= 13 && levelPoison <= 15) 
                { xpNextLvl = 450; }
                else if (levelPoison >= 16 && levelPoison <= 18) 
                { xpNextLvl = 450; }
                else if (levelPoison >= 19 && levelPoison <= 21) 
                { xpNextLvl = 450; }
                else if (levelPoison >= 22 && levelPoison <= 24) 
                { xpNextLvl = 450; }
                else if (levelPoison >= 25 && levelPoison <= 27) 
                { xpNextLvl = 450; }
                else if (levelPoison >= 28 && levelPoison <= 30) 
                { xpNextLvl = 450; }
                else if (levelPoison >= 31 && levelPoison <= 33) 
                { xpNextLvl = 450; }
                else if (levelPoison >= 34 && levelPoison <= 36) 
                { xpNextLvl = 450; }
                else if (levelPoison >= 37 && levelPoison <= 39) 
                { xpNextLvl = 450; }
                else if (levelPoison > 40) 
                { xpNextLvl = 450; }
            }
            else if (currentState == 4)
            {
                // Same threshold table, read from the radiation level.
                if (levelRadiation >= 0 && levelRadiation <= 2) 
                { xpNextLvl = 100; }
                else  if (levelRadiation >= 3 && levelRadiation <= 5) 
                { xpNextLvl = 150; }
                else if (levelRadiation >= 6 && levelRadiation <= 9) 
                { xpNextLvl = 400; }
                else if (levelRadiation >= 10 && levelRadiation <= 12) 
                { xpNextLvl = 400; }
                else if (levelRadiation >= 13 && levelRadiation <= 15) 
                { xpNextLvl = 450; }
                else if (levelRadiation >= 16 && levelRadiation <= 18) 
                { xpNextLvl = 450; }
                else if (levelRadiation >= 19 && levelRadiation <= 21) 
                { xpNextLvl = 450; }
                else if (levelRadiation >= 22 && levelRadiation <= 24) 
                { xpNextLvl = 450; }
                else if (levelRadiation >= 25 && levelRadiation <= 27) 
                { xpNextLvl = 450; }
                else if (levelRadiation >= 28 && levelRadiation <= 30) 
                { xpNextLvl = 450; }
                else if (levelRadiation >= 31 && levelRadiation <= 33) 
                { xpNextLvl = 450; }
                else if (levelRadiation >= 34 && levelRadiation <= 36) 
                { xpNextLvl = 450; }
                else if (levelRadiation >= 37 && levelRadiation <= 39) 
                { xpNextLvl = 450; }
                else if (levelRadiation > 40) 
                { xpNextLvl = 450; }
            }

            // Physical milestones at levels 5, 10, 15, 20, 25 and 30. Each applies once, because
            // physLock must equal the milestone's index and is then advanced. Levels rise by at
            // most one per frame, so every exact level is seen. Health bonuses stack, so max
            // health reaches +1200 at level 30 (50+100+150+200+300+400), while sizeBonus is
            // replaced, not added.
            if (levelPhysical == 5 && physLock == 0)
            {
                maxHealth += 50;
                health += 50; 
                sizeBonus = 1.2f;
                physLock++;
            }
            else if (levelPhysical == 10 && physLock == 1)
            {
                maxHealth += 100;
                health += 100; 
                sizeBonus = 1.3f;
                physLock++;
            }
            else if (levelPhysical == 15 && physLock == 2)
            {
                maxHealth += 150;
                health += 150; 
                sizeBonus = 1.4f;
                physLock++;
            }
            else if (levelPhysical == 20 && physLock == 3)
            {
                maxHealth += 200;
                health += 200; 
                // extraDamage was copied from meleeDamage at the end of the previous frame, so
                // this doubles the current melee damage; for example 20 becomes 40.
                meleeDamage = extraDamage * 2;
                weaponScale = 1.5f;
                sizeBonus = 1.5f;
                physLock++;
            }
            else if (levelPhysical == 25 && physLock == 4)
            {
                maxHealth += 300;
                health += 300; 
                sizeBonus = 1.7f;
                physLock++;
            }
            else if (levelPhysical == 30 && physLock == 5)
            {
                maxHealth += 400;
                health += 400; 
                sizeBonus = 1.9f;
                physLock++;
            }
            // Electric milestones set speedBonus, stunChance and regeneration to absolute values,
            // except at level 20, where regeneration and powerRegen are doubled from their current
            // values (regeneration 5 becomes 10); level 25 then sets regeneration to 12.
            if (levelElectric == 5 && elecLock == 0)
            {
                speedBonus = 1.2f;
                stunChance = 5;
                regeneration = 1;
                elecLock++;
            }
            else if (levelElectric == 10 && elecLock == 1)
            {
                speedBonus = 1.4f;
                stunChance = 10;
                regeneration = 3;
                elecLock++;
            }
            else if (levelElectric == 15 && elecLock == 2)
            {
                speedBonus = 1.6f;
                stunChance = 15;
                regeneration = 5;
                elecLock++;
            }
            else if (levelElectric == 20 && elecLock == 3)
            {
                speedBonus = 3;
                stunChance = 20;
                powerRegen = powerRegen * 2;
                regeneration = regeneration * 2;
                elecLock++;
            }
            else if (levelElectric == 25 && elecLock == 4)
            {
                speedBonus = 3.2f;
                stunChance = 25;
                regeneration = 12;
                elecLock++;
            }
            else if (levelElectric == 30 && elecLock == 5)
            {
                speedBonus = 3.5f;
                stunChance = 35;
                regeneration = 15;
                elecLock++;
            }
            // Poison milestones replace poison damage, poison duration, tower build time and tower
            // lifetime with absolute values, guarded by poiLock in the same way as the physical
            // chain.
            if (levelPoison == 5 && poiLock == 0)
            { 
                poisonDamage = 2;
                poisonDamageTime = 2000;
                buildingTowerTime = 4800;
                towerLifeTime = 1100;
                poiLock++;
            }
            else if (levelPoison == 10 && poiLock == 1)
            {
                poisonDamage = 6;
                poisonDamageTime = 2500;
                buildingTowerTime = 4500;
                towerLifeTime = 1200;
                poiLock++;
            }
            else if (levelPoison == 15 && poiLock == 2)
            {
                poisonDamage = 10;
                poisonDamageTime = 3000;
                buildingTowerTime = 4300;
                towerLifeTime = 1300;
                poiLock++;
            }
            else if (levelPoison == 20 && poiLock == 3)
            {
                poisonDamage = 14;
                poisonDamageTime = 7000;
                buildingTowerTime = 2000;
                towerLifeTime = 4000;
                poiLock++;
            }
            else if (levelPoison == 25 && poiLock == 4)
            {
                poisonDamage = 20;
                poisonDamageTime = 8000;
                buildingTowerTime = 1900;
                towerLifeTime = 4250;
                poiLock++;
            }
            else if (levelPoison == 30 && poiLock == 5)
            {
                poisonDamage = 30;
                poisonDamageTime = 9000;
                buildingTowerTime = 1800;
                towerLifeTime = 4500;
                poiLock++;
            }
            // These milestones are keyed on totalLevel, the sum of all four trees, not on the
            // radiation level, and lower grenadeCost step by step from 28 to 8; the 20 milestone
            // also lengthens special ammo to 50000 ms and sets nukeCost to 50.
            if (totalLevel == 5 && radiLock == 0)
            {
                grenadeCost = 28;
                radiLock++;
            }
            else if (totalLevel == 10 && radiLock == 1)
            {
                grenadeCost = 25;
                radiLock++;
            }
            else if (totalLevel == 15 && radiLock == 2)
            {
                grenadeCost = 20;
                radiLock++;
            }
            else if (totalLevel == 20 && radiLock == 3)
            {
                grenadeCost = 10;
                specialAmmoTime = 50000;
                nukeCost = 50;
                radiLock++;
            }
            else if (totalLevel == 25 && radiLock == 4)
            {
                grenadeCost = 9;
                radiLock++;
            }
            else if (totalLevel == 30 && radiLock == 5)
            {
                grenadeCost = 8;
                radiLock++;
            }


            // Derived damage is rebuilt every frame from three bases: meleeDamage, shotDamage and
            // abilityDamage. Changing a base takes effect on every attack on the next frame. With
            // abilityDamage 50, a nuke does 100, a spike ball 10 and a jolt 40.
            extraDamage = meleeDamage;
            infectedDamage = meleeDamage;
            rangedDamage = shotDamage;
            stunGrenadeDamage = abilityDamage;
            grenadeDamage = abilityDamage;
            poisonGrenadeDamage = abilityDamage;
            nukeDamage = abilityDamage * 2;
            // Integer division truncates; abilityDamage 12 gives a spike ball damage of 2.
            spikeballDamage = abilityDamage / 5;
            chargeDamage = abilityDamage;
            // Clamps any overflow from milestone health bonuses or healing applied earlier in this
            // frame.
            if (health > maxHealth) { health = maxHealth; }
            toxicDashdamage = abilityDamage;
            // Cast truncates; abilityDamage 12 gives 9.6, stored as 9.
            joltDamage = (int)(abilityDamage*0.8);
            piercingShotDamage = rangedDamage * 2;
            stunShotDamage = rangedDamage * 2;
            poisonAmmoDamage = rangedDamage * 2;

            // healthLow is edge-triggered: it is set once as health falls below a quarter of
            // maximum after having been above it, and this method never clears it. With maxHealth
            // 200 the line is 50. Infected players are skipped.
            if (health >= (maxHealth / 4) && !isInfected) 
            { healthHigh = true; }
            if (health < (maxHealth / 4) && healthHigh && !isInfected) 
            {
                healthLow = true;
                healthHigh = false;
            }

            // The bubble stays up for 1.5 times displayNoEnergyBubble frames, then both flags are
            // cleared together.
            if (showingNoEnergyBubble) 
            {
                notEnoughEnergyTimer++;
                if (notEnoughEnergyTimer > (displayNoEnergyBubble * 1.5f))
                {
                    notEnoughEnergyTimer = 0;
                    showingNoEnergyBubble = false;
                    notEnoughEnergy = false;
                }
            }
            // Tower damage also derives from abilityDamage; 60 gives melee 60, electric 10, poison
            // 30 and splash 30.
            meleeTowerDamage = abilityDamage;
            electricTowerDamage = abilityDamage/6;
            poisonTowerDamage= abilityDamage/2;
            splashTowerDamage = abilityDamage/2;
            // The flag stays raised for just over 500 ms; the timer is zeroed while the flag is
            // down, so each new hit gets the full window.
            if (bossGotHitWithPBullet)
            {
                hitBossWithPBulletTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (hitBossWithPBulletTimer > 500)
                {
                    bossGotHitWithPBullet = false;
                    hitBossWithPBulletTimer = 0;
                }
            }
            else
            { hitBossWithPBulletTimer = 0; }
            // A jolt lasts at most 1000 ms; the jolt movement block below can end it sooner when a
            // map edge is reached.
            if (jolt)
            {
                joltTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (joltTimer > 1000)
                {
                    jolt = false;
                    joltTimer = 0;
                }
            }
            else
            { joltTimer = 0; }
            // While stunned, every movement ability is cancelled each frame. When the stun
            // expires, playerHit is raised, which starts the hit-flash block below.
            if (stunned)
            {
                stunnedTimer += gameTime.ElapsedGameTime.Milliseconds;
                charge = false;
                ability = false;
                jolt = false;
                toxicDash = false;
                dash = false;
                spikeBall = false;
                if (stunnedTimer > stunnedDuration)
                {
                    stunned = false;
                    stunnedTimer = 0;
                    playerHit = true;
                }
            }

            // Rumbles the gamepad chosen by vibrateIndex (1 to 4) at full strength every frame
            // until vibrationDuration ms have passed. While vibration is off, the same pad is sent
            // zero every frame, so the motors are always stopped; other index values send nothing.
            if (vibration)
            {
                vibrationTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (vibrateIndex == 1)
                { GamePad.SetVibration(PlayerIndex.One, 1, 1); }
                else if (vibrateIndex == 2)
                { GamePad.SetVibration(PlayerIndex.Two, 1, 1); }
                else if (vibrateIndex == 3)
                { GamePad.SetVibration(PlayerIndex.Three, 1, 1); }
                else if (vibrateIndex == 4)
                { GamePad.SetVibration(PlayerIndex.Four, 1, 1); }
                if (vibrationTimer > vibrationDuration)
                {
                    vibration = false;
                    vibrationTimer = 0;
                    if (vibrateIndex == 1)
                    { GamePad.SetVibration(PlayerIndex.One, 0, 0); }
                    else if (vibrateIndex == 2)
                    { GamePad.SetVibration(PlayerIndex.Two, 0, 0); }
                    else if (vibrateIndex == 3)
                    { GamePad.SetVibration(PlayerIndex.Three, 0, 0); }
                    else if (vibrateIndex == 4)
                    { GamePad.SetVibration(PlayerIndex.Four, 0, 0); }
                }
            }
            else
            {
                if (vibrateIndex == 1)
                { GamePad.SetVibration(PlayerIndex.One, 0, 0); }
                else if (vibrateIndex == 2)
                { GamePad.SetVibration(PlayerIndex.Two, 0, 0); }
                else if (vibrateIndex == 3)
                { GamePad.SetVibration(PlayerIndex.Three, 0, 0); }
                else if (vibrateIndex == 4)
                { GamePad.SetVibration(PlayerIndex.Four, 0, 0); }
            }
            // Each of these three flags clears once its accumulated timer passes its limit; the
            // charge block resets imunToBossChargeTimer every frame while charging, so immunity
            // lasts about 1000 ms after the charge ends.
            if (hitByBossCharge)
            {
                hitByBossChargeTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (hitByBossChargeTimer > 400)
                { hitByBossCharge = false; }
            }
            if (hitWithJolt)
            {
                hitWithJoltTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (hitWithJoltTimer > 400)
                { hitWithJolt = false; }
            }
            if (imunToBossCharge)
            {
                imunToBossChargeTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (imunToBossChargeTimer > 1000)
                { imunToBossCharge = false; }
            }

            // Double-jump readiness: a jump arms it, being on the ground disarms it (this wins if
            // both hold in one frame), and falling for longer than fallingDuration ms also disarms
            // it.
            if (jumped)
            { readyForDoubleJump = true; }
            if (!inAir)
            { readyForDoubleJump = false; }
            if (falling)
            {
                fallingTimerForDoubleJump += gameTime.ElapsedGameTime.Milliseconds;
                if (fallingTimerForDoubleJump > fallingDuration)
                { 
                    jumped = false;
                    readyForDoubleJump = false;
                }
            }
            else
            { fallingTimerForDoubleJump = 0; }
            // The timer grows only during a double jump, but the expiry test below runs every
            // frame, so any leftover time still ends the window before being zeroed.
            if (doubleJump)
            { doubleJumpTimer += gameTime.ElapsedGameTime.Milliseconds; }
            if (doubleJumpTimer > doubleJumpWindow)
                { 
                    jumped = false;
                    readyForDoubleJump = false;
                    doubleJumpTimer = 0;
                }
            // An infected player walks back and forth on its own at one unit per frame between X
            // -130 and 180, turning by 0.6 per frame. From 1.57, rotate goes 0.97, 0.37, -0.23,
            // -0.83, -1.43, -2.03 and then stops turning. When not infected and no berserk, hit or
            // poison tint is active, the colour is reset to normal.
            if (isInfected)
            {
                edColor = infectedColor;
                flashingTimer = 0;
                hitTimer = 0;
                if (shootingDirection.Equals(1))
                {
                    if (position.X > -130)
                    { 
                        position.X -= 1;
                        if (rotate > -1.57)
                        { rotate -= 0.6f; }
                    }
                    else
                    { 
                        position.X += 0;
                        shootingDirection = 2;
                    }
                }
                else if (shootingDirection.Equals(2))
                {
                    if (position.X < 180)
                    { 
                        position.X += 1;
                        if (rotate < 1.57)
                        { rotate += 0.6f; }
                    }
                    else 
                    {
                        position.X += 0; 
                            shootingDirection = 1; 
                    }
                }
            }
            else if (edColor != infectedColor && !berserk && !playerHit && !poisoned) { edColor = normalColor; }
            // Hit flash: flashingTimer runs in 400 ms cycles, showing getHitColor from 200 to 400
            // ms and normal colour otherwise, so within the 1000 ms total the hit colour shows
            // about 200–400 and 600–800 ms. Berserk and infection colours take precedence.
            if (playerHit && !berserk && !isInfected)
            {
                hitTimer += gameTime.ElapsedGameTime.Milliseconds;
                flashingTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (flashingTimer > 400) 
                { 
                    edColor = normalColor;
                    flashingTimer = 0;
                }
                else if (flashingTimer > 200) 
                { edColor = getHitColor; }
                if (hitTimer > 1000) 
                {
                    edColor = normalColor;
                    playerHit = false;
                    hitTimer = 0;
                }
                
            }
            // The drawn model follows the highest level reached in any tree. highestLevel only
            // grows and the tests are strict, so on a tie the earlier tree keeps the model; with
            // physical at 3, an electric level-up to 4 switches to the electric model.
            if (levelPhysical > highestLevel)
            {
                highestLevel = levelPhysical;
                highestState = 1;
                model = physicalModel;
            }
            if (levelElectric > highestLevel)
            {
                highestLevel = levelElectric;
                highestState = 2;
                model = electricModel;
            }
            if (levelPoison > highestLevel)
            {
                highestLevel = levelPoison;
                highestState = 3;
                model = poisonModel;
            }
            if (levelRadiation > highestLevel)
            {
                highestLevel = levelRadiation;
                highestState = 4;
                model = radiationModel;
            }

            // Runs before the fall and jump updates below, so the animation sees this frame's
            // flags but last frame's position.
            PlayAnimation(gameTime);

            // The player's fall timer increases by level one tick and then begins
            // falling at the new increased speed.
            if (falling && !jumping && !spikeBall)
            {
                // Y decreases while falling, and the step grows by 0.02 per frame until it reaches
                // 1.0; starting from 0, top speed is reached after 50 frames.
                position.Y -= fallTimer;
                if (fallTimer < 1.0f)
                    fallTimer += 0.02f;
                // Increment the fall timer within a limited speed
            }
            // moving is only cleared here; setting it is left to the movement methods.
            if (!movingLeft && !movingRight)
            { moving = false; }
            // The player's jump velocity increases by level one tick and then
            // jumps by the increased amount.
            if (jumping && !spikeBall)
            {
                // Rise by the current velocity, then decay it by 0.02 per frame; starting at 2.0,
                // the jump lasts about 100 frames and rises about 100 units.
                position.Y += jumpVelocity;

                jumpVelocity -= 0.02f;
                // Decreases the jump velocity until it is zero
                if (jumpVelocity < 0.02f)
                {
                    jumping = false;
                }
            }
            // superPowerFun pins power at 100. Otherwise power is clamped at 0 and, while below
            // maximum, gains powerRegen every 250 ms, then is clamped to maxPower. With powerRegen
            // 2 that is about 8 per second. The timer is zeroed while power is full, so
            // regeneration restarts with a full 250 ms wait.
            if (superPowerFun) 
            { power = 100; }
            else
            {
                if (power < 0)
                { power = 0; }
                if (power == maxPower)
                { powerTimer = 0; }
                else
                {
                    powerTimer += gameTime.ElapsedGameTime.Milliseconds;
                    if (powerTimer > 250)
                    {
                        power += powerRegen;
                        powerTimer = 0;
                    }
                }
                if (power > maxPower)
                { power = maxPower; }
            }
            // Every 1000 ms a non-infected player below maximum gains regeneration health, clamped
            // to the maximum. healingTime is zeroed even when nothing heals, and justRegenerated
            // is left for other code to clear.
            healingTime += gameTime.ElapsedGameTime.Milliseconds;
            if (healingTime > 1000 && !isInfected)
            {
                if (health < maxHealth)
                {
                    if (regeneration > 0)
                    {
                        health += regeneration;
                        if (health > maxHealth) { health = maxHealth; }
                        justRegenerated = true;
                    }
                }
                healingTime = 0;
            }
            // stage3 pins power at 100 and health at maximum every frame.
            if (stage3)
            {
                power = 100;
                health = maxHealth;
            }
            // Boost plays its sound once, guarded by soundBoostLock, and holds power at 100 and
            // speed at 1.0 for 10000 ms. It then drops power to 0 and speed to 0.5 and clears the
            // ability. The lock is reset while no boost runs, so the next boost plays the sound
            // again.
            if (boostit)
            {
                if (soundBoostLock == 0) 
                {
                    soundInterface.GetSounds.boost.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                    soundBoostLock++; 
                }
                power = 100;
                speed = 1.0f;
                boostitTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (boostitTimer > 10000)
                { 
                    soundBoostLock = 0;
                    power = 0;
                    speed = 0.5f;
                    boostit = false;
                    ability = false;
                    abilityID = 0;
                    boostitTimer = 0;
                }

            }
            else
            { soundBoostLock = 0; }

            // Jolt dashes 10 units per frame in the direction of rotate's sign. It counts as
            // ability use for primary quest 2. The move ends with a 0.5 nudge back once a map edge
            // is reached.
            if (jolt)
            {
                if (pQuest == 2 && pQuestGained && !usedAbility) 
                { usedAbility = true; }
                if (rotate < 0)
                {
                    // For maps 0, 2–6 and 8 the left limit depends on height: above 86 + cambotPos
                    // it is -170, lower down it is -125. Any other map uses -170.
                    if (currentMap == 0 || currentMap == 2 || currentMap == 3 || currentMap == 4 || currentMap == 5 || currentMap == 6 || currentMap == 8)
                    {
                        if (position.Y > 86 + cambotPos)
                        {
                            if (position.X > -170)//(Left side) (map) - speed
                            { 
                                position.X -= 10; 
                            }
                            else
                            { 
                                position.X += 0.5f; 
                                jolt = false;
                                playinganimation = false; 
                            }
                        }
                        else
                        {
                            if (position.X > -125)//(Left side) (map) - speed
                            { 
                                position.X -= 10; 
                            }
                            else
                            { 
                                position.X += 0.5f; 
                                jolt = false;
                                playinganimation = false; 
                            }
                        }
                        // Second pass on the same maps: if the player is already past either edge
                        // for their height band, they are pushed 10 back inside and the jolt ends.
                        if (position.Y > 86 + cambotPos)
                        {
                            if (position.X > 180) // (right side) (map)
                            {
                                position.X -= 10;
                                jolt = false;
                                playinganimation = false; 
                            }
                            if (position.X < -170)
                            {
                                position.X += 10;
                                jolt = false;
                                playinganimation = false; 
                            }
                        }
                        else
                        {
                            if (position.X > 125) // (right side) (map)
                            {
                                position.X -= 10;
                                jolt = false;
                                playinganimation = false; 
                            }
                            if (position.X < -125)
                            {
                                position.X += 10;
                                jolt = false;
                                playinganimation = false; 
                            }
                        }
                    }
                    else
                    {
                        if (position.X > -170)//(Left side) (map) - speed
                        { position.X -= 10; }
                        else
                        {
                            position.X += 0.5f;
                            jolt = false;
                            playinganimation = false; 
                        }
                    }
                    // joltTarget is set while the jolt runs; this block does not change rotate, so
                    // only one of the two direction blocks runs per frame.
                    joltTarget = -100;
                }
                // Rightward jolt. Maps 3–8 use a right limit of 180 above 86 + cambotPos and 125
                // below; other maps stop at 150. rotate is eased toward 1.57 while moving.
                if (rotate >= 0)
                {
                    if (currentMap == 3 || currentMap == 4 || currentMap == 5 || currentMap == 6 || currentMap == 7 || currentMap == 8)
                    {
                        if (position.Y > 86 + cambotPos)
                        {
                            if (position.X < 180)
                            { position.X += 10; }
                            else
                            { 
                                position.X -= 0.5f; 
                                jolt = false;
                                playinganimation = false; 
                            }
                        }
                        else
                        {
                            if (position.X < 125)
                            { position.X += 10; }
                            else
                            { 
                                position.X -= 0.5f; 
                                jolt = false;
                                playinganimation = false; 
                            }
                        }
                        // Same edge push-back as the leftward case, for maps 3–8.
                        if (position.Y > 86 + cambotPos)
                        {
                            if (position.X > 180) // (right side) (map)
                            {
                                position.X -= 10;
                                jolt = false;
                                playinganimation = false; 
                            }
                            if (position.X < -170)
                            {
                                position.X += 10;
                                jolt = false;
                                playinganimation = false; 
                            }
                        }
                        else
                        {
                            if (position.X > 125) // (right side) (map)
                            {
                                position.X -= 10;
                                jolt = false;
                                playinganimation = false; 
                            }
                            if (position.X < -125)
                            {
                                position.X += 10;
                                jolt = false;
                                playinganimation = false; 
                            }
                        }
                    }
                    else
                    {
                        if (position.X < 150)
                        { position.X += 10; }
                        else
                        {
                            position.X -= 0.5f;
                            jolt = false;
                            playinganimation = false; 
                        }
                    }
                    if (rotate < 1.57)
                    { rotate += 0.6f; }
                    // joltTarget marks the rightward target.
                    joltTarget = 150;
                }
            }

            // Juice heals one point per Update call, clamped to maximum, for 20000 ms, and plays
            // its sound once per activation by way of soundJuiceLock.
            if (juice)
            { 
                health++;
                if (health > maxHealth)
                { health = maxHealth; }
                if (soundJuiceLock == 0) 
                { 
                    soundInterface.GetSounds.juice.Play(soundInterface.GetSounds.soundEffectVolume, 0f, 0f);
                    soundJuiceLock++; 
                }
                juiceTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (juiceTimer > 20000)
                { 
                    soundJuiceLock = 0;
                    juice = false;
                    juiceTimer = 0;
                }
            }
            else
            { soundJuiceLock = 0; }

            // Charge counts as ability use for primary quest 2. Past the map edges for the current
            // height band, chargeID becomes 3. For maps 3, 4, 5, 6 and 8 both range checks run, so
            // in the lower band the right edge at 135 applies as well as 197. Boss-charge immunity
            // is refreshed every frame, so it lasts about 1000 ms after the charge ends.
            if (charge)
            {
                if (pQuest == 2 && pQuestGained && !usedAbility) 
                { usedAbility = true; }
                if (currentMap == 0 || currentMap == 2 || currentMap == 3 || currentMap == 4 || currentMap == 5 || currentMap == 6 || currentMap == 8)
                {
                    if (position.Y > 86 + cambotPos)
                    {
                        if (position.X <= -180 || position.X >= 197)
                        {
                            chargeID = 3;
                            position.X += 0;
                        }
                    }
                    else
                    {
                        if (position.X <= -130 || position.X >= 197)
                        {
                            chargeID = 3;
                            position.X += 0;
                        }
                    }
                }
                if (currentMap == 3 || currentMap == 4 || currentMap == 5 || currentMap == 6 || currentMap == 7 || currentMap == 8)
                {
                    if (position.Y > 86 + cambotPos)
                    {
                        if (position.X <= -180 || position.X >= 197)
                        {
                            chargeID = 3;
                            position.X += 0;
                        }
                    }
                    else
                    {
                        if (position.X <= -130 || position.X >= 135)
                        {
                            chargeID = 3;
                            position.X += 0;
                        }
                    }
                }
                else if (position.X <= -180 || position.X >= 197)
                {
                    chargeID = 3;
                    position.X += 0;
                }
                if (shootingDirection.Equals(1))
                {
                    if (rotate > -1.57)
                        rotate -= 0.6f;
                    else if (rotate < 1.57)
                        rotate += 0.6f;
                }
                imunToBossCharge = true;
                imunToBossChargeTimer = 0;
            }

            // Spike ball drains one power each time its timer passes 20 ms. At 4 power or less it
            // ends, cancels the ability and starts a fall from fallTimerStart, so from 100 power
            // it lasts for 96 drains.
            if (spikeBall)
            {
                noHair = false;
                spikeballTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (spikeballTimer > 20)
                {
                    power--;
                    spikeballTimer = 0;
                }
                if (power <= 4)
                {
                    spikeBall = false;
                    ability = false;
                    playinganimation = false;
                    abilityID = 0;
                    falling = true;
                    fallTimer = fallTimerStart;
                }
            }
            // Only one special ammo type is kept, with priority stun, then poison, then piercing;
            // the survivor expires after specialAmmoTime ms. Berserk sits in the else branch, so
            // its drain and scaling pause while any special ammo is active.
            if (stunammo || poisonammo || piercingammo)
            {
                ammoTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (stunammo)
                {
                    poisonammo = false;
                    piercingammo = false;
                }
                else if (poisonammo)
                {
                    piercingammo = false;
                    stunammo = false;
                }
                else if (piercingammo)
                {
                    poisonammo = false;
                    stunammo = false;
                }
                if (ammoTimer > specialAmmoTime)
                {
                    if (stunammo) { stunammo = false; }
                    else if (poisonammo) { poisonammo = false; }
                    else if (piercingammo) { piercingammo = false; }
                    ammoTimer = 0;
                }
            }
            else if (berserk)
            {
                hitTimer = 0;
                flashingTimer = 0;
                berserkTimer += gameTime.ElapsedGameTime.Milliseconds;
                edColor = rageColor;
                if (power > berserkPower/4 && baseScale < 5.0f) { baseScale += 0.0002f; }
                else { baseScale -= 0.02f/(berserkPower/4); }
                if (baseScale < 0.05f) { baseScale = 0.05f; }
                if (berserkTimer > 50)
                {
                    power--;
                    berserkTimer = 0;
                }
                if (power <= 4) 
                { 
                    berserk = false; 
                    baseScale = 0.05f;
                }
                if (baseScale > 0.2f) { baseScale = 0.2f; }
            }
            else
            {
                // Clears leftover rage or other tints once neither hit flashing nor poison needs
                // them.
                if (edColor != normalColor && edColor != infectedColor && !playerHit && !poisoned) { edColor = normalColor; }
            }

            // Dash and toxic dash charge 20 or 40 power once, 100 ms in, guarded by dashLock.
            // Either counts as ability use for primary quest 2. The first frame cancels any jump
            // and sets jumpVelocity to 2.0 for the upward variant.
            if (dash || toxicDash)
            {
                dashTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (dash && dashLock == 0 && dashTimer > 100) 
                { 
                    power -= 20;
                    dashLock++;
                }
                else if (toxicDash && dashLock == 0 && dashTimer > 100) 
                {
                    power -= 40;
                    dashLock++;
                }
                if (pQuest == 2 && pQuestGained && !usedAbility) 
                { usedAbility = true; }
                if (!niceRide)
                {
                    jumping = false;
                    doubleJump = false;
                    readyForDoubleJump = false;
                    jumpVelocity = 2.0f;
                    niceRide = true;
                }
                // Left dash (stick left, or stick neutral while facing left): 3 units per frame
                // until 50 left of startPos or the map's left limit for the height band, then a
                // 0.5 nudge back ends it. From startPos 0 that is about 17 frames.
                if (movingDirection.Equals(1))
                {
                    if (currentMap == 0 || currentMap == 2 || currentMap == 3 || currentMap == 4 || currentMap == 5 || currentMap == 6 || currentMap == 8)
                    {
                        if (position.Y > 86 + cambotPos)
                        {
                            if (position.X > startPos - 50 && position.X > -180)//(Left side) (map) - speed
                            { position.X -= 3; }
                            else
                            {
                                position.X += 0.5f;
                                dash = false;
                                toxicDash = false;
                                toxicDashTimer = 0;
                                playinganimation = false;
                            }
                        }
                        else
                        {
                            if (position.X > startPos - 50 && position.X > -125)//(Left side) (map) - speed
                            { position.X -= 3; }
                            else
                            {
                                position.X += 0.5f;
                                dash = false;
                                toxicDash = false;
                                toxicDashTimer = 0;
                                playinganimation = false;
                            }
                        }
                    }
                    else
                    {
                        if (position.X > startPos - 50 && position.X > -180)
                        { position.X -= 3; }
                        else
                        {
                            position.X += 0.5f;
                            dash = false;
                            toxicDash = false;
                            toxicDashTimer = 0;
                            playinganimation = false;
                        }
                    }
                    if (rotate > -1.57)
                    { rotate -= 0.6f; }
                }
                else if (movingDirection.Equals(0) && shootingDirection.Equals(1))
                {
                    if (currentMap == 0 || currentMap == 2 || currentMap == 3 || currentMap == 4 || currentMap == 5 || currentMap == 6 || currentMap == 8)
                    {
                        if (position.Y > 86 + cambotPos)
                        {
                            if (position.X > startPos - 50 && position.X > -180)//(Left side) (map) - speed
                            { position.X -= 3; }
                            else
                            {
                                position.X += 0.5f;
                                dash = false;
                                toxicDash = false;
                                toxicDashTimer = 0;
                                playinganimation = false;
                            }
                        }
                        else
                        {
                            if (position.X > startPos - 50 && position.X > -125)//(Left side) (map) - speed
                            { position.X -= 3; }
                            else
                            {
                                position.X += 0.5f;
                                dash = false;
                                toxicDash = false;
                                toxicDashTimer = 0;
                                playinganimation = false;
                            }
                        }
                    }
                    else
                    {
                        if (position.X > startPos - 50 && position.X > -180)
                        { position.X -= 3; }
                        else
                        {
                            position.X += 0.5f;
                            dash = false;
                            toxicDash = false;
                            toxicDashTimer = 0;
                            playinganimation = false;
                        }
                    }
                    if (rotate > -1.57)
                    { rotate -= 0.6f; }
                }
                // Right dash mirrors the left one, with limits 180 or 125 on maps 3–8 and 180
                // elsewhere.
                if (movingDirection.Equals(2))
                {
                    if (currentMap == 3 || currentMap == 4 || currentMap == 5 || currentMap == 6 || currentMap == 7 || currentMap == 8)
                    {
                        if (position.Y > 86 + cambotPos)
                        {
                            if (position.X < startPos + 50 && position.X < 180)
                            { position.X += 3; }
                            else
                            { 
                                position.X -= 0.5f; 
                                dash = false;
                                toxicDash = false;
                                toxicDashTimer = 0;
                                playinganimation = false;
                            }
                        }
                        else
                        {
                            if (position.X < startPos + 50 && position.X < 125)
                            { position.X += 3; }
                            else
                            { 
                                position.X -= 0.5f; 
                                dash = false;
                                toxicDash = false;
                                toxicDashTimer = 0;
                                playinganimation = false;
                            }
                        }
                    }
                    else
                    {
                        if (position.X < startPos + 50 && position.X < 180)
                        { position.X += 3; }
                        else
                        { 
                            position.X -= 0.5f; 
                            dash = false;
                            toxicDash = false;
                            toxicDashTimer = 0;
                            playinganimation = false;
                        }
                    }
                    if (rotate < 1.57)
                    { rotate += 0.6f; }
                }
                else if (movingDirection.Equals(0) && shootingDirection.Equals(2))
                {
                    if (currentMap == 3 || currentMap == 4 || currentMap == 5 || currentMap == 6 || currentMap == 7 || currentMap == 8)
                    {
                        if (position.Y > 86 + cambotPos)
                        {
                            if (position.X < startPos + 50 && position.X < 180)
                            { position.X += 3; }
                            else
                            { 
                                position.X -= 0.5f; 
                                dash = false;
                                toxicDash = false;
                                toxicDashTimer = 0;
                                playinganimation = false;
                            }
                        }
                        else
                        {
                            if (position.X < startPos + 50 && position.X < 125)
                            { position.X += 3; }
                            else
                            { 
                                position.X -= 0.5f; 
                                dash = false;
                                toxicDash = false;
                                toxicDashTimer = 0;
                                playinganimation = false;
                            }
                        }
                    }
                    else
                    {
                        if (position.X < startPos + 50 && position.X < 180)
                        { position.X += 3; }
                        else
                        { 
                            position.X -= 0.5f; 
                            dash = false;
                            toxicDash = false;
                            toxicDashTimer = 0;
                            playinganimation = false;
                        }
                    }
                    if (rotate < 1.57)
                    { rotate += 0.6f; }
                }
                else if (movingDirection.Equals(3))
                {
                    // Upward dash glides on the decaying jumpVelocity and ends when the player is
                    // 100 above startPosY, reaches 400 + cambotPos, runs out of velocity or
                    // canGoUp is false. Only this ending clears niceRide.
                    jumpVelocity -= 0.02f;
                    if (position.Y < startPosY + 100 && position.Y < 400 + cambotPos && jumpVelocity > 0.02f && canGoUp)
                    {
                        position.Y += jumpVelocity;
                        readyForDoubleJump = false;
                    }
                    else
                    {
                        jumping = false;
                        doubleJump = false;
                        readyForDoubleJump = false;
                        niceRide = false;
                        dash = false;
                        toxicDash = false;
                        toxicDashTimer = 0;
                        playinganimation = false;
                    }
                }
            }
            else
            {
                // Reset while not dashing so the next dash charges its power cost again.
                dashLock = 0;
                dashTimer = 0;
            }
            // The displayed score is the magnitude of points, so -30 shows as 30.
            score = points;
            if (score < 0) { score = Math.Abs(score); }
        }
    }
}
