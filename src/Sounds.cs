/*
 * Loads the game's music and sound effects, registers itself as the SoundInterface service and
 * runs a per-update music state machine. SetMusic picks a state and clears changed; on the next
 * Update the matching branch stops whatever is playing, starts that state's song and sets changed
 * again. While a song plays, songTime counts updates, and once it passes the song's length the
 * branch moves to its next track number. PlaySwing and Update together keep the swing effect from
 * overlapping itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Infected
{
    public class Sounds : GameComponent, SoundInterface
    {
        //effects
        public SoundEffect blastNuke, blastPoisonBomb, blastElectric, blastExplosion, boost, bossSpit, bossCharge, bossGethit, charge, gethitElectric, gethitPoison, gethitPhysical, gethitRadiation, heal, jolt, juice, jumpPhysical, jumpElectric, jumpPoison, poisonAmmo, piercingAmmo, stunAmmo, swing, spikeAttack, electricShot, playerGethit, buildTower, throwGrenade, throwPoisonBomb, radiationShot, bonusCoin, bonusMedPack, bonusEnergy, menuMove, menuForward, menuBack, levelUpSound, teleportSound, teleportSound2, dash, suck, questComplete, questDisappear, questAppears;

        //music
        public Song menuSong, chill1, dark, super, warning, currentSong, combat, win, happyMode, loadingSong;


        /// <summary>
        /// Music volume is kept between 0 and 1, and SetMusicVolume adjusts it by a delta.
        /// swingTimer holds the milliseconds since the current swing sound started.
        /// </summary>
        private float musicVolume = 0.5f, swingTimer;
        public float soundEffectVolume = 1f;
        /// <summary>
        /// state chooses the Update branch: 1, 2, 3, 4 and 10 each have one, and any other value
        /// leaves the current song running. The other counters are track numbers inside those
        /// branches.
        /// </summary>
        public int state = 1, menuNumber = 1, combatNumber = 1, happyChillNumber = 1, songNumber=1;
        /// <summary>
        /// Counts Update calls since the current song started; Update divides it by 60 to compare
        /// it with the song's length in seconds.
        /// </summary>
        private int songTime;
        /// <summary>
        /// changed is true once the current branch has started its song, and clearing it makes the
        /// branch start a track on the next update. playingSwing stays set while the swing sound
        /// counts as still playing.
        /// </summary>
        public bool changed, playingSwing,teleportOn;


        public Sounds(Game game)
            : base(game)
        {
            // Registered at construction, so other components can fetch it from game.Services only
            // after this object exists.
            game.Services.AddService(typeof(SoundInterface), this);

            //music
            this.menuSong = game.Content.Load<Song>(@"Audio\music\menu04");
            this.chill1 = game.Content.Load<Song>(@"Audio\music\chillybilly_5");
            this.super = game.Content.Load<Song>(@"Audio\music\super");
            this.warning = game.Content.Load<Song>(@"Audio\music\warning_8");
            this.combat = game.Content.Load<Song>(@"Audio\music\combat");
            this.win = game.Content.Load<Song>(@"Audio\music\funny_slinga");
            this.currentSong = game.Content.Load<Song>(@"Audio\music\menu04");
            this.happyMode = game.Content.Load<Song>(@"Audio\music\happy_dance_4");
            this.loadingSong = game.Content.Load<Song>(@"Audio\music\shitbreak");
            
            //sound effects
            this.blastNuke = game.Content.Load<SoundEffect>(@"Audio\blast_nuke");
            this.blastPoisonBomb = game.Content.Load<SoundEffect>(@"Audio\blast_poison_bomb");
            this.boost = game.Content.Load<SoundEffect>(@"Audio\boost2");
            this.bossSpit = game.Content.Load<SoundEffect>(@"Audio\boss_spit3");
            this.bossCharge = game.Content.Load<SoundEffect>(@"Audio\boss_charge");
            this.bossGethit = game.Content.Load<SoundEffect>(@"Audio\boss_gethit");
            this.charge = game.Content.Load<SoundEffect>(@"Audio\charge");
            this.gethitElectric = game.Content.Load<SoundEffect>(@"Audio\gethit_electric");
            this.gethitPoison = game.Content.Load<SoundEffect>(@"Audio\gethit_physical");
            this.gethitPhysical = game.Content.Load<SoundEffect>(@"Audio\gethit_physical");
            this.gethitRadiation = game.Content.Load<SoundEffect>(@"Audio\gethit_radiation");
            this.heal = game.Content.Load<SoundEffect>(@"Audio\heal");
            this.jolt = game.Content.Load<SoundEffect>(@"Audio\jolt2");
            this.juice = game.Content.Load<SoundEffect>(@"Audio\juice");
            this.jumpPhysical = game.Content.Load<SoundEffect>(@"Audio\jump_physical");
            this.jumpElectric = game.Content.Load<SoundEffect>(@"Audio\jump_electric");
            this.jumpPoison = game.Content.Load<SoundEffect>(@"Audio\jump_poison");
            this.poisonAmmo = game.Content.Load<SoundEffect>(@"Audio\poison_ammo");
            this.piercingAmmo = game.Content.Load<SoundEffect>(@"Audio\piercing_ammo");
            this.stunAmmo = game.Content.Load<SoundEffect>(@"Audio\stun_ammo");
            this.swing = game.Content.Load<SoundEffect>(@"Audio\hit07");
            this.spikeAttack = game.Content.Load<SoundEffect>(@"Audio\spikeattack2");
            this.buildTower = game.Content.Load<SoundEffect>(@"Audio\buildtower");
            this.throwGrenade = game.Content.Load<SoundEffect>(@"Audio\throw");
            this.radiationShot = game.Content.Load<SoundEffect>(@"Audio\radiation_shot_03");
            this.throwPoisonBomb = game.Content.Load<SoundEffect>(@"Audio\throw_poison_bomb");
            this.bonusCoin = game.Content.Load<SoundEffect>(@"Audio\bonus_coin04");
            this.bonusMedPack = game.Content.Load<SoundEffect>(@"Audio\bonus_coin04");
            this.bonusEnergy = game.Content.Load<SoundEffect>(@"Audio\bonus_coin04");
            this.menuMove = game.Content.Load<SoundEffect>(@"Audio\menu_select03");
            this.menuForward = game.Content.Load<SoundEffect>(@"Audio\bonus_coin04");
            this.menuBack = game.Content.Load<SoundEffect>(@"Audio\heal");
            this.questAppears = game.Content.Load<SoundEffect>(@"Audio\quest_gained");
            this.levelUpSound = game.Content.Load<SoundEffect>(@"Audio\levelup06");
            this.teleportSound = game.Content.Load<SoundEffect>(@"Audio\teleport_on");
            this.dash = game.Content.Load<SoundEffect>(@"Audio\jolt3");
            this.suck = game.Content.Load<SoundEffect>(@"Audio\suck");
            this.questComplete = game.Content.Load<SoundEffect>(@"Audio\Whip");

            // Applies the starting volume of 0.5 before any song plays.
            MediaPlayer.Volume = musicVolume;
        }

        /// <summary>
        /// Lets code holding only the interface reach this instance and its public fields.
        /// </summary>
        Sounds SoundInterface.GetSounds
        {
            get { return this; }
        }

        public override void Update(GameTime gameTime)
        {
            if (state == 1)
            {
                songTime += 1;
                // The division is integer, so with a 125.4-second song the check first passes when
                // songTime reaches 7560, which is 126 seconds' worth of updates.
                if((songTime/60) > (float)currentSong.Duration.TotalSeconds)
                {
                    menuNumber += 1;
                    changed = false;
                }
                if (menuNumber == 1 && changed == false)
                {
                    songTime = 0;
                    MediaPlayer.Stop(); 
                    currentSong = menuSong;
                    MediaPlayer.Play(currentSong);
                    changed = true;
                    MediaPlayer.IsRepeating = true;
                }

                // Past 1 the number drops to 0. songTime is not reset, so the next update still
                // finds it past the song's length, raises the number back to 1 and restarts the
                // menu song.
                if (menuNumber > 1)
                {
                    menuNumber = 0;
                    changed = false;
                }
            }

            else if (state == 10)
            {
                // The loading song has no timer: it starts once on entering state 10 and repeats
                // until the state changes.
                if (changed == false)
                {
                    songTime = 0;
                    MediaPlayer.Stop();
                    currentSong = loadingSong;
                    MediaPlayer.Play(currentSong);
                    changed = true;
                    MediaPlayer.IsRepeating = true;
                }
            }
            else if (state == 2)
            {
                songTime += 1;
                if ((songTime / 60) > (float)currentSong.Duration.TotalSeconds)
                {
                    songNumber += 1;
                    changed = false;
                }
                // Tracks 1 to 3 play once each without repeating, and the timer check above moves
                // to the next one when a track ends.
                if (songNumber == 1 && changed == false)
                {
                    songTime = 0;
                    MediaPlayer.Stop();
                    currentSong = chill1;
                    MediaPlayer.Play(currentSong);
                    changed = true;
                    MediaPlayer.IsRepeating = false;
                }
                else if (songNumber == 2 && changed == false)
                {
                    songTime = 0;
                    MediaPlayer.Stop();
                    currentSong = super;
                    MediaPlayer.Play(currentSong);
                    changed = true;
                    MediaPlayer.IsRepeating = false;
                }
                else if (songNumber == 3 && changed == false)
                {
                    songTime = 0;
                    MediaPlayer.Stop();
                    currentSong = warning;
                    MediaPlayer.Play(currentSong);
                    changed = true;
                    MediaPlayer.IsRepeating = false;
                }

                // After track 3 the number wraps to 1 in the same update; songTime still exceeds
                // the finished song's length, so the next update's check raises it again, to 2.
                if (songNumber > 3)
                {
                    songNumber = 1;
                    changed = false;
                }

            }

            else if (state == 3)
            {
               songTime += 1;
               if ((songTime / 60) > (float)currentSong.Duration.TotalSeconds)
                {
                    combatNumber += 1;
                    changed = false;
                }
                if (combatNumber == 1 && changed == false)
                {
                    songTime = 0;
                    MediaPlayer.Stop();
                    currentSong = combat;
                    MediaPlayer.Play(currentSong);
                    changed = true;
                    MediaPlayer.IsRepeating = true;
                }
                // This wraps the same way as the menu branch: 2 becomes 0, then the next update's
                // timer check brings it back to 1 and restarts the combat song.
                if (combatNumber > 1)
                {
                    combatNumber = 0;
                    changed = false;
                }
            }

            else if(state == 4)
            {
                songTime += 1;
                // The != 2 guard stops the advance once track 2 is reached, so the first song
                // plays once and the second then repeats with no further change.
                if ((songTime / 60) > (float)currentSong.Duration.TotalSeconds && happyChillNumber != 2)
                {
                    happyChillNumber += 1;
                    changed = false;
                }
                if (happyChillNumber == 1 && changed == false)
                {
                    songTime = 0;
                    MediaPlayer.Stop();
                    currentSong = win;
                    MediaPlayer.Play(currentSong);
                    changed = true;
                    MediaPlayer.IsRepeating = false;
                }
                else if (happyChillNumber == 2 && changed == false)
                {
                    songTime = 0;
                    MediaPlayer.Stop();
                    currentSong = happyMode;
                    MediaPlayer.Play(currentSong);
                    changed = true;
                    MediaPlayer.IsRepeating = true;
                }
                if (happyChillNumber > 2)
                {
                    happyChillNumber = 1;
                    changed = false;
                }
            }

            // swingTimer only grows while a swing is marked as playing; once it exceeds the
            // effect's length the flag clears and PlaySwing may start another.
            // ElapsedGameTime.Milliseconds is only the millisecond part of the elapsed span.
            if (playingSwing == true)
                swingTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (swingTimer > swing.Duration.TotalMilliseconds)
            {
                playingSwing = false;
                swingTimer = 0;
            }
            base.Update(gameTime);
        }

        public void SetMusic(int state)
        {
            // Clearing changed makes the new state's branch start its song on the next Update;
            // track numbers and songTime keep their old values.
            this.changed = false;
            this.state = state;
        }

        public void SetMusicVolume(float volume)
        {
            MediaPlayer.IsMuted = false;
            // The argument is a change, not a level: 0.5 plus 0.1 gives 0.6, and 0.95 plus 0.1
            // clamps to 1. Any call also unmutes.
            musicVolume += volume;
            musicVolume = MathHelper.Clamp(musicVolume, 0, 1);
            MediaPlayer.Volume = musicVolume;
        }

        public void MuteMusic()
        {
            // Toggles the mute flag and leaves the volume as set.
            if (!MediaPlayer.IsMuted)
                MediaPlayer.IsMuted = true;
            else MediaPlayer.IsMuted = false;
        }
        public void PlaySwing()
        {
            // Calls are ignored while a swing is marked as playing, so repeated calls within one
            // swing's length produce a single sound; pitch and pan are 0.
            if (playingSwing == false)
            {
                swing.Play(soundEffectVolume,0,0);
                playingSwing = true;
            }
        }
    }
}
