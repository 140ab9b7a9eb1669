/*
 * Draws a short-lived beam sprite on screen beside a point in the 3D world, pointing left or right
 * from it. Activate stores the world point and side and sets a 60-update lifetime. Each Update
 * counts that lifetime down, steps to the next of three textures and projects the beam's ends
 * through the camera into screen space, so the beam follows the camera. Draw paints the rectangle
 * that Update computed, so Update must run at least once after Activate before any Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Infected
{
    class Lightning
    {
        SpriteBatch spriteBatch;
        CameraInterface cameraInterface;
        public bool active;
        Rectangle rectangle;
        Texture2D texture1, texture2, texture3;
        Texture2D[] textures = new Texture2D[3];
        int currentTexture;
        int direction;
        Vector3 startPosition3D;
        Vector2 startPosition2D, endPosition2D;
        Viewport viewport;

        public int lifetime;
        public float leftX, rightX, yPos, offY;
        /// <summary>
        /// Reused by every projection; because Vector2 is a struct, each call returns a copy, so
        /// the start and end points computed back to back stay separate.
        /// </summary>
        Vector2 get2Dfrom3D = new Vector2();

        public Lightning(Game game, SpriteBatch spriteBatch)
        {
            this.cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface));
            this.spriteBatch = spriteBatch;
            this.viewport = game.GraphicsDevice.Viewport;
            this.texture1 = game.Content.Load<Texture2D>("Textures/lightning_tower_effect1");
            this.texture2 = game.Content.Load<Texture2D>("Textures/lightning_tower_effect2");
            this.texture3 = game.Content.Load<Texture2D>("Textures/lightning_tower_effect3");
            textures[0] = texture1;
            textures[1] = texture2;
            textures[2] = texture3;
            currentTexture = 0;
        }

        public void Activate(Vector3 startPositionV3, int direction)
        {
            active = true;
            this.startPosition3D = startPositionV3;
            this.direction = direction;
            lifetime = 60;
        }

        public void Update()
        {
            lifetime--;
            // Advances 0, 1, 2 and back to 0, so the drawn texture changes on every update.
            if (currentTexture == 0)
                currentTexture = 1;
            else if (currentTexture == 1)
                currentTexture = 2;
            else
                currentTexture = 0;

            if (direction == 1)
            {
                startPosition2D = Get2Dfrom3D(startPosition3D, -5, 5);
                endPosition2D = Get2Dfrom3D(startPosition3D, -100, 5);
                float width = (startPosition2D.X - endPosition2D.X);
                // Scales the height to keep texture1's proportions: a 200 by 50 texture across a
                // 100-pixel span gives height 25, and a top edge at start Y minus 12.5 centres the
                // beam on the start row.
                float height = (width / (float)texture1.Width) * (float)texture1.Height;
                this.rectangle = new Rectangle((int)endPosition2D.X, (int)(startPosition2D.Y - height / 2), (int)width, (int)height);
                leftX = endPosition2D.X;
                rightX = startPosition2D.X;
                yPos = startPosition2D.Y;
                offY = rectangle.Height/2;
            }
            if (direction == 2)
            {
                startPosition2D = Get2Dfrom3D(startPosition3D, 5, 5);
                endPosition2D = Get2Dfrom3D(startPosition3D, 100, 5);
                float width = (endPosition2D.X - startPosition2D.X);
                float height = (width / (float)texture1.Width) * (float)texture1.Height;
                this.rectangle = new Rectangle((int)startPosition2D.X, (int)(startPosition2D.Y - height / 2), (int)width, (int)height);
                leftX = startPosition2D.X;
                rightX = endPosition2D.X;
                yPos = startPosition2D.Y;
                offY = rectangle.Height / 2;
            }
        }

        public void Draw()
        {
            // Opens its own additive batch, so the sprite's colours add onto what is already
            // drawn; it must not be called inside another Begin/End pair.
            this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            // Direction 1 draws the same texture mirrored because its rectangle extends left of
            // the start point; any direction other than 1 or 2 draws nothing.
            if(direction == 2)
                this.spriteBatch.Draw(textures[currentTexture],rectangle, Color.White);
            else if(direction == 1)
                this.spriteBatch.Draw(textures[currentTexture], rectangle, null, Color.White, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
            this.spriteBatch.End();
        }

        /// <summary>
        /// Shifts the world point by the X and Y offsets and projects it with the camera's view and
        /// projection, dropping depth; the Vector3 parameter is a copy, so the caller's position is
        /// unchanged.
        /// </summary>
        private Vector2 Get2Dfrom3D(Vector3 modelPosition, float xPos, float yPos)
        {
            modelPosition.X += xPos;
            modelPosition.Y += yPos;

            Vector3 screenSpace = viewport.Project(modelPosition, cameraInterface.GetCamera.projection, cameraInterface.GetCamera.view, Matrix.Identity);

            get2Dfrom3D.X = screenSpace.X;
            get2Dfrom3D.Y = screenSpace.Y;
            return get2Dfrom3D;
        }
    }
}
