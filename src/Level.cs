/*
 * Draws a static level model with fixed lighting, placed by a scale and translation fixed at
 * construction. The constructor takes the camera service from the game's services and caches the
 * model's absolute bone transforms once. Draw reads the current view, projection and camera
 * position from that service on each call, so camera changes show without rebuilding the level.
 * Every effect on every mesh is set to the VertexLighting technique with two directional and two
 * point lights before its mesh is drawn.
 */
namespace Infected
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    public class Level
    {
        CameraInterface cameraInterface;
        Model model;
        float scale;
        public Vector3 position;
        public Vector3 levelColor = new Vector3(.3f);
		bool isBossLevel;
		GraphicsDevice graphics;
        Texture2D celshader;

        Matrix renderMatrix;
        Matrix objectMatrix;
        Matrix viewMatrix;
        Matrix projMatrix;
        Matrix worldMatrix;
        Matrix[] bones;

        public Level(Game game, Model model, float scale, Vector3 position, bool isBossLevel, Texture2D celshader, GraphicsDevice graphics)
        {
            // A CameraInterface service must be registered before a Level is built; if none is
            // registered, the null only fails later, when Draw reads the camera.
            cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface));
            this.model = model;
            this.scale = scale;
            this.position = position;
            this.isBossLevel = isBossLevel;
            this.objectMatrix = Matrix.CreateTranslation(this.position);
            this.renderMatrix = Matrix.CreateScale(this.scale);
            // Scale is applied first and translation second, so the level is scaled about its own
            // origin before it is moved to position.
            this.renderMatrix = renderMatrix * objectMatrix;
            this.worldMatrix = Matrix.Identity;
            // This value is replaced in Draw by the per-mesh bone transform times renderMatrix.
            this.worldMatrix *= Matrix.CreateScale(scale) * Matrix.CreateTranslation(position);
            this.bones = new Matrix[this.model.Bones.Count];
            // Bone transforms are copied once here, so Draw uses this layout and does not follow
            // later bone changes.
            this.model.CopyAbsoluteBoneTransformsTo(bones);
            this.graphics = graphics;
            this.celshader = celshader;
        }

        public void Draw()
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Each mesh is placed by its parent bone's absolute transform, followed by the
                    // level's scale and translation.
                    this.worldMatrix = bones[mesh.ParentBone.Index] * renderMatrix;
                    this.viewMatrix = cameraInterface.GetCamera.view;
                    this.projMatrix = cameraInterface.GetCamera.projection;
                    // Each effect must offer this technique and every parameter named below; a
                    // missing name gives a null parameter, and SetValue then throws.
                    effect.CurrentTechnique = effect.Techniques["VertexLighting"];
                    effect.Parameters["World"].SetValue(this.worldMatrix);
                    effect.Parameters["View"].SetValue(this.viewMatrix);
                    effect.Parameters["Projection"].SetValue(this.projMatrix);
                    effect.Parameters["AmbientColor"].SetValue(new Vector4(.3f, .3f, .3f, 1f));
                    effect.Parameters["AmbientIntensity"].SetValue(0f);
                    effect.Parameters["DiffuseColor"].SetValue(new Vector4(1f, 1f, 1f, 1.0f));
                    effect.Parameters["DiffuseIntensity"].SetValue(.7f);
                    effect.Parameters["DiffuseLight1Direction"].SetValue(new Vector3(-1, -1f, 0.0f));
                    effect.Parameters["DiffuseLight2Direction"].SetValue(new Vector3(1.0f, 1f, -0.5f));
                    // Point lights are given relative to the level, so changing position moves the
                    // lights with it.
                    effect.Parameters["PointLight1Pos"].SetValue(this.position + Values.pointLightPositions[0]);
                    effect.Parameters["PointLight2Pos"].SetValue(this.position + Values.pointLightPositions[1]);
                    effect.Parameters["PointLight1Range"].SetValue(140f);
                    effect.Parameters["PointLight2Range"].SetValue(140f);
                    effect.Parameters["PointLight1Color"].SetValue(new Vector4(1, 1, 1, 1.0f));
                    effect.Parameters["PointLight2Color"].SetValue(new Vector4(1, 1, 1, 1.0f));
                    effect.Parameters["CameraPosition"].SetValue(cameraInterface.GetCamera.cameraPosition);
                }
                // Drawn once per mesh, after all of its effects are set.
                mesh.Draw();
            }
        }
    }
}
