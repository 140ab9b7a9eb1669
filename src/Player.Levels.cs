/*
 * Raises one of four element trees (physical, electric, poison, radiation) by one step. Each
 * RaiseLevel method picks a stat band from the tree's current level and adds random maxHealth,
 * meleeDamage and shotDamage gains from the matching GainLevel array, plus a flat abilityDamage
 * gain. It then refills health and grants any ability whose unlock level matches. Abilities that
 * need two trees are checked from both sides: whichever tree reaches the threshold second adds it,
 * after confirming abilityList does not already hold it. Every grant goes to both AddAbility and
 * gainedAbilitiesList, and none of these methods changes a level field, so the caller decides when
 * the level counter moves relative to the raise.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Infected
{
    public partial class Player
    { 
        /// <summary>
        /// Level value at which the physical, electric, poison and radiation methods grant their
        /// ultimate ability; being public and static, one change applies to every Player. The
        /// ultimate test is the last else-if of each ability chain, so a value equal to an earlier
        /// unlock level such as 3 or 9 would be matched by that earlier branch first and the
        /// ultimate would not be granted there.
        /// </summary>
        public static int ultimateWeaponAtLevel = 20;
        public static int displayNoEnergyBubble = 120;

        /// <summary>
        /// Returns 1 only for values strictly between 0 and 100, otherwise 0: GetLevel(50) gives 1,
        /// while GetLevel(0), GetLevel(-5) and GetLevel(100) all give 0.
        /// </summary>
        private int GetLevel(int i)
        {
            if (i > 0 && i < 100) return 1;
            else return 0;
        }

        /// <summary>
        /// Applies one physical level-up, choosing the band from the current levelPhysical, so with
        /// levelPhysical at 7 the physicalLevel5to9 table is used.
        /// </summary>
        private void RaiseLevelPhysical()
        {
            // The first band has no lower bound, so level 0 and any negative value also use the
            // 1to4 table, and the first raise from 0 draws from it.
            if (levelPhysical < 5)
            {
                // Each GainLevel array holds min/max pairs at indices 0-1 (health), 2-3 (melee)
                // and 4-5 (shot), plus a flat gain at 6. Random.Next excludes its upper bound, so
                // the +1 makes the max inclusive; a pair of 10 and 20 would call Next(10, 21) and
                // yield 10 through 20.
                maxHealth += random.Next(GainLevel.physicalLevel1to4[0], GainLevel.physicalLevel1to4[1] + 1);
                meleeDamage += random.Next(GainLevel.physicalLevel1to4[2], GainLevel.physicalLevel1to4[3] + 1);
                shotDamage += random.Next(GainLevel.physicalLevel1to4[4], GainLevel.physicalLevel1to4[5] + 1);
                // Unlike the three stats above, ability damage grows by a fixed amount with no
                // random roll.
                abilityDamage += GainLevel.physicalLevel1to4[6];
            }
            else if (levelPhysical > 4 && levelPhysical < 10)
            {
                maxHealth += random.Next(GainLevel.physicalLevel5to9[0], GainLevel.physicalLevel5to9[1] + 1);
                meleeDamage += random.Next(GainLevel.physicalLevel5to9[2], GainLevel.physicalLevel5to9[3] + 1);
                shotDamage += random.Next(GainLevel.physicalLevel5to9[4], GainLevel.physicalLevel5to9[5] + 1);
                abilityDamage += GainLevel.physicalLevel5to9[6];
            }
            else if (levelPhysical > 9 && levelPhysical < 15)
            {
                maxHealth += random.Next(GainLevel.physicalLevel10to14[0], GainLevel.physicalLevel10to14[1] + 1);
                meleeDamage += random.Next(GainLevel.physicalLevel10to14[2], GainLevel.physicalLevel10to14[3] + 1);
                shotDamage += random.Next(GainLevel.physicalLevel10to14[4], GainLevel.physicalLevel10to14[5] + 1);
                abilityDamage += GainLevel.physicalLevel10to14[6];
            }
            else if (levelPhysical > 14 && levelPhysical < 20)
            {
                maxHealth += random.Next(GainLevel.physicalLevel15to19[0], GainLevel.physicalLevel15to19[1] + 1);
                meleeDamage += random.Next(GainLevel.physicalLevel15to19[2], GainLevel.physicalLevel15to19[3] + 1);
                shotDamage += random.Next(GainLevel.physicalLevel15to19[4], GainLevel.physicalLevel15to19[5] + 1);
                abilityDamage += GainLevel.physicalLevel15to19[6];
            }
            else if (levelPhysical > 19 && levelPhysical < 25)
            {
                maxHealth += random.Next(GainLevel.physicalLevel20to24[0], GainLevel.physicalLevel20to24[1] + 1);
                meleeDamage += random.Next(GainLevel.physicalLevel20to24[2], GainLevel.physicalLevel20to24[3] + 1);
                shotDamage += random.Next(GainLevel.physicalLevel20to24[4], GainLevel.physicalLevel20to24[5] + 1);
                abilityDamage += GainLevel.physicalLevel20to24[6];
            }
            else if (levelPhysical > 24 && levelPhysical < 30)
            {
                maxHealth += random.Next(GainLevel.physicalLevel25to29[0], GainLevel.physicalLevel25to29[1] + 1);
                meleeDamage += random.Next(GainLevel.physicalLevel25to29[2], GainLevel.physicalLevel25to29[3] + 1);
                shotDamage += random.Next(GainLevel.physicalLevel25to29[4], GainLevel.physicalLevel25to29[5] + 1);
                abilityDamage += GainLevel.physicalLevel25to29[6];
            }
            else if (levelPhysical > 29)
            {
                // The top band is open-ended, so every level of 30 and above keeps drawing from
                // physicalLevel30.
                maxHealth += random.Next(GainLevel.physicalLevel30[0], GainLevel.physicalLevel30[1] + 1);
                meleeDamage += random.Next(GainLevel.physicalLevel30[2], GainLevel.physicalLevel30[3] + 1);
                shotDamage += random.Next(GainLevel.physicalLevel30[4], GainLevel.physicalLevel30[5] + 1);
                abilityDamage += GainLevel.physicalLevel30[6];
            }

            // Health is refilled to the new maximum after every raise, including the health gain
            // just rolled.
            health = maxHealth;

            // Level 0 grants the tree's starting ability, and the else branch keeps it from also
            // matching any unlock below.
            if (levelPhysical == 0)
            {
                AddAbility("charge");
                gainedAbilitiesList.Add("charge");
            }
            else
            {
                if (levelPhysical == 3)
                {
                    // Melee tower needs both physical and poison at 3; RaiseLevelPoison has the
                    // mirror check, and the Contains test stops a second grant when poison got
                    // there first.
                    if (levelPoison >= 3 && !abilityList.Contains("melee tower"))
                    {
                        AddAbility("melee tower");
                        gainedAbilitiesList.Add("melee tower");
                    }
                    // Spikeball depends only on this tree, so it is added without checking
                    // abilityList.
                    AddAbility("spikeball");
                    gainedAbilitiesList.Add("spikeball");
                }
                else if (levelPhysical == 6)
                {
                    // Piercing ammo pairs physical 6 with radiation 6; RaiseLevelRadiation holds
                    // the matching check for when radiation reaches 6 last.
                    if (levelRadiation >= 6 && !abilityList.Contains("piercing ammo"))
                    {
                        AddAbility("piercing ammo");
                        gainedAbilitiesList.Add("piercing ammo");
                    }
                }
                else if (levelPhysical == 9)
                {
                    AddAbility("berserk");
                    gainedAbilitiesList.Add("berserk");
                }
                else if (levelPhysical == Player.ultimateWeaponAtLevel)
                {
                    // Reached only when the level equals ultimateWeaponAtLevel and none of the
                    // earlier unlock levels matched.
                    AddAbility("ultimate phys");
                    gainedAbilitiesList.Add("ultimate phys");
                }
            }
        }

        /// <summary>
        /// Same band tables and flow as the physical method, using the electric tables and
        /// electric-specific unlocks at 3, 6, 9, 14 and the ultimate level.
        /// </summary>
        private void RaiseLevelElectric()
        {
            // As in the other trees, level 0 and below fall into the 1to4 band.
            if (levelElectric < 5)
            {
                maxHealth += random.Next(GainLevel.electricLevel1to4[0], GainLevel.electricLevel1to4[1] + 1);
                meleeDamage += random.Next(GainLevel.electricLevel1to4[2], GainLevel.electricLevel1to4[3] + 1);
                shotDamage += random.Next(GainLevel.electricLevel1to4[4], GainLevel.electricLevel1to4[5] + 1);
                abilityDamage += GainLevel.electricLevel1to4[6];
            }
            else if (levelElectric > 4 && levelElectric < 10)
            {
                maxHealth += random.Next(GainLevel.electricLevel5to9[0], GainLevel.electricLevel5to9[1] + 1);
                meleeDamage += random.Next(GainLevel.electricLevel5to9[2], GainLevel.electricLevel5to9[3] + 1);
                shotDamage += random.Next(GainLevel.electricLevel5to9[4], GainLevel.electricLevel5to9[5] + 1);
                abilityDamage += GainLevel.electricLevel5to9[6];
            }
            else if (levelElectric > 9 && levelElectric < 15)
            {
                maxHealth += random.Next(GainLevel.electricLevel10to14[0], GainLevel.electricLevel10to14[1] + 1);
                meleeDamage += random.Next(GainLevel.electricLevel10to14[2], GainLevel.electricLevel10to14[3] + 1);
                shotDamage += random.Next(GainLevel.electricLevel10to14[4], GainLevel.electricLevel10to14[5] + 1);
                abilityDamage += GainLevel.electricLevel10to14[6];
            }
            // This begins a second if-chain rather than continuing the one above. The bands still
            // do not overlap and together cover every integer, so exactly one table applies: a
            // level of 3 matches only the first chain, and 17 matches only this one.
            if (levelElectric > 14 && levelElectric < 20)
            {
                maxHealth += random.Next(GainLevel.electricLevel15to19[0], GainLevel.electricLevel15to19[1] + 1);
                meleeDamage += random.Next(GainLevel.electricLevel15to19[2], GainLevel.electricLevel15to19[3] + 1);
                shotDamage += random.Next(GainLevel.electricLevel15to19[4], GainLevel.electricLevel15to19[5] + 1);
                abilityDamage += GainLevel.electricLevel15to19[6];
            }
            else if (levelElectric > 19 && levelElectric < 25)
            {
                maxHealth += random.Next(GainLevel.electricLevel20to24[0], GainLevel.electricLevel20to24[1] + 1);
                meleeDamage += random.Next(GainLevel.electricLevel20to24[2], GainLevel.electricLevel20to24[3] + 1);
                shotDamage += random.Next(GainLevel.electricLevel20to24[4], GainLevel.electricLevel20to24[5] + 1);
                abilityDamage += GainLevel.electricLevel20to24[6];
            }
            else if (levelElectric > 24 && levelElectric < 30)
            {
                maxHealth += random.Next(GainLevel.electricLevel25to29[0], GainLevel.electricLevel25to29[1] + 1);
                meleeDamage += random.Next(GainLevel.electricLevel25to29[2], GainLevel.electricLevel25to29[3] + 1);
                shotDamage += random.Next(GainLevel.electricLevel25to29[4], GainLevel.electricLevel25to29[5] + 1);
                abilityDamage += GainLevel.electricLevel25to29[6];
            }
            else if (levelElectric > 29)
            {
                maxHealth += random.Next(GainLevel.electricLevel30[0], GainLevel.electricLevel30[1] + 1);
                meleeDamage += random.Next(GainLevel.electricLevel30[2], GainLevel.electricLevel30[3] + 1);
                shotDamage += random.Next(GainLevel.electricLevel30[4], GainLevel.electricLevel30[5] + 1);
                abilityDamage += GainLevel.electricLevel30[6];
            }

            // Refilled after the gains so the player leaves the level-up at full health.
            health = maxHealth;

            // Jolt is the electric starting ability, granted only when the level is 0.
            if (levelElectric == 0)
            {
                AddAbility("jolt");
                gainedAbilitiesList.Add("jolt"); 
            }
            else
            {
                if (levelElectric == 3)
                {
                    // At electric 3, two paired abilities may complete: stun tower with poison and
                    // stun bomb with radiation. Each is checked separately, so having both other
                    // trees at 3 grants both.
                    if (levelPoison >= 3 && !abilityList.Contains("stun tower"))
                    {
                        AddAbility("stun tower");
                        gainedAbilitiesList.Add("stun tower");
                    }
                    // Mirrors the stun bomb check in RaiseLevelRadiation, which handles the case
                    // where radiation reaches 3 after electric.
                    if (levelRadiation >= 3 && !abilityList.Contains("stun bomb"))
                    {
                        AddAbility("stun bomb");
                        gainedAbilitiesList.Add("stun bomb");
                    }
                    // Heal is electric-only and is granted after any paired abilities above.
                    AddAbility("heal");
                    gainedAbilitiesList.Add("heal");
                }
                else if (levelElectric == 6)
                {
                    // Stun ammo pairs electric 6 with radiation 6, and the Contains test keeps it
                    // from being added twice.
                    if (levelRadiation >= 6 && !abilityList.Contains("stun ammo"))
                    {
                        AddAbility("stun ammo");
                        gainedAbilitiesList.Add("stun ammo");
                    }
                }
                else if (levelElectric == 9)
                {
                    AddAbility("juice");
                    gainedAbilitiesList.Add("juice");
                }
                else if (levelElectric == 14)
                {
                    // Electric has one more single-tree unlock at 14 than physical, which has none
                    // between 9 and the ultimate.
                    AddAbility("boost");
                    gainedAbilitiesList.Add("boost");
                }
                else if (levelElectric == Player.ultimateWeaponAtLevel)
                {
                    AddAbility("ultimate elec");
                    gainedAbilitiesList.Add("ultimate elec");
                }
            }
        }

        /// <summary>
        /// Applies one poison level-up through the same band tables, health refill and unlock flow
        /// as the other trees.
        /// </summary>
        private void RaiseLevelPoison()
        {
            if (levelPoison < 5)
            {
                maxHealth += random.Next(GainLevel.poisonLevel1to4[0], GainLevel.poisonLevel1to4[1] + 1);
                meleeDamage += random.Next(GainLevel.poisonLevel1to4[2], GainLevel.poisonLevel1to4[3] + 1);
                shotDamage += random.Next(GainLevel.poisonLevel1to4[4], GainLevel.poisonLevel1to4[5] + 1);
                abilityDamage += GainLevel.poisonLevel1to4[6];
            }
            else if (levelPoison > 4 && levelPoison < 10)
            {
                maxHealth += random.Next(GainLevel.poisonLevel5to9[0], GainLevel.poisonLevel5to9[1] + 1);
                meleeDamage += random.Next(GainLevel.poisonLevel5to9[2], GainLevel.poisonLevel5to9[3] + 1);
                shotDamage += random.Next(GainLevel.poisonLevel5to9[4], GainLevel.poisonLevel5to9[5] + 1);
                abilityDamage += GainLevel.poisonLevel5to9[6];
            }
            else if (levelPoison > 9 && levelPoison < 15)
            {
                maxHealth += random.Next(GainLevel.poisonLevel10to14[0], GainLevel.poisonLevel10to14[1] + 1);
                meleeDamage += random.Next(GainLevel.poisonLevel10to14[2], GainLevel.poisonLevel10to14[3] + 1);
                shotDamage += random.Next(GainLevel.poisonLevel10to14[4], GainLevel.poisonLevel10to14[5] + 1);
                abilityDamage += GainLevel.poisonLevel10to14[6];
            }
            else if (levelPoison > 14 && levelPoison < 20)
            {
                maxHealth += random.Next(GainLevel.poisonLevel15to19[0], GainLevel.poisonLevel15to19[1] + 1);
                meleeDamage += random.Next(GainLevel.poisonLevel15to19[2], GainLevel.poisonLevel15to19[3] + 1);
                shotDamage += random.Next(GainLevel.poisonLevel15to19[4], GainLevel.poisonLevel15to19[5] + 1);
                abilityDamage += GainLevel.poisonLevel15to19[6];
            }
            else if (levelPoison > 19 && levelPoison < 25)
            {
                maxHealth += random.Next(GainLevel.poisonLevel20to24[0], GainLevel.poisonLevel20to24[1] + 1);
                meleeDamage += random.Next(GainLevel.poisonLevel20to24[2], GainLevel.poisonLevel20to24[3] + 1);
                shotDamage += random.Next(GainLevel.poisonLevel20to24[4], GainLevel.poisonLevel20to24[5] + 1);
                abilityDamage += GainLevel.poisonLevel20to24[6];
            }
            else if (levelPoison > 24 && levelPoison < 30)
            {
                maxHealth += random.Next(GainLevel.poisonLevel25to29[0], GainLevel.poisonLevel25to29[1] + 1);
                meleeDamage += random.Next(GainLevel.poisonLevel25to29[2], GainLevel.poisonLevel25to29[3] + 1);
                shotDamage += random.Next(GainLevel.poisonLevel25to29[4], GainLevel.poisonLevel25to29[5] + 1);
                abilityDamage += GainLevel.poisonLevel25to29[6];
            }
            else if (levelPoison > 29)
            {
                maxHealth += random.Next(GainLevel.poisonLevel30[0], GainLevel.poisonLevel30[1] + 1);
                meleeDamage += random.Next(GainLevel.poisonLevel30[2], GainLevel.poisonLevel30[3] + 1);
                shotDamage += random.Next(GainLevel.poisonLevel30[4], GainLevel.poisonLevel30[5] + 1);
                abilityDamage += GainLevel.poisonLevel30[6];
            }

            // Health goes back to full after the stat gains, as in the other trees.
            health = maxHealth;

            // Toxic dash is the poison starting ability, granted only when the level is 0.
            if (levelPoison == 0)
            {
                AddAbility("toxic dash");
                gainedAbilitiesList.Add("toxic dash");
            }
            else
            {
                if (levelPoison == 3)
                {
                    // Poison at 3 unlocks its own tower first, then completes each pairing with
                    // the other trees. For example, with electric and physical already at 3 and
                    // radiation at 1, this adds poison tower, stun tower and melee tower only.
                    AddAbility("poison tower");
                    gainedAbilitiesList.Add("poison tower");
                    // Stun tower pairs with electric 3, mirroring the check in RaiseLevelElectric.
                    if (levelElectric >= 3 && !abilityList.Contains("stun tower"))
                    {
                        AddAbility("stun tower");
                        gainedAbilitiesList.Add("stun tower");
                    }
                    // Radiation at 3 completes two separate pairings, splash tower here and poison
                    // bomb below, each guarded on its own.
                    if (levelRadiation >= 3 && !abilityList.Contains("splash tower"))
                    {
                        AddAbility("splash tower");
                        gainedAbilitiesList.Add("splash tower");
                    }
                    // Melee tower is the physical pairing, mirroring the check in
                    // RaiseLevelPhysical.
                    if (levelPhysical >= 3 && !abilityList.Contains("melee tower"))
                    {
                        AddAbility("melee tower");
                        gainedAbilitiesList.Add("melee tower");
                    }
                    if (levelRadiation >= 3 && !abilityList.Contains("poison bomb"))
                    {
                        AddAbility("poison bomb");
                        gainedAbilitiesList.Add("poison bomb");
                    }
                }
                else if (levelPoison == 6)
                {
                    // Poison ammo needs radiation at 6 as well; RaiseLevelRadiation covers the
                    // opposite order.
                    if (levelRadiation >= 6 && !abilityList.Contains("poison ammo"))
                    {
                        AddAbility("poison ammo");
                        gainedAbilitiesList.Add("poison ammo");
                    }
                }
                else if (levelPoison == Player.ultimateWeaponAtLevel)
                {
                    // Poison has no single-tree unlock between 3 and the ultimate level.
                    AddAbility("ultimate pois");
                    gainedAbilitiesList.Add("ultimate pois");
                }
            }
        }

        /// <summary>
        /// Applies one radiation level-up through the same band tables, health refill and unlock
        /// flow as the other trees.
        /// </summary>
        private void RaiseLevelRadiation()
        {
            if (levelRadiation < 5)
            {
                maxHealth += random.Next(GainLevel.radiationLevel1to4[0], GainLevel.radiationLevel1to4[1] + 1);
                meleeDamage += random.Next(GainLevel.radiationLevel1to4[2], GainLevel.radiationLevel1to4[3] + 1);
                shotDamage += random.Next(GainLevel.radiationLevel1to4[4], GainLevel.radiationLevel1to4[5] + 1);
                abilityDamage += GainLevel.radiationLevel1to4[6];
            }
            else if (levelRadiation > 4 && levelRadiation < 10)
            {
                maxHealth += random.Next(GainLevel.radiationLevel5to9[0], GainLevel.radiationLevel5to9[1] + 1);
                meleeDamage += random.Next(GainLevel.radiationLevel5to9[2], GainLevel.radiationLevel5to9[3] + 1);
                shotDamage += random.Next(GainLevel.radiationLevel5to9[4], GainLevel.radiationLevel5to9[5] + 1);
                abilityDamage += GainLevel.radiationLevel5to9[6];
            }
            else if (levelRadiation > 9 && levelRadiation < 15)
            {
                maxHealth += random.Next(GainLevel.radiationLevel10to14[0], GainLevel.radiationLevel10to14[1] + 1);
                meleeDamage += random.Next(GainLevel.radiationLevel10to14[2], GainLevel.radiationLevel10to14[3] + 1);
                shotDamage += random.Next(GainLevel.radiationLevel10to14[4], GainLevel.radiationLevel10to14[5] + 1);
                abilityDamage += GainLevel.radiationLevel10to14[6];
            }
            else if (levelRadiation > 14 && levelRadiation < 20)
            {
                maxHealth += random.Next(GainLevel.radiationLevel15to19[0], GainLevel.radiationLevel15to19[1] + 1);
                meleeDamage += random.Next(GainLevel.radiationLevel15to19[2], GainLevel.radiationLevel15to19[3] + 1);
                shotDamage += random.Next(GainLevel.radiationLevel15to19[4], GainLevel.radiationLevel15to19[5] + 1);
                abilityDamage += GainLevel.radiationLevel15to19[6];
            }
            else if (levelRadiation > 19 && levelRadiation < 25)
            {
                maxHealth += random.Next(GainLevel.radiationLevel20to24[0], GainLevel.radiationLevel20to24[1] + 1);
                meleeDamage += random.Next(GainLevel.radiationLevel20to24[2], GainLevel.radiationLevel20to24[3] + 1);
                shotDamage += random.Next(GainLevel.radiationLevel20to24[4], GainLevel.radiationLevel20to24[5] + 1);
                abilityDamage += GainLevel.radiationLevel20to24[6];
            }
            else if (levelRadiation > 24 && levelRadiation < 30)
            {
                maxHealth += random.Next(GainLevel.radiationLevel25to29[0], GainLevel.radiationLevel25to29[1] + 1);
                meleeDamage += random.Next(GainLevel.radiationLevel25to29[2], GainLevel.radiationLevel25to29[3] + 1);
                shotDamage += random.Next(GainLevel.radiationLevel25to29[4], GainLevel.radiationLevel25to29[5] + 1);
                abilityDamage += GainLevel.radiationLevel25to29[6];
            }
            else if (levelRadiation > 29)
            {
                maxHealth += random.Next(GainLevel.radiationLevel30[0], GainLevel.radiationLevel30[1] + 1);
                meleeDamage += random.Next(GainLevel.radiationLevel30[2], GainLevel.radiationLevel30[3] + 1);
                shotDamage += random.Next(GainLevel.radiationLevel30[4], GainLevel.radiationLevel30[5] + 1);
                abilityDamage += GainLevel.radiationLevel30[6];
            }

            // Health is restored to the raised maximum, as in the other trees.
            health = maxHealth;

            // Dash is the radiation starting ability for level 0.
            if (levelRadiation == 0)
            {
                AddAbility("dash");
                gainedAbilitiesList.Add("dash");
            }
            // This ability chain starts with its own if rather than else after the level-0 block.
            // A level of 0 matches none of 3, 6 or 14, so only dash is granted at 0 unless
            // ultimateWeaponAtLevel is itself 0.
            if (levelRadiation == 3)
            {
                // Grenade is the radiation-only unlock at 3. The three guarded checks that follow
                // complete the pairings with electric (stun bomb) and with poison (splash tower
                // and poison bomb).
                AddAbility("grenade");
                gainedAbilitiesList.Add("grenade");
                // Mirrors the stun bomb check at electric 3, so the bomb appears whichever tree
                // reaches 3 second.
                if (levelElectric >= 3 && !abilityList.Contains("stun bomb"))
                {
                    AddAbility("stun bomb");
                    gainedAbilitiesList.Add("stun bomb");
                }
                if (levelPoison >= 3 && !abilityList.Contains("splash tower"))
                {
                    AddAbility("splash tower");
                    gainedAbilitiesList.Add("splash tower");
                }
                if (levelPoison >= 3 && !abilityList.Contains("poison bomb"))
                {
                    AddAbility("poison bomb");
                    gainedAbilitiesList.Add("poison bomb");
                }
            }
            else if (levelRadiation == 6)
            {
                // Radiation at 6 can complete all three ammo pairings at once. With electric and
                // poison both at 6 and physical at 4, it adds stun ammo and poison ammo, and
                // piercing ammo waits for physical to reach 6.
                if (levelElectric >= 6 && !abilityList.Contains("stun ammo"))
                {
                    AddAbility("stun ammo");
                    gainedAbilitiesList.Add("stun ammo");
                }
                if (levelPoison >= 6 && !abilityList.Contains("poison ammo"))
                {
                    AddAbility("poison ammo");
                    gainedAbilitiesList.Add("poison ammo");
                }
                if (levelPhysical >= 6 && !abilityList.Contains("piercing ammo"))
                {
                    AddAbility("piercing ammo");
                    gainedAbilitiesList.Add("piercing ammo");
                }
            }
            else if (levelRadiation == 14)
            {
                // Nuke is the radiation-only unlock at 14.
                AddAbility("nuke");
                gainedAbilitiesList.Add("nuke");
            }
            else if (levelRadiation == Player.ultimateWeaponAtLevel)
            {
                // Granted when the level equals ultimateWeaponAtLevel, which is 20 by default, and
                // no earlier branch in this chain matched.
                AddAbility("ultimate radi");
                gainedAbilitiesList.Add("ultimate radi");
            }
        }
    }
}
