/*
 * Drives a player's per-frame animation and the actions that feed it. PlayAnimation builds the
 * world matrix and picks one clip from a long chain of state flags: infected or not, stunned,
 * moving, attacking, ability, jumping, falling and aim angle. It records the choice in
 * activeAnimationClipIndex so the clip is not restarted every frame. It then runs per-action
 * timers that clear each one-shot flag after the current clip's duration, and finally pushes the
 * pose through the bone, world and skin transform stages. The other methods only change position,
 * velocity and the same flags, so their effect on animation shows on the next PlayAnimation call.
 * The bounding-sphere getters read the hand bone from the last computed pose, and AddAbility keeps
 * the ability list grouped by the colour GetAbilityColor assigns.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;

namespace Infected
{
    public partial class Player
    {
        /// <summary>
        /// Only stores the reference; the animation player and skinning data used elsewhere here
        /// are not touched.
        /// </summary>
        public void SetModel(Model m)
        {
            model = m;
        }


        /// <summary>
        /// Expected once per frame: every timer below advances by gameTime.ElapsedGameTime, so
        /// calling it more or less often changes how long actions last, and getWeaponBoundingSphere
        /// reads the pose it leaves behind.
        /// </summary>
        public void PlayAnimation(GameTime gameTime)
        {
            // Scale, then Y rotation, then translation: the model is sized and turned about its
            // own origin before being placed at position. rotate is in radians, so 1.57 is about a
            // quarter turn.
            world = Matrix.Identity * Matrix.CreateScale(scale) * Matrix.CreateRotationY(rotate) * Matrix.CreateTranslation(position);

            // With spikeBall set, the player gets an extra update of 1,000,000 ticks (100 ms) each
            // frame on top of the frame-time update at the end, so whatever clip is current
            // advances faster.
            if (spikeBall)
                animationPlayer.Update(new TimeSpan(1000000), true, world);

                // Not under the spikeBall test: the hand position is read every frame, from the
                // world transforms left by the previous call or by the extra update just above.
                Matrix[] bones = animationPlayer.GetWorldTransforms();
                // BoneIndices is a dictionary lookup, so a skeleton without this bone name throws
                // here.
                handPos = skinningData.BoneIndices["bn_r_glove01"];
                handGrenadePos = bones[handPos].Translation;
                
            // Everything down to the infected branch applies only to uninfected players; infected
            // players skip this state machine, its rotation and its timers.
            if (!isInfected) //Player
            {
                if (throwGrenade)
                {
                    // The grenade clip (32) starts only for ability 5 and only on the ground or in
                    // a single jump; the index check stops it restarting each frame while
                    // throwGrenade stays set.
                    if (abilityID.Equals(5) && !activeAnimationClipIndex.Equals(32) && (throwGrenade && !doubleJump && !falling))
                    {
                        playinganimation = true;
                        activeAnimationClipIndex = 32;
                        animationPlayer.StartClip(ability_grenade);
                    }
                }
                else if(supporting && abilityID.Equals(1))
                {
                    // Buff/heal clip 30 for ability 1; supportingTimer ends the supporting flag,
                    // and if ability is also set the clip-30 case of the ability timer ends that.
                    if (!activeAnimationClipIndex.Equals(30) && (supporting))
                    {
                        playinganimation = true;
                        activeAnimationClipIndex = 30;
                        animationPlayer.StartClip(ability_buff_heal);
                    }
                }

                // Stun overrides everything: on the frame the stun clip (18) starts the method
                // returns at once, so rotation, timers and the final bone and skin updates are
                // skipped for that frame. On later stunned frames only the rotation step below
                // runs before the final transform updates.
                if (stunned)
                    if (!activeAnimationClipIndex.Equals(18))
                    {
                        activeAnimationClipIndex = 18;
                        animationPlayer.StartClip(stunned01);
                        return;
                    }

                // An angle of 10 skips aim-based turning; MoveLeft and MoveRight turn the body
                // only in that case. Otherwise rotate steps by 0.6: angles strictly between 0 and
                // 3 turn toward +1.57, all others toward -1.57. The step can pass the limit, e.g.
                // 0, 0.6, 1.2, 1.8, after which it stops.
                if (angle != 10)
                {
                    if (angle > 0 && angle < 3)
                    {
                        if (rotate < 1.57f)
                            rotate += 0.6f;
                    }
                    else
                        if (rotate > -1.57f)
                            rotate -= 0.6f;
                }

                if (!stunned)
                {
                    // Run clip 5 needs moving with every action flag clear. Its angle test accepts
                    // the sideways band (1.256 to 1.883 in either sign) or 10, so moving while
                    // aiming up or down keeps whatever clip was already playing.
                    if (moving && !attacking && !attacking2 && !gettinghit && !special && !ability && !dash && !throwGrenade &&
                        !supporting && !jumping && !toxicDash && !jolt)
                        //Sende animasjoner
                    {
                        //run
                        if (!activeAnimationClipIndex.Equals(5) && (((angle > 1.256 && angle < 1.883) || (angle < -1.256 && angle > -1.883))
                            || angle == 10) && !falling && !jumping)
                        {
                            activeAnimationClipIndex = 5;
                            animationPlayer.StartClip(run);
                        }
                    }
                    else if (!supporting && !throwGrenade && !moving && !jumping && !attacking && !attacking2 && !ability && !falling
                      && !special && !gettinghit && !jolt && !dash && loadingSpecialValue.Equals(0) && !activeAnimationClipIndex.Equals(11)
                      && !activeAnimationClipIndex.Equals(10) && !activeAnimationClipIndex.Equals(9) && !toxicDash)
                    {
                        //idle
                        activeAnimationClipIndex = 11;
                        // Idle needs every action flag clear and loadingSpecialValue at 0;
                        // excluding 9 and 10 as well as 11 stops an idle variant picked by the
                        // timer below from being cut back to idle03.
                        animationPlayer.StartClip(idle03);
                    }
                    else if (gettinghit && !dash && !playinganimation && !activeAnimationClipIndex.Equals(12) && !toxicDash && !jolt)
                    {
                        //gethit
                        playinganimation = true;
                        // Hit reaction (12), raised by Injure through gettinghit; it waits until
                        // the playinganimation lock is clear and is ended by gettinghitTimer.
                        activeAnimationClipIndex = 12;
                        animationPlayer.StartClip(gethit);
                    }
                    else if (!supporting && !throwGrenade && jumping && !doubleJump && !special && !attacking2 && !attacking && !gettinghit &&
                             !playinganimation && !activeAnimationClipIndex.Equals(13) && !activeAnimationClipIndex.Equals(16) && !activeAnimationClipIndex.Equals(17))
                    {
                        //jump
                        activeAnimationClipIndex = 13;
                        // Jump start (13). The 16 and 17 checks keep a jump that has already
                        // switched to a fall clip from restarting the jump clip.
                        animationPlayer.StartClip(jump01);
                        // jumpTimer restarts here so the switch to the fall clip below happens one
                        // clip duration after take-off.
                        jumpTimer = TimeSpan.Zero;
                    }
                    else if (jumping && doubleJump && !special && !attacking2 && !gettinghit && !playinganimation &&
                             !activeAnimationClipIndex.Equals(14))
                    {
                        //double jump
                        activeAnimationClipIndex = 14;
                        // Second jump (14) from Jump's readyForDoubleJump path; playinganimation
                        // locks out the gethit, jump and attack clips until the doubleJump timer
                        // clears it.
                        animationPlayer.StartClip(jump02);
                        playinganimation = true;
                    }
                    else if ((jolt || dash || toxicDash) && (!activeAnimationClipIndex.Equals(15)))
                    {
                        // jolt, dash and toxicDash share the dashing clip (15) and come before the
                        // attack branch, which also refuses to start while any of them is set.
                        playinganimation = true;
                        activeAnimationClipIndex = 15;
                        animationPlayer.StartClip(dashing);
                    }
                    else if (attacking && !dash && !playinganimation && !toxicDash && !jolt)
                    {
                        // currentState 4 uses aimed shot clips chosen by angle below; every other
                        // state uses the attackStep 1 clips, picked by standing, running or being
                        // airborne.
                        if (currentState != 4)
                        {
                            // Standing attack (21) needs attackStep 1 and the player on the
                            // ground; any other attackStep value starts no clip in this group.
                            if (attackStep == 1 && !moving && !activeAnimationClipIndex.Equals(21) && !falling && !inAir)
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 21;
                                animationPlayer.StartClip(attack_sawgun_01);
                                attackStep = 1;
                            }
                            else if (attackStep == 1 && moving && !activeAnimationClipIndex.Equals(33) && !falling && !jumping)
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 33;
                                animationPlayer.StartClip(run_and_attack);
                                attackStep = 1;
                            }
                            else if (attackStep == 1 && !activeAnimationClipIndex.Equals(34) && (falling || inAir))// ######################### FALL AND ATTACK
                            {
                                // Airborne variant (34), tested last so the ground cases win when
                                // both could apply.
                                playinganimation = true;
                                activeAnimationClipIndex = 34;
                                animationPlayer.StartClip(fall_and_attack);
                                attackStep = 1;
                            }
                        }
                        //shoot sideways
                        else if (!jumping && !falling && !moving && !inAir)
                        {
                            // Angle bands for aimed shots, the same in all three groups: magnitude
                            // 1.884 to 2.512 side-down, 0.628 to 1.255 side-up, below 0.627
                            // straight up, 1.256 to 1.883 or exactly 10 sideways. Example: angle
                            // -0.9 falls in the second band and starts sideup (3). Values in the
                            // small gaps between bands, or of magnitude 2.512 and above, match
                            // none and leave the current clip running.
                            if (!activeAnimationClipIndex.Equals(2) && ((angle < 2.512 && angle > 1.884) ||
                                                                        (angle > -2.512 && angle < -1.884)))
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 2;
                                animationPlayer.StartClip(sidedown);
                            }
                            else if (!activeAnimationClipIndex.Equals(3) && ((angle < 1.255 && angle > 0.628) ||
                                                                             (angle > -1.255 && angle < -0.628)))
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 3;
                                animationPlayer.StartClip(sideup);
                            }
                            else if (!activeAnimationClipIndex.Equals(4) && angle < 0.627 && angle > -0.627)
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 4;
                                animationPlayer.StartClip(up);
                            }
                            else if (!activeAnimationClipIndex.Equals(1) && ((angle > 1.256 && angle < 1.883) ||
                                                                             (angle < -1.256 && angle > -1.883) || angle == 10))
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 1;
                                animationPlayer.StartClip(side);
                            }
                        }
                        else if (moving && !falling && !jumping && !inAir)
                        {
                            // Same bands while running on the ground, with the run_* clips (6, 7,
                            // 8, 5).
                            if (!activeAnimationClipIndex.Equals(6) && ((angle < 2.512 && angle > 1.884) ||
                                                                        (angle > -2.512 && angle < -1.884)))
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 6;
                                animationPlayer.StartClip(run_downside);
                            }
                            else if (!activeAnimationClipIndex.Equals(7) && ((angle < 1.255 && angle > 0.628) ||
                                                                             (angle > -1.255 && angle < -0.628)))
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 7;
                                animationPlayer.StartClip(run_uppside);
                            }
                            else if (!activeAnimationClipIndex.Equals(8) && angle < 0.627 && angle > -0.627)
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 8;
                                animationPlayer.StartClip(run_up);
                            }
                            else if (!activeAnimationClipIndex.Equals(5) && ((angle > 1.256 && angle < 1.883) ||
                                                                             (angle < -1.256 && angle > -1.883) || angle == 10))
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 5;
                                animationPlayer.StartClip(run);
                            }
                        }
                        else if (falling || inAir)
                        {
                            // Same bands while falling or in the air, with clips 35 to 38; this
                            // group is reached whatever jumping and moving are.
                            if (!activeAnimationClipIndex.Equals(35) && ((angle < 2.512 && angle > 1.884) ||
                                                                         (angle > -2.512 && angle < -1.884)))
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 35;
                                animationPlayer.StartClip(fall_and_shoot_down);
                            }
                            else if (!activeAnimationClipIndex.Equals(36) && ((angle < 1.255 && angle > 0.628) ||
                                                                              (angle > -1.255 && angle < -0.628)))
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 36;
                                animationPlayer.StartClip(fall_and_shoot_sideUp);
                            }
                            else if (!activeAnimationClipIndex.Equals(37) && angle < 0.627 && angle > -0.627)
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 37;
                                animationPlayer.StartClip(fall_and_shoot_up);
                            }
                            else if (!activeAnimationClipIndex.Equals(38) && ((angle > 1.256 && angle < 1.883) ||
                                                                              (angle < -1.256 && angle > -1.883) || angle == 10))
                            {
                                playinganimation = true;
                                activeAnimationClipIndex = 38;
                                animationPlayer.StartClip(fall_and_shoot);
                            }
                        }
                    }
                    else if (ability)
                    {
                        //spikeball
                        if (abilityID.Equals(4) && !activeAnimationClipIndex.Equals(24))
                        {
                            // Spikeball clip (24) for ability 4.
                            playinganimation = true;
                            activeAnimationClipIndex = 24;
                            animationPlayer.StartClip(ability_spikeball_01);
                        }
                            //charge
                        else if (abilityID.Equals(3) && chargeID.Equals(2) && !activeAnimationClipIndex.Equals(26) &&
                                 !activeAnimationClipIndex.Equals(27))
                        {
                            // Charge with chargeID 2 starts clip 26; the ability timer below moves
                            // it on to 27, and the 27 check keeps this branch from restarting 26
                            // during that follow-up. Unlike most action clips it does not set
                            // playinganimation.
                            activeAnimationClipIndex = 26;
                            animationPlayer.StartClip(ability_charge_02);
                        }
                        else if (abilityID.Equals(3) && chargeID.Equals(3) && !activeAnimationClipIndex.Equals(28))
                        {
                            // chargeID 3 plays clip 28, whose end in the ability timer clears the
                            // whole ability and charge state.
                            activeAnimationClipIndex = 28;
                            animationPlayer.StartClip(ability_charge_04);
                        }
                            // Place tower
                        else if (abilityID.Equals(2) && !activeAnimationClipIndex.Equals(31))
                        {
                            // Tower placement clip (31) for ability 2.
                            playinganimation = true;
                            activeAnimationClipIndex = 31;
                            animationPlayer.StartClip(ability_build);
                        }
                    }

                    //Animasjon tider
                    if (activeAnimationClipIndex.Equals(11))
                    //idle
                    {
                        //idle animasjon
                        idleTimer += gameTime.ElapsedGameTime.Milliseconds;

                        // idleTimer counts milliseconds only while clip 11 is active. Past 60000
                        // ms a variant is picked: Random.Next(9, 11) excludes its upper bound, so
                        // the result is 9 (idle01) or 10 (idle02). With the index no longer 11,
                        // the else branch resets idleTimer on the next frame.
                        if (idleTimer > 60000)
                            if (!activeAnimationClipIndex.Equals(9) || !activeAnimationClipIndex.Equals(10))
                            {
                                activeAnimationClipIndex = random.Next(9, 11);
                                if (activeAnimationClipIndex == 9)
                                    animationPlayer.StartClip(idle01);
                                else
                                    animationPlayer.StartClip(idle02);

                                // rotate goes back to 0 when an idle variant starts, whatever the
                                // body was turned to.
                                rotate = 0;
                            }
                    }
                    else
                        idleTimer = 0;

                    // Jump-to-fall transition. Once jumpTimer exceeds the current clip's length,
                    // fall02 (17) starts unless a double jump or support is playing. If falling is
                    // also set, fall01 (16) is tested afterwards, so on a frame where both apply
                    // 16 wins.
                    if (jumping && !spikeBall && !attacking)
                    {
                        jumpTimer += gameTime.ElapsedGameTime;

                        if (jumpTimer > animationPlayer.CurrentClip.Duration)
                            if (!doubleJump && !supporting && !activeAnimationClipIndex.Equals(17) && !activeAnimationClipIndex.Equals(16))
                            {
                                activeAnimationClipIndex = 17;
                                animationPlayer.StartClip(fall02);
                            }
                        if (falling && !spikeBall && !doubleJump && !dash && !supporting && !toxicDash && !jolt && !activeAnimationClipIndex.Equals(16))
                        {
                            activeAnimationClipIndex = 16;
                            animationPlayer.StartClip(fall01);
                        }
                    }
                    else if (falling && !activeAnimationClipIndex.Equals(17) && !spikeBall && !attacking && !doubleJump &&
                             !dash && !supporting && !toxicDash && !jolt)
                    {
                        // Falling without a jump goes straight to fall02 (17).
                        activeAnimationClipIndex = 17;
                        animationPlayer.StartClip(fall02);
                    }

                    // While special runs the player can't move sideways and loadingSpecialValue
                    // stays 0. The flag ends once attackTime3 exceeds the duration of whichever
                    // clip is current, which need not be a clip tied to the special.
                    if (special)
                    {
                        attackTime3 += gameTime.ElapsedGameTime;
                        canGoLeft = false;
                        canGoRight = false;
                        loadingSpecialValue = 0;
                        if (attackTime3 > animationPlayer.CurrentClip.Duration)
                        {
                            attackTime3 = TimeSpan.Zero;
                            special = false;
                            playinganimation = false;
                        }
                    }

                    // Attacking slows movement: MoveLeft and MoveRight use speed, 0.4 during the
                    // attack and 0.5 after. The end test uses CurrentClip.Duration, so if another
                    // clip replaced the attack clip the attack ends on that clip's length.
                    if (attacking)
                    {
                        attackTime += gameTime.ElapsedGameTime;
                        speed = 0.4f;
                        if (attackTime > animationPlayer.CurrentClip.Duration)
                        {
                            attacking = false;
                            playinganimation = false;
                            attackTime = TimeSpan.Zero;
                            speed = 0.5f;
                        }
                    }

                    // This and the next three blocks share one pattern: add the frame time, and
                    // once it passes the current clip's duration clear the flag, release the
                    // playinganimation lock and zero the timer.
                    if (doubleJump)
                    {
                        doubleTimer += gameTime.ElapsedGameTime;
                        if (doubleTimer > animationPlayer.CurrentClip.Duration)
                        {
                            doubleJump = false;
                            playinganimation = false;
                            doubleTimer = TimeSpan.Zero;
                        }
                    }

                    if (throwGrenade)
                    {
                        throwGrenadeTimer += gameTime.ElapsedGameTime;
                        if (throwGrenadeTimer > animationPlayer.CurrentClip.Duration)
                        {
                            throwGrenade = false;
                            playinganimation = false;
                            throwGrenadeTimer = TimeSpan.Zero;
                        }
                    }

                    if (supporting)
                    {
                        supportingTimer += gameTime.ElapsedGameTime;
                        if (supportingTimer > animationPlayer.CurrentClip.Duration)
                        {
                            supporting = false;
                            playinganimation = false;
                            supportingTimer = TimeSpan.Zero;
                        }
                    }

                    // Clearing gettinghit here lets a later Injure call raise the hit clip again.
                    if (gettinghit)
                    {
                        gettinghitTimer += gameTime.ElapsedGameTime;
                        if (gettinghitTimer > animationPlayer.CurrentClip.Duration)
                        {
                            gettinghit = false;
                            playinganimation = false;
                            gettinghitTimer = TimeSpan.Zero;
                        }
                    }

                    if (ability)
                    {
                        if (activeAnimationClipIndex.Equals(26) || activeAnimationClipIndex.Equals(27))
                        {
                            // During the two charge clips the player slides 1 unit per frame in
                            // shootingDirection (1 left, 2 right), regardless of canGoLeft,
                            // canGoRight and speed. chargeTimer counts milliseconds and wraps to 0
                            // after 500.
                            chargeTimer += gameTime.ElapsedGameTime.Milliseconds;

                            if (chargeTimer > 500)
                                chargeTimer = 0;

                            if (shootingDirection.Equals(1))
                                position.X -= 1;
                            else if (shootingDirection.Equals(2))
                                position.X += 1;
                        }

                        // abilityTimer runs for any ability, but only clips 30, 26, 28 and 29 have
                        // an end case here: 26 chains into 27 with the timer restarted, 28 and 29
                        // clear the ability and its id, and 30 clears only the ability flag.
                        abilityTimer += gameTime.ElapsedGameTime;
                        if (activeAnimationClipIndex.Equals(30) && abilityTimer > animationPlayer.CurrentClip.Duration)
                        {
                            playinganimation = false;
                            ability = false;
                            abilityTimer = TimeSpan.Zero;
                        }
                        else if (activeAnimationClipIndex.Equals(26) && abilityTimer > animationPlayer.CurrentClip.Duration)
                        {
                            activeAnimationClipIndex = 27;
                            animationPlayer.StartClip(ability_charge_03);
                            abilityTimer = TimeSpan.Zero;
                        }
                        else if (activeAnimationClipIndex.Equals(28) && abilityTimer > animationPlayer.CurrentClip.Duration)
                        {
                            ability = false;
                            charge = false;
                            playinganimation = false;
                            abilityID = 0;
                            chargeID = 0;
                            abilityTimer = TimeSpan.Zero;
                        }
                        else if (activeAnimationClipIndex.Equals(29) && abilityTimer > animationPlayer.CurrentClip.Duration)
                        {
                            ability = false;
                            playinganimation = false;
                            abilityID = 0;
                            abilityTimer = TimeSpan.Zero;
                        }
                    }
                }
            }
            else if (!moving || isInfected)
                //Zombie
            {
                // This branch is reached only with isInfected set, so it always runs: infected
                // players hold clip 21 whatever they do, with no timers or rotation.
                if (!activeAnimationClipIndex.Equals(21))
                {
                    activeAnimationClipIndex = 21;
                    animationPlayer.StartClip(attack_sawgun_01);
                }
            } //Zombie

            // Pose pipeline in dependent order: bone transforms advance by the frame time with
            // looping, are copied into boneTransforms, combined with world into the world
            // transforms that the hand-bone reads use, then turned into skin matrices. Each stage
            // reads the result of the one before.
            animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true);
            animationPlayer.GetBoneTransforms().CopyTo(boneTransforms, 0);

            animationPlayer.UpdateWorldTransforms(world, boneTransforms);
            animationPlayer.UpdateSkinTransforms();

            //Animasjons ender
        }

        /// <summary>
        /// XP goes to the pool of currentState 1 to 4; any other state value drops it. Negative
        /// amounts are subtracted as given.
        /// </summary>
        public void AddXP(int i)
        {
            if (currentState == 1)
            {
                xpPhysical += i;
            }
            if (currentState == 2)
            {
                xpElectric += i;
            }
            if (currentState == 3)
            {
                xpPoison += i;
            }
            if (currentState == 4)
            {
                xpRadiation += i;
            }
        }

        /// <summary>
        /// Added as given, with no bounds check.
        /// </summary>
        public void AddPoints(int i)
        {
            points += i;
        }

        public void IncreaseDamageDone(int i)
        {
            damageDone += i;
        }

        /// <summary>
        /// Reuses the playersphere field; BoundingSphere is a struct, so callers get a copy. The
        /// radius is 5 scaled by sizeBonus, e.g. 1.5 gives 7.5, centred on position.
        /// </summary>
        public BoundingSphere getBoundingSphere()
        {
            playersphere.Radius = 5*sizeBonus;
            playersphere.Center = position;
            return playersphere;
        }

        /// <summary>
        /// Reads the hand bone from the last pose computed, so it reflects the current frame only
        /// after that frame's PlayAnimation.
        /// </summary>
        public BoundingSphere getWeaponBoundingSphere()
        {
            // State 4 uses weapon1Model, 3 weapon3Model, 1 weapon4Model and 2 rightDef; any other
            // state keeps the model from the previous call.
            if (currentState == 4)
            {
                weaponmodel = weaponManagerInterface.GetWeaponManager.weapon1Model;
            }
            else if (currentState == 3)
            {
                weaponmodel = weaponManagerInterface.GetWeaponManager.weapon3Model;
            }
            else if (currentState == 1)
            {
                weaponmodel = weaponManagerInterface.GetWeaponManager.weapon4Model;
            }
            else if (currentState == 2)
            {
                weaponmodel = weaponManagerInterface.GetWeaponManager.rightDef;
            }

            // Each iteration overwrites weaponsphere, so the loop leaves the last mesh's sphere,
            // and only its centre survives since the radius is replaced next. A model with no
            // meshes leaves the previous call's sphere.
            foreach (ModelMesh mesh in weaponmodel.Meshes)
            {
                weaponsphere = mesh.BoundingSphere;
            }

            // Example with sizeBonus 1, weaponScale 2, baseScale 0.5: 5 × 1 × 2 × 1.5 = 15; state
            // 2 leaves out weaponScale and gets 7.5.
            if (currentState != 2)
            {
                weaponsphere.Radius = 5*sizeBonus*weaponScale*(1 + baseScale);
            }
            else
            {
                weaponsphere.Radius = 5*sizeBonus*(1 + baseScale);
            }

            // Berserk can only enlarge the sphere: each mesh's own radius scaled by sizeBonus,
            // weaponScale and baseScale replaces the radius when larger.
            if (berserk)
            {
                foreach (ModelMesh mesh in weaponmodel.Meshes)
                {
                    if (weaponsphere.Radius < mesh.BoundingSphere.Radius*sizeBonus*weaponScale*baseScale)
                    {
                        weaponsphere.Radius = mesh.BoundingSphere.Radius*sizeBonus*weaponScale*baseScale;
                    }
                }
            }

            Matrix[] bones = animationPlayer.GetWorldTransforms();
            boneIndex = skinningData.BoneIndices["bn_r_glove01"];

            Matrix handBone = bones[boneIndex];
            // The centre becomes the hand bone plus a side offset for shootingDirection 2 or 1;
            // any other value keeps the mesh sphere's centre from above.
            if (shootingDirection.Equals(2))
                weaponsphere.Center = handBone.Translation + weaponRight;
            if (shootingDirection.Equals(1))
                weaponsphere.Center = handBone.Translation + weaponLeft;

            return weaponsphere;
        }

        /// <summary>
        /// Moves by speed × speedBonus per call, e.g. 0.5 × 1.2 = 0.6. It sets moving but never
        /// clears it. Turning toward -1.57 happens only with angle 10 and outside state 4;
        /// otherwise PlayAnimation's angle step owns rotate.
        /// </summary>
        public void MoveLeft()
        {
            if (canGoLeft)
            {
                position.X -= speed*speedBonus;
                moving = true;

                if (rotate > -1.57f && currentState != 4 && angle == 10)
                    rotate -= 0.6f;
            }
        }

        /// <summary>
        /// Mirror of MoveLeft, turning toward +1.57.
        /// </summary>
        public void MoveRight()
        {
            if (canGoRight)
            {
                position.X += speed*speedBonus;
                moving = true;

                if (rotate < 1.57f && currentState != 4 && angle == 10)
                    rotate += 0.6f;
            }
        }

        /// <summary>
        /// With readyForDoubleJump set the jump works even in the air and marks doubleJump, which
        /// PlayAnimation turns into clip 14 and clears after its duration. The flag is consumed, so
        /// a further press takes the second path, which only jumps when neither falling nor
        /// jumping. The sound and its volume factor depend on currentState; states 1 and 4 share
        /// jumpPhysical.
        /// </summary>
        public void Jump()
        {
            if (readyForDoubleJump)
            {
                if (currentState == 4)
                    soundInterface.GetSounds.jumpPhysical.Play(soundInterface.GetSounds.soundEffectVolume*0.7f, 0.0f, 0.0f);
                else if (currentState == 3)
                    soundInterface.GetSounds.jumpPoison.Play(soundInterface.GetSounds.soundEffectVolume*0.8f, 0.0f, 0.0f);
                else if (currentState == 1)
                    soundInterface.GetSounds.jumpPhysical.Play(soundInterface.GetSounds.soundEffectVolume*0.7f, 0.0f, 0.0f);
                else if (currentState == 2)
                    soundInterface.GetSounds.jumpElectric.Play(soundInterface.GetSounds.soundEffectVolume*0.25f, 0.0f, 0.0f);
                doubleJump = true;
                jumping = true;
                // Both paths start at jumpVelocity 1; HitUp uses 2 and Fling 1.5.
                jumpVelocity = 1f;
                inAir = true;
                jumped = true;
                jumped = false;
                readyForDoubleJump = false;
                doubleJumpTimer = 0;
            }
            else
            {
                if (!falling && !jumping)
                {
                    if (currentState == 4)
                        soundInterface.GetSounds.jumpPhysical.Play(soundInterface.GetSounds.soundEffectVolume*0.6f, 0.0f, 0.0f);
                    else if (currentState == 3)
                        soundInterface.GetSounds.jumpPoison.Play(soundInterface.GetSounds.soundEffectVolume*0.8f, 0.0f, 0.0f);
                    else if (currentState == 1)
                        soundInterface.GetSounds.jumpPhysical.Play(soundInterface.GetSounds.soundEffectVolume*0.7f, 0.0f, 0.0f);
                    else if (currentState == 2)
                        soundInterface.GetSounds.jumpElectric.Play(soundInterface.GetSounds.soundEffectVolume*0.25f, 0.0f, 0.0f);
                    jumping = true;
                    jumpVelocity = 1f;
                    inAir = true;
                    jumped = true;
                }
            }
        }

        /// <summary>
        /// The hit sound follows highestState, not currentState; 0 shares the physical sound and
        /// values outside 0 to 4 play none. gettinghit drives the hit clip in PlayAnimation.
        /// </summary>
        public void Injure(int damage)
        {
            health -= damage;
            playerHit = true;
            gettinghit = true;

            //Sound Effect ########################
            if (highestState == 1)
                soundInterface.GetSounds.gethitPhysical.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);
            else if (highestState == 2)
                soundInterface.GetSounds.gethitElectric.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);
            else if (highestState == 3)
                soundInterface.GetSounds.gethitPoison.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);
            else if (highestState == 4)
                soundInterface.GetSounds.gethitRadiation.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);
            if (highestState == 0)
                soundInterface.GetSounds.gethitPhysical.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);

            // Health at 0 or below flips isInfected in either direction and refills health to
            // maxHealth. Example: health 3, damage 5 gives -2, which switches side and restores
            // full health.
            if (health < 1)
            {
                if (isInfected)
                    isInfected = false;
                else
                    isInfected = true;

                health = 0;
                health = maxHealth;
            }
        }

        /// <summary>
        /// Launch at twice the normal jump velocity; it plays no sound and does not set inAir.
        /// </summary>
        public void HitUp()
        {
            jumpVelocity = 2f;
            jumping = true;
        }

        /// <summary>
        /// Velocity 1.5 plus a direction from the sign of position.X, with X exactly 0 counted as
        /// the right side. crossLevel sends the player toward the other side (X -5 goes right);
        /// otherwise further out on its own side (X -5 goes left).
        /// </summary>
        public void Fling(bool crossLevel)
        {
            flung = true;
            jumpVelocity = 1.5f;
            jumping = true;

            if (crossLevel)
            {
                if (position.X < 0)
                    flingDirection = 2; //Right
                else
                    flingDirection = 1; //Left
            }
            else
            {
                if (position.X < 0)
                    flingDirection = 1; //Left
                else
                    flingDirection = 2; //Right
            }
        }

        /// <summary>
        /// Keeps abilityList grouped by colour: the new entry goes right after the first run of
        /// entries sharing its colour, or at the end if none share it or that run reaches the end.
        /// Example: [charge, heal] plus berserk gives [charge, berserk, heal]; plus nuke gives
        /// [charge, heal, nuke]. Duplicates are not checked.
        /// </summary>
        private void AddAbility(string newAbility)
        {
            Color abilityColor = Color.White;
            Color colorCheck = Color.White;

            abilityColor = GetAbilityColor(newAbility);

            for (int i = 0; i < abilityList.Count; i++)
            {
                colorCheck = GetAbilityColor(abilityList[i]);

                if (abilityColor == colorCheck)
                {
                    // A match followed by another match moves on, so the insert lands after the
                    // last entry of that run.
                    if (i < abilityList.Count - 1 && GetAbilityColor(abilityList[i + 1]) != abilityColor)
                    {
                        abilityList.Insert(i + 1, newAbility);
                        return;
                    }
                    if (i == abilityList.Count - 1)
                    {
                        abilityList.Add(newAbility);
                        return;
                    }
                }
                else if (i == abilityList.Count - 1)
                {
                    abilityList.Add(newAbility);
                    return;
                }
            }
            // An empty list skips the loop entirely, so the first entry can only be added here.
            if (abilityList.Count == 0)
            {
                abilityList.Add(newAbility);
                return;
            }
        }

        /// <summary>
        /// Exact, case-sensitive name match onto the four Values.playerColors entries; any unknown
        /// name gives White.
        /// </summary>
        public Color GetAbilityColor(string ability)
        {
            if (ability == "charge" || ability == "berserk" || ability == "spikeball")
                return Values.playerColors[0];
            if (ability == "heal" || ability == "jolt" || ability == "juice" || ability == "boost")
                return Values.playerColors[1];
            if (ability == "poison tower" || ability == "splash tower" || ability == "melee tower" ||
                ability == "stun tower" || ability == "toxic dash")
                return Values.playerColors[2];
            if (ability == "dash" || ability == "stun bomb" || ability == "grenade" || ability == "poison bomb" ||
                ability == "poison ammo" || ability == "stun ammo" || ability == "piercing ammo" || ability == "nuke")
                return Values.playerColors[3];
            return Color.White;
        }
    }
}
