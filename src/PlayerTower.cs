/*
 * Manages the towers of one tower type: a shared skinned model and animation, plus a pool of 20
 * TowerObject slots that the camera-taking constructor creates. ActivateTower fills a free slot
 * with a position, facing, lifetime and damage. Update runs a shared millisecond timer; when the
 * timer passes the type's threshold, every active slot fires through the WeaponManager, and each
 * slot's lifetime is counted down. Draw advances the one animation and renders the model once for
 * each active slot at that slot's position and rotation, while SetParameters sets the lighting
 * once after loading. The other constructor fills the single-tower fields instead and creates no
 * slots.
 */
namespace Infected
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using SkinnedModel;

    public class PlayerTower
    {
        public Vector3 position;
        /// <summary>
        /// Added to a slot's position so that grenades start 12 units above the tower's base.
        /// </summary>
        Vector3 grenadepos = new Vector3(0f, 12f, 0f);
        public int direction;
        public int poisonDamage;
        public int damage;
        Model currentmodel;
        AnimationPlayer animationPlayer;
        public int activeAnimationClipIndex = 1;
        AnimationClip first;
        Matrix[] boneTransforms;
        Matrix[] bones;
        /// <summary>
        /// Milliseconds since the last volley. It is shared by all slots, so every active tower
        /// fires on the same Update.
        /// </summary>
        float bulletTimer;
        /// <summary>
        /// Default that the first constructor adds to: passing 1000 yields 6000.
        /// </summary>
        public int lifeTime = 5000;
        float scale = 1;
        float rotate;
        Matrix world;
        SkinningData skinningData;
        WeaponManager we;
        int playerNumber;
        public bool shot;
		public int towertype;
        /// <summary>
        /// Radius 8, centered on position in either constructor and not moved afterwards.
        /// </summary>
        BoundingSphere towersphere = new BoundingSphere();
        Camera camera;
        Vector3 ambColor = new Vector3(.51f);
        Vector3 diffColor = new Vector3(.8f);
        Vector3 specColor = new Vector3(.3f);
        Vector3 pointPos = new Vector3(10f);
        public List<TowerObject> towers = new List<TowerObject>();

        /// <summary>
        /// Builds a standalone tower. Position is lifted 2 units, then pushed 3 units and turned to
        /// face its side, and the matching model is loaded. The towers list stays empty and camera
        /// stays null, so SetParameters would throw on such an instance.
        /// </summary>
        public PlayerTower(Game game, WeaponManager we, Vector3 position, int direction, int towertype, int lifeTime, int playerNumber, int poisonDamage, int damage)
        {
            this.position = position;
            this.position.Y += 2f;
            this.direction = direction;
            this.towertype = towertype;
            // Adds to the default of 5000 rather than replacing it.
            this.lifeTime += lifeTime;
            this.we = we;
            this.playerNumber = playerNumber;
            this.damage = damage;
            this.poisonDamage = poisonDamage;
            // Direction 1 moves the tower 3 units toward -X and turns it +1.57 radians (about a
            // quarter turn) about Y; direction 2 mirrors this. Any other value leaves position and
            // rotation unchanged.
            if (direction.Equals(1))
            {
                this.position.X = this.position.X - 3;
                rotate = 1.57f;

            }
            if (direction.Equals(2))
            {
                this.position.X = this.position.X + 3;
                rotate = -1.57f;
            }
			// Only types 1 to 4 load a model. Any other value leaves currentmodel null, and
			// reading its Tag below throws.
			if (towertype == 1)
            {
				currentmodel = game.Content.Load<Model>("Models/tower_elec");
            }
            else if (towertype == 2)
            {
				currentmodel = game.Content.Load<Model>("Models/tower_phys");
            }
            else if (towertype == 3)
            {
				currentmodel = game.Content.Load<Model>("Models/tower_pois");
            }
            else if (towertype == 4)
            {
				currentmodel = game.Content.Load<Model>("Models/tower_radi");
            }
            // The model's Tag must hold SkinningData that includes a clip named attack; otherwise
            // construction fails here or at the lookup below.
            skinningData = currentmodel.Tag as SkinningData;
            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");
            boneTransforms = new Matrix[skinningData.BindPose.Count];
            animationPlayer = new AnimationPlayer(skinningData);
            // The attack clip is started right away and is the only clip this class starts.
            first = skinningData.AnimationClips["attack"];
            this.animationPlayer.StartClip(this.first);
            this.towersphere.Radius = 8f;
            this.towersphere.Center = this.position;
        }

        /// <summary>
        /// Builds the pooled form: the camera is kept for SetParameters and 20 inactive slots are
        /// created, which caps the active towers of this type at 20.
        /// </summary>
        public PlayerTower(Game game, WeaponManager we, int towertype, Camera camera)
        {
            this.towertype = towertype;
            this.we = we;
            this.camera = camera;
            // position starts at the origin, so the sphere below is centered at (-3, 0, 0); slots
            // carry their own positions.
            position.X = position.X - 3;
            rotate = 1.57f;
            if (towertype == 1)
            {
                currentmodel = game.Content.Load<Model>("Models/tower_elec");
            }
            else if (towertype == 2)
            {
                currentmodel = game.Content.Load<Model>("Models/tower_phys");
            }
            else if (towertype == 3)
            {
                currentmodel = game.Content.Load<Model>("Models/tower_pois");
            }
            else if (towertype == 4)
            {
                currentmodel = game.Content.Load<Model>("Models/tower_radi");
            }
            skinningData = currentmodel.Tag as SkinningData;
            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");
            boneTransforms = new Matrix[skinningData.BindPose.Count];
            animationPlayer = new AnimationPlayer(skinningData);
            first = skinningData.AnimationClips["attack"];
            this.animationPlayer.StartClip(this.first);
            this.towersphere.Radius = 8f;
            this.towersphere.Center = position;
            for (int i = 0; i < 20; i++)
            {
                this.towers.Add(new TowerObject());
            }
            // Lighting and camera values are set once here. Draw only refreshes view, projection,
            // camera position and InvertWorld, so every other parameter keeps the value set here.
            SetParameters();
        }

        public void Update(GameTime gameTime)
        {
            // Accumulates elapsed milliseconds. At 16 ms per update, the 1500 ms electric
            // threshold is passed on the 94th update and the 1425 ms threshold on the 90th.
            bulletTimer += gameTime.ElapsedGameTime.Milliseconds;
            for (int i = 0; i < towers.Count; i++)
            {
                if (towers[i].active)
                {
                    // Each active electric slot makes one lightning call with 4, so three active
                    // slots give three calls in the same Update.
                    if (towertype == 1)//Electric
                    {
                        if (bulletTimer > 1500)
                        {
                            shot = true;
							we.AddLightning(4);
                        }
                    }
                    else if (towertype == 4)//RADIO
                    {
                        // Slots placed with direction 2 throw toward -X and those with direction 1
                        // toward +X; a slot with any other direction throws nothing. Radio and
                        // poison towers differ only in the sixth argument, 6 versus 1.
                        if (bulletTimer > 1425 && towers[i].direction.Equals(2))
                        {
                            we.AddGrenade(towers[i].position + grenadepos, Vector3.Left, towers[i].playerNumber, 3, 6, towers[i].poisonDamage, towers[i].damage);
                        }
                        else if (bulletTimer > 1425 && towers[i].direction.Equals(1))
                        {
                            we.AddGrenade(towers[i].position + grenadepos, Vector3.Right, towers[i].playerNumber, 3, 6, towers[i].poisonDamage, towers[i].damage);
                        }
                    }
                    else if (towertype == 3)//Poison
                    {
                        if (bulletTimer > 1425 && towers[i].direction.Equals(2))
                        {
                            we.AddGrenade(towers[i].position + grenadepos, Vector3.Left, towers[i].playerNumber, 3, 1, towers[i].poisonDamage, towers[i].damage);
                        }
                        else if (bulletTimer > 1425 && towers[i].direction.Equals(1))
                        {
                            we.AddGrenade(towers[i].position + grenadepos, Vector3.Right, towers[i].playerNumber, 3, 1, towers[i].poisonDamage, towers[i].damage);
                        }
                    }
                    // Lifetime counts Update calls, not milliseconds: a slot activated with
                    // lifetime 300 goes inactive on its 300th update.
                    towers[i].lifetime--;
                    if (towers[i].lifetime < 1)
                    {
                        towers[i].active = false;
                    }
                }
            }
            // The timer is reset only after the loop, so all active slots see the same expired
            // timer. It resets even when no slot is active, and type 2 has no branch, so its timer
            // only grows.
            if ((towertype == 1 && bulletTimer > 1500)||((towertype == 4 || towertype == 3) && bulletTimer > 1425))
            {
                bulletTimer = 0;
            }
        }

        /// <summary>
        /// Returns the stored sphere as set in a constructor; each TowerObject keeps its own
        /// sphere.
        /// </summary>
        public BoundingSphere getBoundingSphere()
        {
            return this.towersphere;
        }

        public void Draw(GameTime gameTime, Camera camera)
        {
            // The shared animation advances once per Draw, so every active slot shows the same
            // pose.
            this.animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true);
            this.animationPlayer.GetBoneTransforms().CopyTo(this.boneTransforms, 0);
            this.bones = this.animationPlayer.GetSkinTransforms();
            int i;
            foreach (ModelMesh mesh in this.currentmodel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.CurrentTechnique = effect.Techniques["VertexLighting"];
                    effect.Parameters["View"].SetValue(camera.view);
                    effect.Parameters["Projection"].SetValue(camera.projection);
                    effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                    effect.Parameters["InvertWorld"].SetValue(true);
                    for (i = 0; i < towers.Count; i++)
                    {
                        if (towers[i].active)
                        {
                            // World is scale, then the slot's Y rotation, then its translation.
                            // Bone world and skin transforms are rebuilt for each slot before its
                            // mesh draw, because all slots share one AnimationPlayer.
                            this.world = Matrix.Identity * Matrix.CreateScale(this.scale) * Matrix.CreateRotationY(towers[i].rotate) * Matrix.CreateTranslation(towers[i].position);
                            this.animationPlayer.UpdateWorldTransforms(this.world, this.boneTransforms);
                            this.animationPlayer.UpdateSkinTransforms();
                            foreach (Effect meshEffect in mesh.Effects)
                                meshEffect.Parameters["Bones"].SetValue(bones);
                            mesh.Draw();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs camera, which only the pooled constructor sets. The three point lights sit at
        /// fixed positions plus the level offset.
        /// </summary>
        public void SetParameters()
        {
            foreach (ModelMesh mesh in this.currentmodel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.Parameters["View"].SetValue(camera.view);
                    effect.Parameters["Projection"].SetValue(camera.projection);
                    effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                    effect.Parameters["InvertWorld"].SetValue(true);
                    effect.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0] + Values.levelOffset);
                    effect.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1] + Values.levelOffset);
                    effect.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2] + Values.levelOffset);
                    effect.Parameters["PointLight1Range"].SetValue(150f);
                    effect.Parameters["PointLight2Range"].SetValue(150f);
                    effect.Parameters["PointLight3Range"].SetValue(150f);
                    effect.Parameters["PointLight1Color"].SetValue(new Vector4(.5f, .5f, .5f, 1f));
                    effect.Parameters["PointLight2Color"].SetValue(new Vector4(.5f, .5f, .5f, 1f));
                    effect.Parameters["PointLight3Color"].SetValue(new Vector4(.5f, .5f, .5f, 1f));
                    effect.Parameters["SpecularColor"].SetValue(new Vector4(1f));
                    effect.Parameters["SpecularIntensity"].SetValue(1f);
                    effect.Parameters["AmbientColor"].SetValue(new Vector4(.5f, .5f, .5f, 1f));
                    effect.Parameters["AmbientIntensity"].SetValue(.5f);
                }
            }
        }

        /// <summary>
        /// Renders like Draw, but sets the full lighting and camera parameter set on every effect
        /// for each active slot before its mesh draw, so it does not depend on SetParameters having
        /// run.
        /// </summary>
        public void DrawOld(GameTime gameTime, Camera camera)
        {
            this.animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true);
            this.animationPlayer.GetBoneTransforms().CopyTo(this.boneTransforms, 0);
            this.bones = this.animationPlayer.GetSkinTransforms();
            int i;
            foreach (ModelMesh mesh in this.currentmodel.Meshes)
            {
                for (i = 0; i < towers.Count; i++)
                {
                    if (towers[i].active)
                    {
                        this.world = Matrix.Identity * Matrix.CreateScale(this.scale) * Matrix.CreateRotationY(towers[i].rotate) * Matrix.CreateTranslation(towers[i].position);
                        this.animationPlayer.UpdateWorldTransforms(this.world, this.boneTransforms);
                        this.animationPlayer.UpdateSkinTransforms();
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["Bones"].SetValue(bones);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                            effect.Parameters["InvertWorld"].SetValue(true);
                            effect.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0] + Values.levelOffset);
                            effect.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1] + Values.levelOffset);
                            effect.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2] + Values.levelOffset);
                            effect.Parameters["PointLight1Range"].SetValue(150f);
                            effect.Parameters["PointLight2Range"].SetValue(150f);
                            effect.Parameters["PointLight3Range"].SetValue(150f);
                            effect.Parameters["PointLight1Color"].SetValue(new Vector4(.5f, .5f, .5f, 1f));
                            effect.Parameters["PointLight2Color"].SetValue(new Vector4(.5f, .5f, .5f, 1f));
                            effect.Parameters["PointLight3Color"].SetValue(new Vector4(.5f, .5f, .5f, 1f));
                            effect.Parameters["SpecularColor"].SetValue(new Vector4(1f));
                            effect.Parameters["SpecularIntensity"].SetValue(1f);
                            effect.Parameters["AmbientColor"].SetValue(new Vector4(.5f, .5f, .5f, 1f));
                            effect.Parameters["AmbientIntensity"].SetValue(.5f);
                        }
                        mesh.Draw();
                    }
                }
            }
        }

        /// <summary>
        /// Fills the first inactive slot. When all slots are active, the request is dropped without
        /// notice.
        /// </summary>
        public void ActivateTower(Vector3 position, int shootingDirection, int lifetime, int playerNumber, int poisonDamage, int damage)
        {
            for (int i = 0; i < towers.Count; i++)
            {
                if (!towers[i].active)
                {
                    towers[i].Activate(position, shootingDirection, lifetime, playerNumber, poisonDamage, damage);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Holds the state of one pooled tower, which PlayerTower reads for firing, countdown and
    /// drawing.
    /// </summary>
    public class TowerObject
    {
        public bool active;
        public float rotate;
        public Vector3 position;
        public int lifetime;
        public int playerNumber;
        public int damage;
        public int poisonDamage;
        public int direction;
        /// <summary>
        /// Radius 8, centered on the adjusted position in Activate.
        /// </summary>
        public BoundingSphere boundingSphere = new BoundingSphere();

        public TowerObject()
        {

        }

        /// <summary>
        /// Overwrites every slot field except rotate, which is set only for directions 1 and 2. Any
        /// other direction keeps the rotation from the slot's previous use and gets no X offset.
        /// </summary>
        public void Activate(Vector3 position, int shootingDirection, int lifetime, int playerNumber, int poisonDamage, int damage)
        {
            active = true;
            this.position = position;
            this.lifetime = lifetime;
            this.playerNumber = playerNumber;
            this.damage = damage;
            this.poisonDamage = poisonDamage;
            direction = shootingDirection;
            // Same placement as the standalone constructor but without its 2-unit lift: direction
            // 1 at (10, 0, 0) puts the slot at (7, 0, 0), turned +1.57 radians.
            if (shootingDirection.Equals(1))
            {
                this.position.X = this.position.X - 3;
                rotate = 1.57f;
            }
            if (shootingDirection.Equals(2))
            {
                this.position.X = this.position.X + 3;
                rotate = -1.57f;
            }
            boundingSphere.Radius = 8f;
            boundingSphere.Center = this.position;
        }
    }
}
