using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Infected.Tests
{
    // Jobs 11-15 and 20 (play on the first level), one and two players, and issues 4, 6 and 7.
    // Weapon steps for StartGame: 0 Physical, 1 Electric, 2 Poison, 3 Radiation.
    public class PlayTests
    {
        const PlayerIndex One = PlayerIndex.One;
        const PlayerIndex Two = PlayerIndex.Two;

        // Job 11 with one player (radiation), and issue 4: the double jump and the shooting
        // states end when their clips do.
        [Fact]
        public void OnePlayerWalksJumpsDoubleJumpsShootsShowsItsNameAndZoomsOut()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(3);
                Player player = run.Service<PlayerManagerInterface>().GetPlayers[0];
                Camera camera = run.Service<CameraInterface>().GetCamera;
                WeaponManager weapons = run.Service<WeaponManagerInterface>().GetWeaponManager;

                float x = player.position.X;
                run.Pads.Set(One, Buttons.LeftThumbstickRight, true);
                yield return () => player.position.X > x + 10;
                run.Pads.Set(One, Buttons.LeftThumbstickRight, false);

                // Y grows upward. Top starts at ground, so only a rise raises it.
                float ground = player.position.Y, top = ground;
                run.Pads.Set(One, Buttons.A, true);
                yield return () => player.jumping && player.inAir;
                run.Pads.Set(One, Buttons.A, false);
                yield return () => player.readyForDoubleJump;
                run.Pads.Set(One, Buttons.LeftShoulder, true);
                yield return () => player.doubleJump;
                run.Pads.Set(One, Buttons.LeftShoulder, false);
                // The double jump lasts its clip; then the player falls and lands.
                yield return () =>
                {
                    // The peak is passed before the landing that ends the wait, so the highest
                    // point of every frame is kept.
                    top = Math.Max(top, player.position.Y);
                    return !player.doubleJump && !player.inAir;
                };
                Assert.True(top > ground + 20, "the double jump rose from " + ground + " to " + top);
                // The player lands back on the same floor, to one decimal place.
                Assert.Equal(ground, player.position.Y, 1);

                // A later jump (past a clip's length of jumping in all) runs its clip on, not
                // restarted every frame (issue 19); the bacteria are sent away so none bites.
                SendAway(run.Service<EnemyManagerInterface>().GetEnemyBacList);
                // The jump must start from a state with no hit and no clip running, so its clip is
                // the one measured.
                yield return () => !player.gettinghit && !player.playinganimation;
                run.Pads.Set(One, Buttons.A, true);
                yield return () => player.jumping;
                run.Pads.Set(One, Buttons.A, false);
                double clipTime = 0;
                yield return () =>
                {
                    if (player.jumping)
                        clipTime = Math.Max(clipTime, player.animationPlayer.CurrentTime.TotalSeconds);
                    return !player.inAir;
                };
                Assert.True(clipTime > 0.5, "the jump's clip stayed at " + clipTime + " s");

                // The right stick shoots the way it points (up), in state 4.
                run.Pads.Set(One, Buttons.RightThumbstickUp, true);
                Bullet bullet = null;
                // The assignment inside the wait keeps the bullet found on the frame the wait
                // ends. Player one's bullets have playerNumber 1.
                yield return () => (bullet = weapons.playerBullets.FirstOrDefault(b => b.active && b.playerNumber == 1)) != null;
                float bulletY = bullet.getBoundingSphere().Center.Y;
                // The wait also ends if the bullet dies first, so it cannot hang on a short-lived
                // bullet. The assertion after it tells a bullet that rose apart from one that
                // died.
                yield return () => !bullet.active || bullet.getBoundingSphere().Center.Y > bulletY + 5;
                Assert.True(bullet.getBoundingSphere().Center.Y > bulletY + 5, "the bullet stayed at " + bulletY);
                Assert.True(player.attacking);
                run.Pads.Set(One, Buttons.RightThumbstickUp, false);
                // Shooting (attacking) lasts its clip after the stick is let go.
                yield return () => !player.attacking;

                // The name shows above the player in its colour while RT has it on.
                Assert.False(player.showName);
                // The first press of RT turns the name on and the second turns it off.
                yield return run.Press(One, Buttons.RightTrigger);
                Assert.True(player.showName);
                // The name is looked for 15 times sizeBonus above the player, in a 120-pixel
                // square around that point.
                Vector3 nameAt = player.position + new Vector3(0, 15 * player.sizeBonus, 0);
                yield return () => CountPixels(run, nameAt, 60, c => Near(c, Values.playerColors[0])) > 10;
                yield return run.Press(One, Buttons.RightTrigger);
                Assert.False(player.showName);

                // RB zooms the camera out (one player only); the start zoom-out is over first.
                yield return () => camera.cameraPosition.Z < 110;
                run.Pads.Set(One, Buttons.RightShoulder, true);
                yield return () => camera.cameraPosition.Z > 250;
                run.Pads.Set(One, Buttons.RightShoulder, false);
                yield return () => camera.cameraPosition.Z < 110;
            }
        }

        // Job 12 with two players: bacteria bite them; their melee (physical, electric) cures
        // bacteria, which turn friendly and give XP to every player and points to the curer.
        [Fact]
        public void BacteriaBiteTwoPlayersWhoseMeleeCuresThemForXpAndPoints()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0, 1);
                List<Player> players = run.Service<PlayerManagerInterface>().GetPlayers;
                List<EnemyBacteria> bacteria = run.Service<EnemyManagerInterface>().GetEnemyBacList;
                Player first = players[0], second = players[1];

                // Both players are bitten first, so bacteria are within reach of their melee.
                yield return () => first.health < first.maxHealth && second.health < second.maxHealth;

                run.Pads.Set(One, Buttons.RightThumbstickLeft, true);
                run.Pads.Set(Two, Buttons.RightThumbstickRight, true);
                yield return () => first.convertedCount > 0 && second.convertedCount > 0;
                run.Pads.Set(One, Buttons.RightThumbstickLeft, false);
                run.Pads.Set(Two, Buttons.RightThumbstickRight, false);

                Assert.True(bacteria.Count(b => !b.infected) >= 2);
                // Each cure is worth at least 5 points to the curer.
                Assert.True(first.points >= 5 * first.convertedCount && second.points >= 5 * second.convertedCount,
                    "points " + first.points + ", " + second.points);
                // Each cure gives every player 5 XP in its own element.
                Assert.True(first.xpPhysical > 0 || first.levelPhysical > 0, "physical XP " + first.xpPhysical);
                Assert.True(second.xpElectric > 0 || second.levelElectric > 0, "electric XP " + second.xpElectric);
                // XP goes to each player's own element only. Player one never gains electric XP
                // and player two never gains physical, so the sum is zero.
                Assert.Equal(0, first.xpElectric + second.xpPhysical);
            }
        }

        // Job 12's rule: damage is per element, against the bacterium's protection in it.
        [Fact]
        public void ABacteriumProtectedAgainstPhysicalResistsThatMeleeButNotPoison()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0, 2);
                List<Player> players = run.Service<PlayerManagerInterface>().GetPlayers;
                List<EnemyBacteria> bacteria = run.Service<EnemyManagerInterface>().GetEnemyBacList;
                EnemyBacteria armoured = bacteria[0];
                SendAway(bacteria, armoured);
                // A bacterium re-infected after physical cures raises protectionPhysical
                // (RaiseLevelPhysical); this much is more than a new player's melee.
                armoured.protectionPhysical = 100;
                armoured.position = players[0].position + new Vector3(0, 3, 0);

                run.Pads.Set(One, Buttons.RightThumbstickLeft, true);
                yield return () => Shows(run, "RESISTED!");
                run.Pads.Set(One, Buttons.RightThumbstickLeft, false);
                // Full health shows the resisted hits did no damage.
                Assert.Equal(armoured.maxHealth, armoured.health);

                run.Pads.Set(Two, Buttons.RightThumbstickLeft, true);
                // Player two's poison either hurts the bacterium or cures it, and either ends the
                // wait.
                yield return () => armoured.health < armoured.maxHealth || !armoured.infected;
                run.Pads.Set(Two, Buttons.RightThumbstickLeft, false);
            }
        }

        // Job 12's other bites: a poison bacterium near a player spits at it, a radiation one
        // far above it drops acid on it.
        [Fact]
        public void APoisonBacteriumSpitsAndARadiationBacteriumDropsAcidOnThePlayer()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0);
                Player player = run.Service<PlayerManagerInterface>().GetPlayers[0];
                List<EnemyBacteria> bacteria = run.Service<EnemyManagerInterface>().GetEnemyBacList;
                CollisionDetection collision = run.Service<CollisionDetectionInterface>().GetCollisionDetection;
                EnemyBacteria spitter = bacteria[0], dropper = bacteria[1];
                SendAway(bacteria, spitter, dropper);
                // Both wait at (-150, 100), clear of the player, while it walks. Their places are
                // set once it stands.
                spitter.position = dropper.position = new Vector3(-150, 100, 0);

                // The player walks to x = 50, where nothing stands above the floor up to y = 170.
                run.Pads.Set(One, Buttons.LeftThumbstickRight, true);
                yield return () => player.position.X >= 50;
                run.Pads.Set(One, Buttons.LeftThumbstickRight, false);
                yield return run.Frames(10);

                // The types RaiseLevel gives bacteria infected again after poison and radiation.
                spitter.type = 3;
                dropper.type = 4;
                // The spitter stays within EnemyManager's spit range (60) and spits; the dropper is
                // beyond its attack range (100), so it drops acid, and stunned, so it stays put.
                spitter.position = player.position + new Vector3(-40, 4, 0);
                // The dropper is 105 above, just beyond the attack range of 100.
                dropper.position = player.position + new Vector3(0, 105, 0);
                dropper.stunnedTimer = 0;
                dropper.stunned = true;
                int health = player.health;

                yield return () => collision.bacteriaSpitList.Any(s => s.active) && collision.acidList.Any(a => a.active);
                // Each hit shows as a damage number: red for spit, yellow-green for acid.
                bool spat = false, burnt = false;
                yield return () =>
                {
                    spat |= Items(run).Any(i => i.lifetime > 1 && i.color == Values.damageColors[4]);
                    burnt |= Items(run).Any(i => i.lifetime > 1 && i.color == Color.YellowGreen);
                    return spat && burnt;
                };
                Assert.True(player.health < health);
            }
        }

        // Job 13: XP in an element raises its level by the GainLevel table, unlocks that level's
        // ability and shows the level-up and ability-gained bubbles.
        [Fact]
        public void XpRaisesALevelByTheGainLevelTableUnlocksItsAbilityAndShowsBubbles()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0);
                Player player = run.Service<PlayerManagerInterface>().GetPlayers[0];
                List<DingBubble> bubbles = GameRun.Field<List<DingBubble>>(run.Component<GameManager>(), "dingBubbleList");
                int maxHealth = player.maxHealth, melee = player.meleeDamage, ability = player.abilityDamage;

                // XP for a level, as GameManager's V key gives it in a frame.
                player.xpPhysical += (int)player.xpNextLvl;
                yield return () => player.levelPhysical == 1;
                int[] gain = GainLevel.physicalLevel1to4;
                // The table is read as follows: entries 0 and 1 bound the health gained, 2 and 3
                // the melee damage gained, and entry 6 is the fixed ability damage gained.
                Assert.InRange(player.maxHealth - maxHealth, gain[0], gain[1]);
                Assert.InRange(player.meleeDamage - melee, gain[2], gain[3]);
                Assert.Equal(ability + gain[6], player.abilityDamage);
                // The level takes all the XP given, so exactly one level's worth was added.
                Assert.Equal(0, player.xpPhysical);
                Assert.Equal(new[] { "charge" }, player.abilityList);
                yield return () => bubbles.Any(b => b.active && b.type == 1 && b.player == player);
                yield return () => bubbles.Any(b => b.active && b.type == 5 && b.startTime < 1 && b.player == player);

                // Another element (N key): its own level, ability and bubble.
                player.xpElectric += (int)player.xpNextLvl;
                yield return () => player.levelElectric == 1;
                Assert.Equal(new[] { "charge", "jolt" }, player.abilityList);
                yield return () => bubbles.Any(b => b.active && b.type == 2 && b.player == player);
            }
        }

        // Job 14 and issue 6: the D-pad selects, X uses the charge (it moves the player and hurts
        // the bacterium it runs into), LT uses the heal (it heals by the ability damage).
        [Fact]
        public void TheDPadSelectsAbilitiesAndXOrLTUseThemChargeHitsABacteriumHealHeals()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0);
                Player player = run.Service<PlayerManagerInterface>().GetPlayers[0];
                List<EnemyBacteria> bacteria = run.Service<EnemyManagerInterface>().GetEnemyBacList;

                // A physical level (V key) unlocks the charge, four electric ones (N) jolt and heal.
                player.xpPhysical += (int)player.xpNextLvl;
                yield return () => player.levelPhysical == 1;
                yield return GainLevels(player, xp => player.xpElectric += xp, () => player.levelElectric, 4);
                Assert.Equal(new[] { "charge", "jolt", "heal" }, player.abilityList);
                // Unlocking abilities leaves the selection on the first.
                Assert.Equal(0, player.currentAbility);

                // The charge runs the way the player faces (left at the start).
                EnemyBacteria target = bacteria[0];
                SendAway(bacteria, target);
                // The target is 20 to the left, the way the player faces at the start.
                target.position = player.position + new Vector3(-20, 3, 0);
                float x = player.position.X;
                int power = player.power;
                run.Pads.Set(One, Buttons.X, true);
                yield return () => player.charge;
                run.Pads.Set(One, Buttons.X, false);
                Assert.True(player.ability && player.abilityID == 3 && player.chargeID == 2);
                // The allowance of one covers power regained during the frame of the press.
                Assert.InRange(player.power, power - player.grenadeCost, power - player.grenadeCost + 1);
                bool charged = false;
                // The target counts as charged once gotCharged has been seen on any frame, even if
                // it is set only briefly.
                yield return () => (charged |= target.gotCharged) && player.chargeID == 3;
                Assert.True(target.health < target.maxHealth || target.dying || !target.infected);
                Assert.True(player.position.X < x, "the charge left the player at " + player.position.X);
                yield return () => !player.charge && !player.ability;

                // From the charge, two steps right reach the heal.
                yield return run.Press(One, Buttons.DPadRight);
                yield return run.Press(One, Buttons.DPadRight);
                Assert.Equal("heal", player.abilityList[player.currentAbility]);
                Assert.True(Shows(run, "HEAL"));

                // A hurt player heals by the ability damage.
                player.health = player.maxHealth / 2;
                int health = player.health;
                run.Pads.Set(One, Buttons.LeftTrigger, true);
                yield return () => player.supporting;
                run.Pads.Set(One, Buttons.LeftTrigger, false);
                Assert.True(player.ability && player.abilityID == 1);
                // The heal cannot raise health past maxHealth.
                Assert.Equal(Math.Min(health + player.abilityDamage, player.maxHealth), player.health);
            }
        }

        // Issue 6: each other ability, selected and used with X, does its part: the ammo that
        // the shooting reads, the thrown bombs and nuke, jolt and the dashes (which move the
        // player and take their power), juice (heals over time), boost (full power and speed),
        // spikeball (rolls on power until X again) and berserk (grows the player).
        [Fact]
        public void EachAbilityUsedWithXDoesItsPart()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0);
                Player player = run.Service<PlayerManagerInterface>().GetPlayers[0];
                WeaponManager weapons = run.Service<WeaponManagerInterface>().GetWeaponManager;
                SendAway(run.Service<EnemyManagerInterface>().GetEnemyBacList);
                int power = 0;

                IEnumerable<object> Use(string ability)
                {
                    // The list holds only this ability, so it is the one selected. Power is filled
                    // and recorded just before X, to measure the cost.
                    player.abilityList.Clear();
                    player.abilityList.Add(ability);
                    player.currentAbility = 0;
                    player.power = player.maxPower;
                    power = player.power;
                    yield return run.Press(One, Buttons.X);
                }

                foreach (string ammo in new[] { "stun ammo", "poison ammo", "piercing ammo" })
                {
                    yield return Use(ammo);
                    Assert.Equal(new[] { ammo == "stun ammo", ammo == "poison ammo", ammo == "piercing ammo" },
                        new[] { player.stunammo, player.poisonammo, player.piercingammo });
                    Assert.InRange(player.power, power - player.grenadeCost, power - player.grenadeCost + 1);
                }
                // Outside radiation the D-pad passes over ammo: with nothing else in the list it
                // stays put (issue 19; it spun for ever, so the process is ended if it hangs).
                using (new System.Threading.Timer(_ => { Console.Error.WriteLine("the ability scroll hung"); Environment.Exit(1); }, null, 30000, -1))
                {
                    yield return run.Press(One, Buttons.DPadRight);
                    yield return run.Press(One, Buttons.DPadLeft);
                }
                // With one ability in the list, both steps leave the selection where it was.
                Assert.Equal(0, player.currentAbility);

                foreach ((string bomb, int type) in new[] { ("poison bomb", 1), ("stun bomb", 2), ("nuke", 4) })
                {
                    yield return Use(bomb);
                    Assert.True(weapons.grenades.Any(g => g.active && g.grenadeType == type && g.playerNumber == 1), bomb);
                    // The lower bound is 0 because the nuke's cost can take all the power. The
                    // allowance of one covers power regained during the frame of the press.
                    Assert.InRange(player.power, 0, power - (bomb == "nuke" ? player.nukeCost : player.grenadeCost) + 1);
                    // Each bomb must be gone before the next is thrown, so the next round's Any
                    // sees only the new one.
                    yield return () => !weapons.grenades.Any(g => g.active) && !player.throwGrenade;
                }

                Vector3 start = player.position;
                yield return Use("jolt");
                yield return () => !player.jolt;
                Assert.True(Math.Abs(player.position.X - start.X) >= 10, "jolt left the player at " + player.position.X);

                run.Pads.Set(One, Buttons.LeftThumbstickLeft, true);
                foreach ((string dash, int cost) in new[] { ("dash", 20), ("toxic dash", 40) })
                {
                    // Each dash starts from the same place.
                    player.position = start;
                    // The dash may be over by the time the press is released on a busy machine:
                    // the power it took shows that it ran (Player.Update takes it 0.1 s into a dash).
                    yield return Use(dash);
                    yield return () => !player.dash && !player.toxicDash;
                    // The allowance of two either side covers power regained during the dash. The
                    // cost is 20 for the dash and 40 for the toxic dash.
                    Assert.InRange(player.power, power - cost - 2, power - cost + 2);
                }
                run.Pads.Set(One, Buttons.LeftThumbstickLeft, false);

                player.health = player.maxHealth / 2;
                yield return Use("juice");
                Assert.True(player.juice && player.supporting);
                // A rise of more than 20 from half health shows healing over time.
                yield return () => player.health > player.maxHealth / 2 + 20;

                yield return Use("boost");
                // Power is dropped after the boost starts, so reaching 100 again shows the boost
                // refilling it.
                player.power = 10;
                yield return () => player.power == 100 && player.speed == 1.0f;

                yield return Use("spikeball");
                Assert.True(player.spikeBall && player.abilityID == 4);
                // A second X ends the spikeball.
                yield return run.Press(One, Buttons.X);
                Assert.False(player.spikeBall);

                float scale = player.baseScale;
                yield return Use("berserk");
                Assert.True(player.berserk);
                yield return () => player.baseScale > scale;
            }
        }

        // Issue 17: a bomb's burst hurts an infected teammate in it once, however many
        // bacteria there are (it was once per bacterium).
        [Fact]
        public void ABombBurstHurtsAnInfectedTeammateOnce()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0, 0);
                List<Player> players = run.Service<PlayerManagerInterface>().GetPlayers;
                WeaponManager weapons = run.Service<WeaponManagerInterface>().GetWeaponManager;
                SendAway(run.Service<EnemyManagerInterface>().GetEnemyBacList);
                Player thrower = players[0], infected = players[1];
                infected.isInfected = true;
                thrower.abilityList.Clear();
                thrower.abilityList.Add("poison bomb");
                thrower.currentAbility = 0;
                thrower.power = thrower.maxPower;
                run.Pads.Set(One, Buttons.X, true);
                WeaponGrenade grenade = null;
                yield return () => (grenade = weapons.grenades.FirstOrDefault(g => g.active)) != null;
                run.Pads.Set(One, Buttons.X, false);
                // The teammate keeps up with the bomb till it bursts.
                yield return () =>
                {
                    // The teammate is moved onto the grenade every frame until it bursts, so the
                    // burst is sure to cover it.
                    infected.position = grenade.position;
                    return !grenade.active;
                };
                // Ten more frames give any repeated hit time to land before health is read.
                yield return run.Frames(10);
                Assert.True(infected.isInfected);
                // Health started full and the bacteria are away, so exactly one poisonTowerDamage
                // means the burst hurt the teammate once.
                Assert.Equal(infected.maxHealth - thrower.poisonTowerDamage, infected.health);
            }
        }

        // Issue 6: frag grenades fly and burst into shrapnel that hurts the bacteria around,
        // again and again; with too little power the no-energy bubble shows instead.
        [Fact]
        public void FragGrenadesFlyAndBurstIntoShrapnelAmongBacteriaAndNoPowerShowsTheBubble()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(3);
                Player player = run.Service<PlayerManagerInterface>().GetPlayers[0];
                List<EnemyBacteria> bacteria = run.Service<EnemyManagerInterface>().GetEnemyBacList;
                WeaponManager weapons = run.Service<WeaponManagerInterface>().GetWeaponManager;
                List<DingBubble> bubbles = GameRun.Field<List<DingBubble>>(run.Component<GameManager>(), "dingBubbleList");

                // Four radiation levels (M key) unlock dash, then the grenade at level 3.
                yield return GainLevels(player, xp => player.xpRadiation += xp, () => player.levelRadiation, 4);
                // One step right from the first ability reaches the grenade.
                yield return run.Press(One, Buttons.DPadRight);
                Assert.Equal("grenade", player.abilityList[player.currentAbility]);

                // Twice (a burst must not leave the next grenade without shrapnel): three bacteria
                // ahead of the player, who faces left; the grenade flies at them and bursts. A cured
                // bacterium kept among them is spared (issue 17: the shrapnel infected it again).
                for (int round = 0; round < 2; round++)
                {
                    // Only an infected bacterium at full health is taken, so none hurt in the
                    // first round is picked again. Curing it by hand makes it the bacterium the
                    // shrapnel must spare.
                    EnemyBacteria cured = bacteria.First(b => b.infected && b.health == b.maxHealth);
                    cured.infected = false;
                    // Targets start at full health, so any damage the wait below sees comes from
                    // this round's grenade.
                    EnemyBacteria[] targets = bacteria.Where(b => b.infected && b.health == b.maxHealth).Take(3).ToArray();
                    SendAway(bacteria, targets.Append(cured).ToArray());
                    foreach (EnemyBacteria target in targets)
                        target.position = player.position + new Vector3(-25, 8, 0);
                    int power = player.power;
                    run.Pads.Set(One, Buttons.X, true);
                    WeaponGrenade grenade = null;
                    yield return () => (grenade = weapons.grenades.FirstOrDefault(g => g.active)) != null;
                    run.Pads.Set(One, Buttons.X, false);
                    Assert.True(player.throwGrenade && player.abilityID == 5);
                    Assert.Equal(3, grenade.grenadeType);
                    Assert.Equal(1, grenade.playerNumber);
                    Assert.InRange(player.power, power - player.grenadeCost, power - player.grenadeCost + 1);
                    // To holds the grenade's last position while it was active.
                    float from = grenade.position.X, to = from;
                    yield return () =>
                    {
                        // The cured bacterium is kept on the targets every frame, so it stays
                        // inside the burst and its shrapnel.
                        cured.position = targets[0].position;
                        if (grenade.active)
                            to = grenade.position.X;
                        return !grenade.active;
                    };
                    Assert.True(to < from - 3, "the grenade flew from " + from + " to " + to);
                    // The burst itself does no damage to bacteria: the shrapnel does.
                    yield return () => targets.Any(b => b.health < b.maxHealth || b.dying || !b.infected);
                    // Waiting for all shrapnel to be gone lets every piece reach the cured
                    // bacterium before it is checked. It also makes the second round start with no
                    // shrapnel left from the first.
                    yield return () => weapons.shrapnel.Count == 0;
                    Assert.True(!cured.infected && cured.health == cured.maxHealth, "the cured bacterium was hit");
                    yield return () => !player.throwGrenade;
                }

                // With no power, X cannot pay the grenade's cost.
                player.power = 0;
                yield return run.Press(One, Buttons.X);
                Assert.True(player.notEnoughEnergy || player.showingNoEnergyBubble);
                Assert.DoesNotContain(weapons.grenades, g => g.active);
                Assert.True(player.power < player.grenadeCost, "power " + player.power);
                yield return () => bubbles.Any(b => b.active && b.type == 7 && b.player == player);
            }
        }

        // Issue 6 and job 14: holding X builds the selected tower, which stands and fires.
        [Fact]
        public void HoldingXBuildsAPoisonTowerThatStandsAndFires()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(2);
                Player player = run.Service<PlayerManagerInterface>().GetPlayers[0];
                WeaponManager weapons = run.Service<WeaponManagerInterface>().GetWeaponManager;

                // Four poison levels (B key) unlock toxic dash, then the poison tower at level 3.
                yield return GainLevels(player, xp => player.xpPoison += xp, () => player.levelPoison, 4);
                yield return run.Press(One, Buttons.DPadRight);
                Assert.Equal("poison tower", player.abilityList[player.currentAbility]);

                // X is held only once power is full, so the tower's cost is measured from
                // maxPower.
                yield return () => player.power == player.maxPower;
                run.Pads.Set(One, Buttons.X, true);
                yield return () => player.ability && player.abilityID == 2 && player.towerLoadingValue > 0;
                TowerObject tower = null;
                yield return () => (tower = weapons.poisonTower.towers.FirstOrDefault(t => t.active)) != null;
                run.Pads.Set(One, Buttons.X, false);
                Assert.Equal(1, tower.playerNumber);
                // The tower costs 50, with one allowance for power regained.
                Assert.InRange(player.power, player.maxPower - 50, player.maxPower - 49);

                run.WaitSeconds = 3;
                // The tower's shots show up among the grenades, as type 1 for player 1.
                yield return () => weapons.grenades.Any(g => g.active && g.grenadeType == 1 && g.playerNumber == 1);
                Assert.True(tower.active);
            }
        }

        // Job 15: medpacks, energy and coins drop in and are picked up (the quest item, with
        // the secondary quest it gives, is in BossAndLevelTests' quest test).
        [Fact]
        public void PowerUpsDropInAndArePickedUp()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0);
                Player player = run.Service<PlayerManagerInterface>().GetPlayers[0];
                CollisionDetection collision = run.Service<CollisionDetectionInterface>().GetCollisionDetection;
                PowerUps powerUps = collision.powerUps;
                // No bites while the drops come (every 4 s or so, of a random kind).
                SendAway(run.Service<EnemyManagerInterface>().GetEnemyBacList);
                Dictionary<PowerUp, float> appearedAt = new Dictionary<PowerUp, float>();
                Dictionary<PowerUp, string> texts = new Dictionary<PowerUp, string>
                {
                    { powerUps.medpack, "FULL HEALTH" }, { powerUps.energypack, "FULL ENERGY" },
                    { powerUps.coin, "+ 100 points" },
                };

                // They come at random, one every 4 s or so: each is caught as it comes.
                while (texts.Count > 0)
                {
                    PowerUp powerUp = null;
                    run.WaitSeconds = 120;
                    yield return () =>
                    {
                        // Every drop's height is recorded when first seen, including drops of
                        // kinds already caught.
                        foreach (PowerUp drop in powerUps.puList.Where(p => p.active && !appearedAt.ContainsKey(p)))
                            appearedAt[drop] = drop.position.Y;
                        // A drop of a kind already caught is no longer among the keys, so only a
                        // kind still awaited ends the wait.
                        return (powerUp = texts.Keys.FirstOrDefault(p => p.active)) != null;
                    };
                    // Each appears high up (100 or more) and falls, maybe a step or a few before the
                    // script first sees it; the player is put where it is and catches it.
                    Assert.True(appearedAt[powerUp] >= 99, "it appeared at height " + appearedAt[powerUp]);
                    Assert.True(powerUp.position.Y < appearedAt[powerUp] || powerUp.falling);
                    // Half health and 10 power leave room for the pickup's effect to show.
                    player.health = player.maxHealth / 2;
                    player.power = 10;
                    int points = player.points;
                    yield return () =>
                    {
                        // The player follows the drop only while it is active. After the pickup it
                        // stays put while the message is awaited.
                        if (powerUp.active)
                            player.position = powerUp.position;
                        return Shows(run, texts[powerUp]);
                    };
                    if (powerUp == powerUps.medpack)
                        Assert.Equal(player.maxHealth, player.health);
                    else if (powerUp == powerUps.energypack)
                        Assert.InRange(player.power, 99, 100);
                    else
                        Assert.True(points + 100 == player.points && player.coinsCollected > 0);
                    texts.Remove(powerUp);
                }
            }
        }

        // Job 20: the HUD follows play: health and energy, score, weapon levels, a damage number
        // at the bitten player, the low-health bubble and the boss bar.
        [Fact]
        public void TheHudShowsHealthEnergyScoreDamageNumbersLowHealthAndTheBossBar()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0);
                Player player = run.Service<PlayerManagerInterface>().GetPlayers[0];
                EnemyBoss boss = run.Service<EnemyManagerInterface>().GetEnemyBoss[0];
                GameManager hud = run.Component<GameManager>();
                List<DingBubble> bubbles = GameRun.Field<List<DingBubble>>(hud, "dingBubbleList");
                HudLiesOnScreen(run);

                // A bite: the health text and a red damage number over the player.
                Item number = null;
                yield return () => player.health < player.maxHealth
                    && (number = Items(run).FirstOrDefault(i => i.lifetime > 1 && i.color == Values.damageColors[4] && i.text.Length == 0)) != null;
                Assert.True(number.points > 0);
                yield return () => CountPixels(run, new Vector2(number.position.X + 5, number.position.Y + 8), 20, c => Near(c, Color.Red)) > 3;
                yield return () => Text(hud, "pStrHealthList") == player.health + " / " + player.maxHealth
                    && Text(hud, "pStrPowerList") == player.power + " / " + player.maxPower;

                // A cure scores.
                run.Pads.Set(One, Buttons.RightThumbstickLeft, true);
                yield return () => player.points > 0;
                run.Pads.Set(One, Buttons.RightThumbstickLeft, false);
                yield return () => Text(hud, "pStrScoreConvertList") == player.score.ToString();

                // A level shows in the physical box.
                player.xpPhysical += (int)player.xpNextLvl;
                yield return () => GameRun.Field<List<string>>(hud, "pStrPhysicalList")[0] == "1";

                // Low health brings up its bubble.
                player.health = player.maxHealth / 5;
                yield return () => bubbles.Any(b => b.active && b.type == 6 && b.player == player);

                // The boss bar, as GameManager's Space key hurts the boss.
                boss.Injure(50);
                // The bar leaves out the health above initialHealth. For example, with maxHealth
                // 1500, initialHealth 1000 and health 1450, it reads "BOSS  950 / 1000", with two
                // spaces after BOSS.
                yield return () => GameRun.Field<string>(hud, "strBossHealth")
                    == "BOSS  " + (boss.health - (boss.maxHealth - boss.initialHealth)) + " / " + boss.initialHealth;
            }
        }

        // Issue 13: each joined player's name, health, score, health and energy bars and weapon
        // level boxes, the quest progress and the boss bar lie inside the screen, as GameManager
        // lays them out on its player boxes; the texts are about as high as the names over the
        // players, and a name ends before the health begins.
        internal static void HudLiesOnScreen(GameRun run)
        {
            GameManager hud = run.Component<GameManager>();
            SpriteFont font = GameRun.Field<SpriteFont>(hud, "guiFont");
            float guiScale = GameRun.Field<float>(hud, "guiScale");
            float worldScale = GameRun.Field<float>(hud, "worldScale");
            float otherText = GameRun.Field<SpriteFont>(hud, "regenerationFont").LineSpacing * worldScale;

            void Inside(string what, Vector2 at, Vector2 size)
            {
                OnScreen(run, what, at, size);
            }
            Vector2 Text(string what, Vector2 at, string text, float scale)
            {
                Vector2 size = font.MeasureString(text) * scale;
                Inside(what + " '" + text + "'", at, size);
                // Each text must be between half and twice the line height of regenerationFont at
                // worldScale.
                Assert.InRange(size.Y, otherText / 2, otherText * 2);
                return size;
            }
            List<Vector2> Positions(string list)
            {
                return GameRun.Field<List<Vector2>>(hud, list);
            }

            List<Player> players = run.Service<PlayerManagerInterface>().GetPlayers;
            Vector2 bar = new Vector2(GameRun.Field<int>(hud, "barWidth"), GameRun.Field<int>(hud, "barHeight"));
            Vector2 powerBar = new Vector2(GameRun.Field<int>(hud, "barWidthPower") + 3, bar.Y);
            Rectangle weaponBox = GameRun.Field<Rectangle>(hud, "guiWeaponRect");
            // There are four player slots, and only joined players are checked.
            for (int i = 0; i < 4; i++)
            {
                if (!players[i].isPlaying)
                    continue;
                Vector2 name = Positions("playerNamePos")[i];
                Vector2 nameSize = Text("name", name, GameRun.Field<string[]>(hud, "playerNames")[i], guiScale * 1.1f);
                Vector2 health = Positions("playerHealthPos")[i];
                Text("health", health, GameRun.Field<List<System.Text.StringBuilder>>(hud, "pStrHealthList")[i].ToString(), guiScale * 1.1f);
                Assert.True(name.X + nameSize.X <= health.X, "the name runs into the health");
                // A six-digit sample score is measured.
                Text("score", Positions("playerLevelPos")[i], "123456", guiScale * 1.1f);
                Inside("health bar", Positions("guiHealthBarPos")[i], bar);
                Inside("energy bar", Positions("playerPowerPos")[i], powerBar);
                // Four weapon boxes 0.7 of a box apart, the current one 1.25 times as large, each
                // with its level number inside.
                Vector2 weapons = Positions("guiPos")[i] + GameRun.Field<Vector2>(hud, "guiWeaponPos");
                // Three boxes 0.7 of a width apart and a last one 1.25 times as large make the
                // row. For example, a width of 40 gives 40 × (2.1 + 1.25) = 134.
                Inside("weapon boxes", weapons, new Vector2(weaponBox.Width * (3 * 0.7f + 1.25f), weaponBox.Height * 1.25f));
                Vector2 level = GameRun.Field<Vector2>(hud, "guiLevelPos");
                // The level number is measured in the last box, 3 × 0.7 widths along, with a
                // two-digit sample.
                Vector2 number = Text("weapon level", weapons + new Vector2(weaponBox.Width * 3 * 0.7f, 0) + level, "10", guiScale * 1.3f);
                Assert.True(level.X + number.X <= weaponBox.Width * 1.25f && level.Y + number.Y <= weaponBox.Height * 1.25f, "the level number leaves its box");
            }

            // Quest progress: the count, a slash and the goal, placed as GameManager places them.
            foreach (string progress in new[] { "questPriProgPos", "questSecProgPos" })
            {
                Vector2 at = GameRun.Field<Vector2>(hud, progress);
                Vector2 count = Text("quest progress", at, "40", guiScale * 1.4f);
                // The goal spans the count at worldScale, the slash and the goal's own width.
                Inside("quest goal", at, new Vector2(font.MeasureString("40").X * worldScale + GameRun.Field<float>(hud, "slashLength") + count.X, count.Y));
            }

            // The boss bar, its text and the boss's name on its portrait.
            Vector2 bossBar = GameRun.Field<Vector2>(hud, "bossBarPos");
            Inside("boss bar", bossBar, new Vector2(GameRun.Field<int>(hud, "bossBarMaxLength"), GameRun.Field<int>(hud, "bossBarHeight")));
            // Text captures the font variable, so from here on the boss texts are measured with
            // playerScoreFont rather than guiFont.
            font = GameRun.Field<SpriteFont>(hud, "playerScoreFont");
            Text("boss health", bossBar + new Vector2(30, 5) * worldScale, "BOSS  1000 / 1000", worldScale * 1.1f);
            Text("boss name", GameRun.Field<Vector2>(hud, "levelNumberPos"), GameRun.Field<string>(hud, "bossName"), worldScale);
            Rectangle portrait = GameRun.Field<Rectangle>(hud, "guiBossRect");
            Inside("boss portrait", new Vector2(portrait.X, portrait.Y), new Vector2(portrait.Width, portrait.Height));
        }

        // Asserts that a box of this size at this point lies inside the screen.
        internal static void OnScreen(GameRun run, string what, Vector2 at, Vector2 size)
        {
            Rectangle screen = run.GraphicsDevice.Viewport.Bounds;
            // The position is cut to whole pixels while the size is rounded up, so a fractional
            // edge still counts.
            Assert.True(screen.Contains(new Rectangle((int)at.X, (int)at.Y, (int)Math.Ceiling(size.X), (int)Math.Ceiling(size.Y))),
                what + " at " + at + ", " + size + " in size, leaves the screen " + screen);
        }

        // Issue 7: each joined player is drawn, with the gear of its weapon. The test colours the
        // players' model cyan and the weapons' gear magenta (the placeholders are grey) and looks
        // for both around each player in the frame the game drew.
        [Fact]
        public void EachJoinedPlayerIsDrawnWithTheGearOfItsWeapon()
        {
            GameRun.Play(Script);

            IEnumerable<object> Script(GameRun run)
            {
                yield return run.StartGame(0, 3);
                List<Player> players = run.Service<PlayerManagerInterface>().GetPlayers;
                WeaponManager weapons = run.Service<WeaponManagerInterface>().GetWeaponManager;

                // Player 2 walks off to the right so that the two are apart.
                float x = players[1].position.X;
                run.Pads.Set(Two, Buttons.LeftThumbstickRight, true);
                yield return () => players[1].position.X > x + 40;
                run.Pads.Set(Two, Buttons.LeftThumbstickRight, false);

                Tint(GameRun.Field<Model>(players[0], "model"), new Vector4(0, 1, 1, 1));
                Tint(GameRun.Field<Model>(players[1], "model"), new Vector4(0, 1, 1, 1));
                Tint(weapons.weapon1Model, new Vector4(1, 0, 1, 1));
                Tint(weapons.ghostgun, new Vector4(1, 0, 1, 1));
                Tint(weapons.ghostbag, new Vector4(1, 0, 1, 1));
                // Lighting scales the tint's channels alike, so cyan keeps red near zero and green
                // close to blue, and magenta keeps green near zero and red close to blue. Grey,
                // with all three channels alike, fails both, since one channel must be under 8 and
                // another over 40.
                Func<Color, bool> body = c => c.R < 8 && c.G > 40 && Math.Abs(c.G - c.B) < 6;
                Func<Color, bool> gear = c => c.G < 8 && c.R > 40 && Math.Abs(c.R - c.B) < 6;

                run.WaitSeconds = 10;
                yield return () => players.Take(2).All(p =>
                {
                    // Each player's model is looked for in a 140-pixel square around a point 2
                    // above its position.
                    Vector3 middle = p.position + new Vector3(0, 2, 0);
                    return CountPixels(run, middle, 70, body) > 30 && CountPixels(run, middle, 70, gear) > 5;
                });
            }
        }

        static void Tint(Model model, Vector4 color)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Every effect on these models must have both parameters. The indexer is used
                    // as it is, with no check.
                    effect.Parameters["AmbientColor"].SetValue(color);
                    effect.Parameters["DiffuseColor"].SetValue(color);
                }
            }
        }

        // Gives the player an element's XP one level at a time up to toLevel (as GameManager's V/B/N/M
        // keys do), waiting for each level.
        static IEnumerable<object> GainLevels(Player player, Action<int> addXp, Func<int> level, int toLevel)
        {
            // The first step is one above the current level, so nothing is given if the player is
            // already at toLevel.
            for (int target = level() + 1; target <= toLevel; target++)
            {
                addXp((int)player.xpNextLvl);
                // A for loop has one variable for all its passes, so each step's target is copied
                // into its own local for the wait to compare against.
                int next = target;
                yield return () => level() == next;
            }
        }

        // Sends every bacterium but the given ones far below the floor, out of every player's
        // reach (EnemyManager's bacteria go for players within 100); wandering back up into the
        // stage takes them minutes.
        static void SendAway(List<EnemyBacteria> bacteria, params EnemyBacteria[] keep)
        {
            foreach (EnemyBacteria bacterium in bacteria)
            {
                if (!keep.Contains(bacterium))
                    bacterium.position = new Vector3(0, -2000, 0);
            }
        }

        static List<Item> Items(GameRun run)
        {
            return GameRun.Field<List<Item>>(run.Component<GameManager>(), "items");
        }

        // Whether GameManager has a message of this text on screen.
        static bool Shows(GameRun run, string text)
        {
            return Items(run).Any(i => i.lifetime > 1 && i.text.ToString() == text);
        }

        // Player 1's line of one of GameManager's HUD text lists.
        static string Text(GameManager hud, string list)
        {
            // Index 0 is player one's line.
            return GameRun.Field<List<System.Text.StringBuilder>>(hud, list)[0].ToString();
        }

        static bool Near(Color c, Color to)
        {
            // Each channel may differ by up to 11, to allow for shading and blending.
            return Math.Abs(c.R - to.R) < 12 && Math.Abs(c.G - to.G) < 12 && Math.Abs(c.B - to.B) < 12;
        }

        static int CountPixels(GameRun run, Vector3 world, int half, Func<Color, bool> match)
        {
            Camera camera = run.Service<CameraInterface>().GetCamera;
            // With an identity world matrix, this gives screen X and Y. Z is not used.
            Vector3 screen = run.GraphicsDevice.Viewport.Project(world, camera.projection, camera.view, Matrix.Identity);
            return CountPixels(run, new Vector2(screen.X, screen.Y), half, match);
        }

        // Counts the pixels around a point of the screen that match, in the frame the game has
        // drawn (the harness steps after all of the game's drawing).
        static int CountPixels(GameRun run, Vector2 at, int half, Func<Color, bool> match)
        {
            GraphicsDevice device = run.GraphicsDevice;
            // The square is clipped to the back buffer, so a point near the edge reads only pixels
            // that exist.
            Rectangle box = Rectangle.Intersect(new Rectangle((int)at.X - half, (int)at.Y - half, 2 * half, 2 * half),
                new Rectangle(0, 0, device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight));
            // A point wholly off screen leaves an empty box and counts nothing.
            if (box.Width <= 0 || box.Height <= 0)
                return 0;
            Color[] pixels = new Color[box.Width * box.Height];
            device.GetBackBufferData(box, pixels, 0, pixels.Length);
            return pixels.Count(match);
        }
    }
}
