/*
 * Turns one gamepad into actions for one player each frame: walking, spike-ball steering, jumps,
 * scrolling and using abilities, building towers by holding a button, melee and ranged attacks, a
 * camera zoom and a name toggle. The constructor looks up the camera, player, weapon, sound,
 * collision and enemy services, which must be registered before it runs. Update reads the pad,
 * then acts only while the player is playing, uninfected, unstunned, not flung and no intro movie
 * runs. Press detection compares the current state with oldGamePadState, which Update saves at the
 * end of every path, so Update should run exactly once per frame. On the score screen a held A is
 * reported to CollisionDetection for this pad regardless of the player's state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Infected
{
    public class GamePadController
    {
        public GamePadState gamePadState;
        public GamePadState oldGamePadState;
        private CameraInterface cameraInterface;
        private WeaponManagerInterface weaponManagerInterface;
        private PlayerManagerInterface playerManagerInterface;
        private SoundInterface soundInterface;
        public CollisionDetectionInterface collisionDetectionInterface;
        public EnemyManagerInterface enemyManagerInterface;
        PlayerIndex playerIndex;
        Player player;
        Game game;
        PlayerAbilities pa;
        /// <summary>
        /// Only X and Y are ever written, so shots stay in the Z = 0 plane.
        /// </summary>
        Vector3 direction = new Vector3(0, 0, 0);
        /// <summary>
        /// Shots start 3 units above the player, then 10 units times sizeBonus along the aim.
        /// </summary>
        Vector3 shootPos = new Vector3(0, 3, 0);
        /// <summary>
        /// Minimum milliseconds between two ranged shots.
        /// </summary>
        float shootTimer = 200;
        float angle;
        float rightStickX, rightStickY, leftStickX, leftStickY;
        /// <summary>
        /// Milliseconds since the last melee hit or shot; both attacks share and reset it.
        /// </summary>
        float gt;
        /// <summary>
        /// Milliseconds the build button has been held for a tower; cleared on release.
        /// </summary>
        float towerBuildTimer;
        float leftAngle;
        /// <summary>
        /// Blocks a second tower until X and the left trigger are both released.
        /// </summary>
        bool justBuilt;
        Vector2 rightStick;
        Vector2 leftStick;

        public GamePadController(PlayerIndex playerIndex, Player player, Game game, PlayerAbilities pa)
        {
            this.cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface));
            this.playerManagerInterface = (PlayerManagerInterface)game.Services.GetService(typeof(PlayerManagerInterface));
            this.weaponManagerInterface = (WeaponManagerInterface)game.Services.GetService(typeof(WeaponManagerInterface));
            this.soundInterface = (SoundInterface)game.Services.GetService(typeof(SoundInterface));
            this.collisionDetectionInterface = (CollisionDetectionInterface)game.Services.GetService(typeof(CollisionDetectionInterface));
            this.enemyManagerInterface = (EnemyManagerInterface)game.Services.GetService(typeof(EnemyManagerInterface));

            this.playerIndex = playerIndex;
            this.player = player;
            this.game = game;
            this.pa = pa;
        }

        public void Update(GameTime gameTime)
        {
            // This reads the state fetched in the previous frame, because GetState is called only
            // below.
            leftStick = gamePadState.ThumbSticks.Left;
            leftStickX = leftStick.X;
            leftStickY = leftStick.Y;
            leftAngle = UpdateLeftThumbStickAngle(leftStick);

            gamePadState = GamePad.GetState(playerIndex);

            // Every action except the score-screen press is inside this gate.
            if (player.isPlaying == true && player.isInfected == false && player.stunned == false && collisionDetectionInterface.GetCollisionDetection.introMovie==false && player.flung == false)
            {
                #region Movement

                // Walking is blocked while a special attack is loading or an ability is running.
                if (gamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) && !player.flung && player.loadingSpecialValue < 1 && !player.ability)
                {
                    player.MoveLeft();
                    player.movingLeft = true;
                    // In state 4 the right stick owns the facing, so walking leaves
                    // shootingDirection alone.
                    if (player.currentState != 4)
                        player.shootingDirection = 1;
                }
                if (gamePadState.IsButtonUp(Buttons.LeftThumbstickLeft))
                    player.movingLeft = false;

                if (gamePadState.IsButtonDown(Buttons.LeftThumbstickRight) && !player.flung && player.loadingSpecialValue < 1 && !player.ability)
                {
                    player.MoveRight();
                    player.movingRight = true;
                    if (player.currentState != 4)
                        player.shootingDirection = 2;
                }
                if (gamePadState.IsButtonUp(Buttons.LeftThumbstickRight))
                    player.movingRight = false;

                if (player.spikeBall == false)
                {
                    // The right stick pushed sideways acts as a digital button that sets the
                    // facing: 1 for left, 2 for right.
                    if (gamePadState.IsButtonDown(Buttons.RightThumbstickLeft) && player.loadingSpecialValue < 1 && !player.ability)
                    {
                        player.aiming = true;
                        player.shootingDirection = 1;
                    }

                    if (gamePadState.IsButtonUp(Buttons.RightThumbstickLeft))
                        player.aiming = false;

                    if (gamePadState.IsButtonDown(Buttons.RightThumbstickRight) && player.loadingSpecialValue < 1 && !player.ability)
                    {
                        player.aiming = true;
                        player.shootingDirection = 2;
                    }
                    if (gamePadState.IsButtonUp(Buttons.RightThumbstickRight))
                        player.aiming = false;
                }

                //Spikeball controlls
                if (player.spikeBall == true)
                {
                    // A spike ball moves 2 units per frame on both axes, but only in directions
                    // its canGo flags allow.
                    if (player.canGoLeft == true && gamePadState.IsButtonDown(Buttons.LeftThumbstickLeft))
                        player.position.X -= 2;

                    if (gamePadState.IsButtonUp(Buttons.LeftThumbstickLeft))
                        player.position.X -= 0;


                    if (player.canGoRight == true && gamePadState.IsButtonDown(Buttons.LeftThumbstickRight))
                        player.position.X += 2;

                    if (gamePadState.IsButtonUp(Buttons.LeftThumbstickRight))
                        player.position.X += 0;


                    if (player.canGoUp == true && gamePadState.IsButtonDown(Buttons.LeftThumbstickUp))
                        player.position.Y += 2;

                    if (gamePadState.IsButtonUp(Buttons.LeftThumbstickUp))
                        player.position.Y += 0;


                    if (player.canGoDown == true && gamePadState.IsButtonDown(Buttons.LeftThumbstickDown))
                        player.position.Y -= 2;

                    if (gamePadState.IsButtonUp(Buttons.LeftThumbstickDown))
                        player.position.Y -= 0;
                }
                //End spikeball

                //Jump
                if ((gamePadState.IsButtonDown(Buttons.A) && oldGamePadState.IsButtonUp(Buttons.A) || gamePadState.IsButtonDown(Buttons.LeftShoulder) && oldGamePadState.IsButtonUp(Buttons.LeftShoulder)))
                {
                    // A ground jump on a fresh press of A or the left shoulder; in the air the
                    // same press becomes a double jump if one is ready.
                    if (player.inAir == false && player.busy == false && player.loadingSpecialValue < 1 && !player.ability)
                    {
                        player.Jump();
                    }
                    //DoubleJump
                    else if (player.readyForDoubleJump == true && player.busy == false && player.loadingSpecialValue < 1 && !player.ability)
                    {
                        player.Jump();
                        // The double jump restarts the fall timer, so the fall after it begins
                        // fresh.
                        player.fallTimer = player.fallTimerStart;
                    }
                }

                //Ability Menu
                if ((gamePadState.IsButtonDown(Buttons.DPadRight)) && oldGamePadState.IsButtonUp(Buttons.DPadRight) && player.abilityList.Count > 0 && !player.ability && !player.berserk) // scroll ability high
                {
                    // Scrolling abilities counts as using one for quest 5 while it is gained and
                    // not yet rewarded.
                    if (player.pQuest == 5 && player.pQuestGained == true && player.questReward == false && player.usedAbility == false)
                        player.usedAbility = true;

                    int startAbility = player.currentAbility;
                    // Wraps past the end, e.g. with 3 abilities index 2 steps to 0.
                    player.currentAbility++;
                    if (player.currentAbility > player.abilityList.Count - 1)
                        player.currentAbility = 0;

                    if (player.currentState == 4)
                    {
                        // Skips the entries that may not be selected in this state; the loop stops
                        // on returning to the start index, so a list of only skipped entries
                        // leaves the selection where it began.
                        while (player.currentAbility != startAbility && (player.abilityList[player.currentAbility] == "ultimate phys" || player.abilityList[player.currentAbility] == "ultimate elec" || player.abilityList[player.currentAbility] == "ultimate pois" || player.abilityList[player.currentAbility] == "ultimate radi"))
                        {
                            player.currentAbility++;
                            if (player.currentAbility > player.abilityList.Count - 1)
                                player.currentAbility = 0;
                        }
                    }
                    else
                    {
                        // Outside state 4 the three ammo entries are skipped as well as the four
                        // ultimates.
                        while (player.currentAbility != startAbility && (player.abilityList[player.currentAbility] == "stun ammo" || player.abilityList[player.currentAbility] == "poison ammo" || player.abilityList[player.currentAbility] == "piercing ammo" || player.abilityList[player.currentAbility] == "ultimate phys" || player.abilityList[player.currentAbility] == "ultimate elec" || player.abilityList[player.currentAbility] == "ultimate pois" || player.abilityList[player.currentAbility] == "ultimate radi"))
                        {
                            player.currentAbility++;
                            if (player.currentAbility > player.abilityList.Count - 1)
                                player.currentAbility = 0;
                        }
                    }
                    // Set even when the selection ended where it started.
                    player.switchedAbility = true;
                }

                // Mirror of the step above, e.g. with 3 abilities index 0 steps back to 2.
                if ((gamePadState.IsButtonDown(Buttons.DPadLeft)) && oldGamePadState.IsButtonUp(Buttons.DPadLeft) && player.abilityList.Count > 0 && !player.ability && !player.berserk) // scroll ability low
                {
                    if (player.pQuest == 5 && player.pQuestGained == true && player.questReward == false && player.usedAbility == false)
                        player.usedAbility = true;

                    int startAbility = player.currentAbility;
                    player.currentAbility--;
                    if (player.currentAbility < 0)
                        player.currentAbility = player.abilityList.Count - 1;

                    if (player.currentState == 4)
                    {
                        while (player.currentAbility != startAbility && (player.abilityList[player.currentAbility] == "ultimate phys" || player.abilityList[player.currentAbility] == "ultimate elec" || player.abilityList[player.currentAbility] == "ultimate pois" || player.abilityList[player.currentAbility] == "ultimate radi"))
                        {
                            player.currentAbility--;
                            if (player.currentAbility < 0)
                                player.currentAbility = player.abilityList.Count - 1;
                        }
                    }
                    else
                    {
                        while (player.currentAbility != startAbility && (player.abilityList[player.currentAbility] == "stun ammo" || player.abilityList[player.currentAbility] == "poison ammo" || player.abilityList[player.currentAbility] == "piercing ammo" || player.abilityList[player.currentAbility] == "ultimate phys" || player.abilityList[player.currentAbility] == "ultimate elec" || player.abilityList[player.currentAbility] == "ultimate pois" || player.abilityList[player.currentAbility] == "ultimate radi"))
                        {
                            player.currentAbility--;
                            if (player.currentAbility < 0)
                                player.currentAbility = player.abilityList.Count - 1;
                        }
                    }

                    player.switchedAbility = true;
                }
                // USE ABILITY
                bool abilityHandled = false;
                if (CheckButton(Buttons.X) || CheckButton(Buttons.LeftTrigger))
                {
                    // A fresh press uses any non-tower ability at once; the count check keeps
                    // currentAbility a valid index.
                    if (player.abilityList.Count > player.currentAbility && player.busy == false && player.abilityList[player.currentAbility].Equals("melee tower") == false
                        && player.abilityList[player.currentAbility].Equals("poison tower") == false && player.abilityList[player.currentAbility].Equals("stun tower") == false && player.abilityList[player.currentAbility].Equals("splash tower") == false)
                    {
                        if (player.spikeBall == false)
                        {
                            pa.Use(player, playerManagerInterface.GetPlayerManager, weaponManagerInterface.GetWeaponManager);
                        }

                        else if (player.spikeBall == true)
                        {
                            // Pressing again while in a spike ball ends it and drops the player
                            // into a fresh fall instead of using the ability.
                            player.spikeBall = false;
                            player.ability = false;
                            player.playinganimation = false;
                            player.abilityID = 0;
                            player.falling = true;
                            player.fallTimer = player.fallTimerStart;
                        }
                        // Marking the press as handled stops the tower hold and reset branches
                        // below from also acting this frame.
                        abilityHandled = true;
                    }
                }
                if (!abilityHandled && (gamePadState.IsButtonDown(Buttons.X) || (gamePadState.IsButtonDown(Buttons.LeftTrigger))))
                {
                    // Holding the button builds a tower only on the ground, while not busy,
                    // charged or stunned, and not right after a build.
                    if (justBuilt == false && player.inAir == false && player.busy == false && player.hitByBossCharge == false && player.stunned == false)
                    {
                        if (player.abilityList.Count > player.currentAbility && towerBuildTimer < 5000)
                        {
                            if (player.abilityList[player.currentAbility].Equals("melee tower") || player.abilityList[player.currentAbility].Equals("poison tower") || player.abilityList[player.currentAbility].Equals("stun tower") || player.abilityList[player.currentAbility].Equals("splash tower"))
                            {
                                // A tower needs power of at least 50 before the build timer
                                // starts.
                                if (player.power > 49)
                                {
                                    player.abilityID = 2;
                                    player.ability = true;
                                    towerBuildTimer += gameTime.ElapsedGameTime.Milliseconds;

                                    // Progress from 0 to 1, e.g. 1000 ms held against a
                                    // buildingTowerTime of 2000 gives 0.5.
                                    player.towerLoadingValue = towerBuildTimer / player.buildingTowerTime;

                                    if (towerBuildTimer > player.buildingTowerTime)
                                    {
                                        // The tower is placed once the hold passes
                                        // buildingTowerTime, and justBuilt stops the same hold
                                        // from starting another.
                                        pa.Use(player, playerManagerInterface.GetPlayerManager, weaponManagerInterface.GetWeaponManager);
                                        player.ability = false;
                                        player.playinganimation = false;
                                        justBuilt = true;
                                    }
                                }

                                else if (player.ability == false)
                                {
                                    // Only flagged when no ability is already running.
                                    player.notEnoughEnergy = true;
                                }
                                abilityHandled = true;
                            }
                        }
                    }
                }
                //RESET ABILITY
                if (!abilityHandled && (gamePadState.IsButtonUp(Buttons.X) || (gamePadState.IsButtonUp(Buttons.LeftTrigger))))
                {
                    // When a tower is selected and the hold branch did not act, the progress bar
                    // and ability state are cleared, so an interrupted build starts over from 0.
                    if (player.inAir == false && player.busy == false && player.hitByBossCharge == false)
                    {
                        if (player.abilityList.Count > player.currentAbility)
                        {
                            if (player.abilityList[player.currentAbility].Equals("melee tower") || player.abilityList[player.currentAbility].Equals("poison tower") || player.abilityList[player.currentAbility].Equals("stun tower") || player.abilityList[player.currentAbility].Equals("splash tower"))
                            {
                                towerBuildTimer = 0;
                                player.ability = false;
                                player.playinganimation = false;
                                player.towerLoadingValue = 0;
                            }
                        }
                    }
                }
                if (gamePadState.IsButtonUp(Buttons.X) && (gamePadState.IsButtonUp(Buttons.LeftTrigger)))
                {
                    // Only releasing both buttons allows the next build.
                    justBuilt = false;
                }
                #endregion
                #region Camera
                if (gamePadState.IsButtonDown(Buttons.RightShoulder) && player.numberOfPlayers == 1)
                {
                    // Only in single-player games, setting the camera's quiz distance to its
                    // farthest Z.
                    cameraInterface.GetCamera.quizDist = cameraInterface.GetCamera.maxZ;
                }
                #endregion

                #region Show energy bar(throttle) & player name
                if (CheckButton(Buttons.RightTrigger))
                {
                    // A fresh press flips the name display on or off.
                    if (player.showName == false)
                        player.showName = true;
                    else
                        player.showName = false;
                 }
                #endregion
                //Black out when specialattack
                if (player.loadingSpecialValue > 0)
                {
                    // The old state is saved before leaving early, so the next frame's press
                    // checks compare against this frame.
                    oldGamePadState = gamePadState;
                    return;
                }

                // Aiming and attacking are ignored while an ability is running.
                if (player.ability == false)
                {
                    rightStick = gamePadState.ThumbSticks.Right;
                    rightStickX = rightStick.X;
                    rightStickY = rightStick.Y;
                    angle = UpdateThumbStickAngle(rightStick);

                    #region Shooting

                    // The attack timer only counts while this branch runs, so time spent in
                    // abilities or loading a special does not count towards the next attack.
                    gt += gameTime.ElapsedGameTime.Milliseconds;

                    // A stick pushed more than halfway on either axis counts as aiming.
                    if (rightStickX > 0.5f || rightStickX < -0.5f || rightStickY > 0.5f || rightStickY < -0.5f)
                    {
                        player.aiming = true;

                        // State 0 never attacks; other states except 4 give a melee hit at most
                        // every 200 ms.
                        if (player.currentState != 0)
                        {
                            player.attacking = true;
                            if (player.currentState != 4)
                            {
                                if (gt > 200)
                                {
                                    player.meleeAttacked = true;
                                    gt = 0;
                                }
                            }
                        }

                        if (player.currentState == 4)
                        {
                            if (gt > shootTimer)
                            {
                                // The 0.05 scale is undone by Normalize; the deadzone check
                                // ensures at least one axis is non-zero, so Normalize is never
                                // given a zero vector.
                                direction.X = rightStickX * 0.05f;
                                direction.Y = rightStickY * 0.05f;

                                direction = Vector3.Normalize(direction);

                                // Facing follows the side of the stick from the sign of the angle.
                                if (angle < 0)
                                    player.shootingDirection = 2;
                                else player.shootingDirection = 1;

                                // Fires when there are no abilities or when currentAbility is a
                                // valid index.
                                if (player.abilityList.Count < 1 || player.abilityList.Count > player.currentAbility)
                                {                               
                                    // Plain radiation shots when no special ammo is on; otherwise
                                    // stun, poison and piercing are checked in that order, and
                                    // each adds 3 damage.
                                    if (player.stunammo == false && player.poisonammo == false && player.piercingammo == false)
                                    {
                                        // The owner id is the pad index plus one, giving 1 to 4.
                                        weaponManagerInterface.GetWeaponManager.AddBullet(player.position + shootPos + (direction * 10 * player.sizeBonus), direction, 3f, (((int)playerIndex) + 1), player.rangedDamage, 4, Values.RADIATION_BULLET); 
                                        soundInterface.GetSounds.radiationShot.Play(soundInterface.GetSounds.soundEffectVolume, 0.0f, 0.0f);
                                    }
                                    else if (player.stunammo == true)
                                    {
                                        weaponManagerInterface.GetWeaponManager.AddBullet(player.position + shootPos + (direction * 10 * player.sizeBonus), direction, 3f, (((int)playerIndex) + 1), player.rangedDamage+3,4, Values.ELECTRIC_BULLET); 
                                        soundInterface.GetSounds.stunAmmo.Play(soundInterface.GetSounds.soundEffectVolume*0.4f, 0.0f, 0.0f);
                                    }
                                    else if (player.poisonammo == true)
                                    {
                                        weaponManagerInterface.GetWeaponManager.AddBullet(player.position + shootPos + (direction * 10 * player.sizeBonus), direction, 3f, (((int)playerIndex) + 1), player.rangedDamage+3, 3, Values.POISON_BULLET); 
                                        soundInterface.GetSounds.poisonAmmo.Play(soundInterface.GetSounds.soundEffectVolume*0.4f, 0.0f, 0.0f); 
                                    }
                                    else if (player.piercingammo == true)
                                    {
                                        weaponManagerInterface.GetWeaponManager.AddBullet(player.position + shootPos + (direction * 10 * player.sizeBonus), direction, 3f, (((int)playerIndex) + 1), player.rangedDamage+3, 4, Values.PHYSICAL_BULLET);
                                        soundInterface.GetSounds.piercingAmmo.Play(soundInterface.GetSounds.soundEffectVolume * 0.4f, 0.0f, 0.0f);
                                    }
                                }                              
                                // The timer resets after each shot attempt, even when the ability
                                // check above let no bullet out.
                                gt = 0; 
                            }
                        }
                    }
                    else
                    {
                        player.aiming = false;
                    }
                #endregion
                }
            }
            // Saved here for every path through the gate, so press detection also works while the
            // player is out of play.
            oldGamePadState = gamePadState;
            // A held A, not a fresh press, marks this pad as pressed while the score screen is
            // active.
            if (gamePadState.IsButtonDown(Buttons.A) && collisionDetectionInterface.GetCollisionDetection.score.active == true)
            {
                collisionDetectionInterface.GetCollisionDetection.pressed[((int)playerIndex)] = true;
            }
        }

        #region Angles
        /// <summary>
        /// True only on the frame the button goes from up to down.
        /// </summary>
        private bool CheckButton(Buttons button)
        {
            if (gamePadState.IsButtonDown(button) && oldGamePadState.IsButtonUp(button))
                return true;
            else return false;
        }

        /// <summary>
        /// Computes the angle of rotation of the thumbstick.
        /// </summary>
        /// <param name="stick">The thumbstick.</param>
        private float UpdateThumbStickAngle(Vector2 stick)
        {
            // 10 is outside the range of the angle below, so it marks a centred stick; normalizing
            // a zero stick gives NaN and leaves it in place.
            player.angle = 10;
            stick.Normalize();
            // if length of stick too little, we don't really update the angle.
            if (!float.IsNaN(stick.X) || !float.IsNaN(stick.Y))
            {

                // Acos of the normalized Y gives 0 for straight up, π/2 sideways and π for down; a
                // stick to the left negates it, e.g. (-1, 0) gives -π/2.
                player.angle = (float)Math.Acos(stick.Y);

                if (stick.X < 0)
                {
                    player.angle = -player.angle;
                }
            }
            return player.angle;
        }

        /// <summary>
        /// Same calculation for the left stick, stored in player.leftAngle instead of player.angle.
        /// </summary>
        private float UpdateLeftThumbStickAngle(Vector2 stick)
        {
            player.leftAngle = 10;
            stick.Normalize();
            // if length of stick too little, we don't really update the angle.
            if (!float.IsNaN(stick.X) || !float.IsNaN(stick.Y))
            {

                player.leftAngle = (float)Math.Acos(stick.Y);

                if (stick.X < 0)
                {
                    player.leftAngle = -player.leftAngle;
                }
            }
            return player.leftAngle;
        }
        #endregion
    }
}
