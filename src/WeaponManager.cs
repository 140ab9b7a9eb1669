/*
 * Manages every player projectile and tower, registering itself in the game services as
 * WeaponManagerInterface so other components can reach its lists. The constructor loads all weapon
 * content and pre-fills fixed pools of 40 bullets and 40 grenades; AddBullet and AddGrenade reuse
 * inactive pool entries, while AddShrapnel allocates a new piece each time. Update advances active
 * bullets, freeing them once their lifetime falls below 1, then the four tower groups, active
 * grenades and all shrapnel. Draw renders bullets as additive sprites scaled by camera depth, then
 * restores 3D device states and draws weapons, towers, grenades and shrapnel; both methods do
 * nothing while gamePaused is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Infected
{
    public class WeaponManager : DrawableGameComponent, WeaponManagerInterface
    {
        /// <summary>
        /// Source of the camera used for bullet scaling and for every 3D draw in Draw.
        /// </summary>
        CameraInterface cameraInterface;
 
        SpriteBatch spriteBatch;
        Texture2D bulletTexture;
        Texture2D stunBullet;
        Texture2D poisonBullet;
        Texture2D piercingBullet;

        Model grenadeModel;

        Game game;

        /// <summary>
        /// Fixed pool of 40 bullets, ten per player number 1 to 4, reused through each bullet's
        /// active flag.
        /// </summary>
        public List<Bullet> playerBullets = new List<Bullet>();
        /// <summary>
        /// Fixed pool of 40 grenades shared by all players.
        /// </summary>
        public List<WeaponGrenade> grenades = new List<WeaponGrenade>();
        /// <summary>
        /// Unlike the pools, this list grows by one new piece per AddShrapnel call.
        /// </summary>
        public List<WeaponGrenade> shrapnel = new List<WeaponGrenade>(20);
        public List<PlayerTower> playertower = new List<PlayerTower>(20);

        public List<Weapon> weapons = new List<Weapon>(4);
        public PlayerTower playerTower;
        public PlayerTower poisonTower;
        public PlayerTower radiationTower;
        public PlayerTower electricTower;
        public PlayerTower physicalTower;
       
        public Weapon weapon1;
        public Weapon weapon2;
        public Weapon weapon3;
        public Weapon weapon4;

        // Models for towers and weapons
        public Model rightDef;
        public Model leftDef;
        public Model backDef;
        public Model weapon1Model;
        public Model weapon2Model;
        public Model weapon3Model;
        public Model weapon4Model;
        public Model ghostbag;
        public Model ghostgun;

        // Player assets
        public Model tower1;
        public Model tower2;
        public Model pAsset1;
        public Model pAsset2;
        public Model pAsset3;
        public Model pAsset4;
        public Model pAsset5;
        public Model pAsset6;

        public Model phAsset1; // Physical
        public Model phAsset2;
        public Model phAsset3;

        public Model elAsset1; // Electric
        public Model elAsset2;
        public Model elAsset3;

        public Model raAsset1; // Radiation
        public Model raAsset2;
        public Model raAsset3;
        public Model raAsset4;

        public Model energiHolder;


        public bool gamePaused;
        /// <summary>
        /// This class only ever sets these flags to true, through the AddLightning overloads.
        /// </summary>
        public bool player1Lightning = false;
        public bool player2Lightning = false;
        public bool player3Lightning = false;
        public bool player4Lightning = false;
        public bool player5Lightning = false;

        int damage;

        public bool abilityAmmo = false;

        public WeaponManager(Game game, SpriteBatch spriteBatch, Camera camera)
            : base(game)
        {
            this.game = game;
            this.spriteBatch = spriteBatch;

            // Registered in the constructor, so the interface can be looked up by components
            // created after this one.
            game.Services.AddService(typeof(WeaponManagerInterface), this);
            
            // CameraInterface must already be registered; otherwise GetService returns null,
            // cameraInterface stays null and Draw fails on its first camera access.
            cameraInterface = (CameraInterface)Game.Services.GetService(typeof(CameraInterface));

            // Content loads in the constructor rather than in LoadContent, so Game.Content must be
            // usable when this manager is constructed.
            grenadeModel = Game.Content.Load<Model>("Models/grenade");
            bulletTexture = Game.Content.Load<Texture2D>("Textures/radiation_bullet");
            stunBullet = Game.Content.Load<Texture2D>("Textures/bullets_stun");
            poisonBullet = Game.Content.Load<Texture2D>("Textures/bullets_poison");
            piercingBullet = Game.Content.Load<Texture2D>("Textures/bullets_piercing");

            weapon1Model = Game.Content.Load<Model>("Models/needle");
            weapon2Model = Game.Content.Load<Model>("Models/def_wholeScaled");
            weapon3Model = Game.Content.Load<Model>("Models/sawgun");
            weapon4Model = Game.Content.Load<Model>("Models/weapons_ghostgun1");

            energiHolder = Game.Content.Load<Model>("Models/energiHolder");

            rightDef = Game.Content.Load<Model>("Models/right_def");
            leftDef = Game.Content.Load<Model>("Models/left_def");
            backDef = Game.Content.Load<Model>("Models/def_bag");

            ghostbag = Game.Content.Load<Model>("Models/ghostgun_bag");
            ghostgun = Game.Content.Load<Model>("Models/weapon_ghostgun");

            pAsset1 = Game.Content.Load<Model>("Models/wrench");
            pAsset2 = Game.Content.Load<Model>("Models/Hammer");
            pAsset3 = Game.Content.Load<Model>("Models/Helmet");
            pAsset4 = Game.Content.Load<Model>("Models/screwdriver");
            pAsset5 = Game.Content.Load<Model>("Models/plyers");
            pAsset6 = Game.Content.Load<Model>("Models/box");

            phAsset1 = Game.Content.Load<Model>("Models/phys_knife");
            phAsset2 = Game.Content.Load<Model>("Models/phys_shoulderPad");
            phAsset3 = Game.Content.Load<Model>("Models/phys_headband");

            elAsset1 = Game.Content.Load<Model>("Models/electric_needles");
            elAsset2 = Game.Content.Load<Model>("Models/electric_medpack");
            elAsset3 = Game.Content.Load<Model>("Models/electric_headband");

            raAsset1 = Game.Content.Load<Model>("Models/radiation_grenades");
            raAsset2 = Game.Content.Load<Model>("Models/radiation_shPad");
            raAsset3 = Game.Content.Load<Model>("Models/radiation_helmet");
            raAsset4 = Game.Content.Load<Model>("Models/radiation_ammo");

            // weapon2 uses scale 1 while the others use 0.05, which also sets their bounding
            // sphere radii to 5 and 0.25.
            weapon1 = new Weapon(weapon1Model, 0.05f);
            weapon2 = new Weapon(weapon2Model, 1f);
            weapon3 = new Weapon(weapon3Model, 0.05f);
            weapon4 = new Weapon(weapon4Model, 0.05f);
            weapons = new List<Weapon>(4);
            weapons.Add(weapon1);
            weapons.Add(weapon2);
            weapons.Add(weapon3);
            weapons.Add(weapon4);

            // These type numbers are the same values CreatePlayerTower tests to pick each tower
            // group.
            poisonTower = new PlayerTower(game, this, 3, camera);
            radiationTower = new PlayerTower(game, this, 4, camera);
            electricTower = new PlayerTower(game, this, 1, camera);
            physicalTower = new PlayerTower(game, this, 2, camera);

            // Create grenades
            for (int i = 0; i < 40; i++)
            {
                grenades.Add(new WeaponGrenade(grenadeModel));
            }

            // Add players to the bullets
            int j = 1;
            for (int i = 0; i < 40; i++)
            {
                // Each bullet gets the viewport height relative to 1080; a 720-pixel viewport
                // passes about 0.667.
                playerBullets.Add(new Bullet(game.GraphicsDevice.Viewport.Height / 1080f));

                // Set player number from 1 to 4
                playerBullets[i].playerNumber = j;

                // j cycles 1, 2, 3, 4, 1 and so on, so index i gets player (i mod 4) + 1 and each
                // player owns ten bullets.
                j++;
                if (j > 4)
                {
                    j = 1;
                }
            }
        }

        /// <summary>
        /// The explicit interface members hand out the live lists, not copies, so callers that add
        /// or remove entries change what Update and Draw process.
        /// </summary>
        WeaponManager WeaponManagerInterface.GetWeaponManager
        {
            get { return this; }
        }

        List<Weapon> WeaponManagerInterface.GetWeapons
        {
            get { return weapons; }
        }

        List<Bullet> WeaponManagerInterface.GetBullets
        {
            get { return playerBullets; }
        }

        List<WeaponGrenade> WeaponManagerInterface.GetWeaponsGrenade
        {
            get { return grenades; }
        }

        List<WeaponGrenade> WeaponManagerInterface.GetShrapnel
        {
            get { return shrapnel; }
        }

        List<PlayerTower> WeaponManagerInterface.GetPlayerTowers
        {
            get { return playertower; }
        }
      
        protected override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public void CreatePlayerTower(Player player, int towertype, int damage)
        {
            // The damage is stored only; it is not passed on to the towers.
            this.damage = damage;
            // Types outside 1 to 4 match no branch and create nothing; each branch passes the
            // player's position, shooting direction, tower lifetime and number to its tower group.
            if (towertype == 3)
            {
                poisonTower.ActivateTower(player.position, player.shootingDirection, player.towerLifeTime,
                    player.playerNumber, 20, 20);
            }
            if (towertype == 4)
            {
                radiationTower.ActivateTower(player.position, player.shootingDirection, player.towerLifeTime,
                    player.playerNumber, 20, 20);
            }
            if (towertype == 1)
            {
                electricTower.ActivateTower(player.position, player.shootingDirection, player.towerLifeTime,
                    player.playerNumber, 20, 20);
            }
            if (towertype == 2)
            {
                physicalTower.ActivateTower(player.position, player.shootingDirection, player.towerLifeTime,
                    player.playerNumber, 20, 20);
            }
        }//CreatePlayerTower

        /// <summary>
        /// Marks every tower in each group inactive without removing it from its list.
        /// </summary>
        public void InactivateTowers()
        {
            for (int i = 0; i < poisonTower.towers.Count; i++) 
            {
                poisonTower.towers[i].active = false; 
            }
            for (int i = 0; i < radiationTower.towers.Count; i++)
            {
                radiationTower.towers[i].active = false;
            }
            for (int i = 0; i < electricTower.towers.Count; i++)
            {
                electricTower.towers[i].active = false;
            }
            for (int i = 0; i < physicalTower.towers.Count; i++)
            {
                physicalTower.towers[i].active = false;
            }
        }

        public override void Update(GameTime gameTime)
        {
            // While paused nothing advances, and Draw returns early too, so no weapons are shown.
            if (gamePaused)
            {
                return;
            }

            for (int i = 0; i < playerBullets.Count; i++)
            {
                if (playerBullets[i].active)
                {
                    playerBullets[i].Update(gameTime);
                    // Checked after the bullet's own Update, so a bullet that drops below 1 this
                    // frame is freed at once and can be reused by AddBullet, which restarts it at
                    // 1000.
                    if (playerBullets[i].lifetime < 1f)
                    {
                        playerBullets[i].active = false;
                    }
                }//active
            }//for

            poisonTower.Update(gameTime);
            radiationTower.Update(gameTime);
            electricTower.Update(gameTime);
            physicalTower.Update(gameTime);

            for (int i = 0; i < grenades.Count; i++)
            {
                if (grenades[i].active)
                {
                    grenades[i].Update(gameTime);
                }
            }

            // Shrapnel is updated without an active check, unlike the grenades above.
            for (int i = 0; i < shrapnel.Count; i++)
            {
                shrapnel[i].Update(gameTime);
            }
            base.Update(gameTime);
        }//Update

        public override void Draw(GameTime gameTime)
        {
            if (gamePaused)
            {
                return;
            }

            // Bullets shrink as the camera moves back: Z 100 gives 1, Z 235 gives 0.5, and
            // anything beyond about 289 is clamped to 0.3 below; Z under 100 gives values above 1
            // with no upper limit.
            float bulletScale = 1f - ((cameraInterface.GetCamera.cameraPosition.Z - 100f) / 270f);

            if (bulletScale < 0.3f)
            {
                bulletScale = 0.3f;
            }

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            for (int i = 0; i < playerBullets.Count; i++)
            {
                if (playerBullets[i].active)
                {
                    // The texture is chosen by bullet type; a type outside the four constants
                    // matches no branch, and that bullet is not drawn.
                    if (playerBullets[i].bulletType.Equals(Values.POISON_BULLET))
                    {
                        playerBullets[i].Draw(gameTime, cameraInterface.GetCamera, Game.GraphicsDevice.Viewport,
                            spriteBatch, poisonBullet, bulletScale);
                    }
                    else if (playerBullets[i].bulletType.Equals(Values.RADIATION_BULLET))
                    {
                        playerBullets[i].Draw(gameTime, cameraInterface.GetCamera, Game.GraphicsDevice.Viewport,
                            spriteBatch, bulletTexture, bulletScale);
                    }
                    else if (playerBullets[i].bulletType.Equals(Values.ELECTRIC_BULLET))
                    {
                        playerBullets[i].Draw(gameTime, cameraInterface.GetCamera, Game.GraphicsDevice.Viewport,
                            spriteBatch, stunBullet, bulletScale);
                    }
                    else if (playerBullets[i].bulletType.Equals(Values.PHYSICAL_BULLET))
                    {
                        playerBullets[i].Draw(gameTime, cameraInterface.GetCamera, Game.GraphicsDevice.Viewport,
                            spriteBatch, piercingBullet, bulletScale);
                    }
                }//active
            }
            spriteBatch.End();

            // SpriteBatch leaves its own depth and blend states on the device, so default depth
            // testing and opaque blending are restored before the 3D models are drawn.
            Game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            Game.GraphicsDevice.BlendState = BlendState.Opaque;

            for (int i = 0; i < weapons.Count; i++)
            {
                weapons[i].Draw(gameTime, cameraInterface.GetCamera);
            }

            poisonTower.Draw(gameTime, cameraInterface.GetCamera);
            radiationTower.Draw(gameTime, cameraInterface.GetCamera);
            electricTower.Draw(gameTime, cameraInterface.GetCamera);
            physicalTower.Draw(gameTime, cameraInterface.GetCamera);

            for (int i = 0; i < grenades.Count; i++)
            {
                if (grenades[i].active)
                {
                    grenades[i].Draw(gameTime, cameraInterface.GetCamera);
                }
            }

            // Every shrapnel piece is drawn whether or not it is active.
            for (int i = 0; i < shrapnel.Count; i++)
            {
                shrapnel[i].Draw(gameTime, cameraInterface.GetCamera);
            }

            base.Draw(gameTime);
        }//Draw
        

        public void AddBullet(Vector3 position, Vector3 direction, float speed, int playerNumber,
            int damage, int weapon, int bulletType)
        {
            // Only the calling player's bullets are searched; with all ten active, or with a
            // player number outside 1 to 4, the shot is dropped silently.
            for (int i = 0; i < playerBullets.Count; i++)
            {
                if ((!playerBullets[i].active) && (playerBullets[i].playerNumber == playerNumber))
                {
                    playerBullets[i].Activate(position, direction, speed, playerNumber, 1000, damage, weapon, bulletType);
                    return;
                }//if
            }//for
        }//AddBullet

        public void AddGrenade(Vector3 position, Vector3 direction, int playerNumber, int weapon, int grenadeType, int poisonDamage, int damage)
        {
            // The first free grenade in the shared pool is used; when all 40 are active the throw
            // is ignored.
            for (int i = 0; i < grenades.Count; i++)
            {
                if (!grenades[i].active)
                {
                    grenades[i].Activate(position, direction, playerNumber, weapon, grenadeType, poisonDamage, damage);
                    return;
                }//if
            }//for
        }//AddGrenade

        public void AddShrapnel(Vector3 position, Vector3 direction, int playerNumber, int weapon, int grenadeType, 
            int poisonDamage, int damage)
        {
            // Shrapnel lives in its list until the collision code removes it from there.
            WeaponGrenade piece = new WeaponGrenade(grenadeModel);
            // Each call allocates a new WeaponGrenade that shares grenadeModel.
            piece.Activate(position, direction, playerNumber, weapon, grenadeType, poisonDamage, damage);
            shrapnel.Add(piece);
        }//AddShrapnel

        public void AddLightning(PlayerIndex playerIndex)
        {
            // The checks are independent, and each index sets only its own flag.
            if (playerIndex == PlayerIndex.One)
            {
                player1Lightning = true;
            }
            if (playerIndex == PlayerIndex.Two)
            {
                player2Lightning = true;
            }
            if (playerIndex == PlayerIndex.Three)
            {
                player3Lightning = true;
            }
            if (playerIndex == PlayerIndex.Four)
            {
                player4Lightning = true;
            }
        }

        public void AddLightning(int shotnumber)
        {
            // Only shot number 4 sets player5Lightning; any other value is ignored.
            if (shotnumber == 4)
            {
                player5Lightning = true;
            }
        }
    }
}
