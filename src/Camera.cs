/*
 * Makes a camera follow a point in the game world while keeping a fixed viewing direction and
 * moving only its position. A caller passes a target to setPosition, which clamps it to side
 * bounds and a height floor, eases the position toward it and may add random shake. Update then
 * rebuilds the view matrix from that position. ZoomOut raises quizDist for a set time so the
 * camera stays farther back.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Infected
{
    public class Camera : GameComponent, CameraInterface
    {
        Vector3 wantedCameraPosition;
        Vector3 cameraDirection;
        Vector3 cameraUp;
        /// <summary>
        /// Shake offsets only X and Y, because Z stays 0.
        /// </summary>
        Vector3 shakeDir = new Vector3(0);
        public Vector3 cameraPosition { get; protected set; }

        public Matrix view { get; protected set; }
        public Matrix projection { get; protected set; }

        int nearClippingDistance = 1;
        int farClippingDistance = 10000;

        int shakeTimer = 0;
        int zoomOutTimer = 0;

        /// <summary>
        /// Milliseconds, compared with the elapsed game time that Update adds up.
        /// </summary>
        float zoomOutTime = 4000;

        float speed = 0;

        public float bottom = 0;

        public float maxZ = 200;
        public float quizDist = 0;		//Used for what height the camera should be when in quiz mode.
        private float minX = -120;
        private float maxX = 120;

        private float minY = 0;

        private bool cameraSteeringOn = false;

        public bool shaking = false;
        public bool shakingLittle = false;

        public bool zoomOut = false;

        private KeyboardState keyboardState;

        Random random = new Random();

        public Camera(Game game, Vector3 pos, Vector3 target, Vector3 up) : base(game)
        {
            // Other components get this instance through the game's services under
            // CameraInterface.
            game.Services.AddService(typeof(CameraInterface), this);

            cameraPosition = pos;
            cameraDirection = target - pos;
            cameraDirection.Normalize();
            cameraUp = up;

            CreateLookAt();

            cameraSteeringOn = false;
            wantedCameraPosition = new Vector3(0, 0, 0);
            speed = 5f;

            // The aspect ratio is taken from the window size once, at construction.
            projection = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(45.0f),
                (float)Game.Window.ClientBounds.Width /
                (float)Game.Window.ClientBounds.Height,
                (float)nearClippingDistance, (float)farClippingDistance);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        Camera CameraInterface.GetCamera
        {
            get { return this; }
        }

        public void setPosition(float x, float y, float z)
        {
            //Check if there is camera steering going on.
            if (!cameraSteeringOn)
            {
                // Example with quizDist 0 and bottom 0: z=120 becomes 70 here and is capped to 50
                // below. x is then kept within -95..95, y is at least 50, and the wanted Z is 150.
                z -= 50;

                if (z < 0) z = 0;

                if (z < quizDist)
                {
                    z = quizDist;
                }

                // Keeps x plus or minus half the depth inside minX..maxX, so the allowed range of
                // x shrinks as z grows.
                if (x + z * 0.5f > maxX) x = maxX - z * 0.5f;
                if (x - z * 0.5f < minX) x = minX + z * 0.5f;
                if(quizDist == 0 && z > 50) z = 50;

                minY = bottom + 30 + z / 2.5f;
                if (y < minY) y = minY;

                wantedCameraPosition.X = x;
                wantedCameraPosition.Y = y;
                wantedCameraPosition.Z = z + 100;
                // Each call moves the camera 10% of the remaining distance, so it approaches the
                // target without reaching it in one step.
                cameraPosition = Vector3.Lerp(cameraPosition, wantedCameraPosition, 0.1f);
            }
            if (shaking)
            {
                shakeDir.X = random.Next(-10, 11);
                shakeDir.Y = random.Next(-10, 11);
                cameraPosition += shakeDir;
                shakeTimer++;
            }
            else if (shakingLittle) {
                shakeDir.X = random.Next(-3, 4);
                shakeDir.Y = random.Next(-3, 4);
                cameraPosition += shakeDir;
                shakeTimer++;
            }
            // Shake counts calls, not time, and stops on the 61st shaken call.
            if(shakeTimer > 60){
                shaking = false;
                shakingLittle = false;
                shakeTimer = 0;
            }
            
        }

        public void setCameraStartPosition(float x, float y, float z)
        {
            this.cameraPosition = new Vector3(x, y, z);
        }

        public override void Update(GameTime gameTime)
        {
            if (zoomOut)
            {
                zoomOutTimer += gameTime.ElapsedGameTime.Milliseconds;
                // quizDist is held at maxZ until more than 4000 ms have passed, then drops to 100.
                if (zoomOutTimer > zoomOutTime)
                {
                    zoomOutTimer = 0;
                    quizDist = 100;
                    zoomOut = false;
                }
                else
                {
                    quizDist = maxZ;
                }
            }

            // The view is rebuilt only here, so position changes from setPosition take effect at
            // the next Update.
            CreateLookAt();

            base.Update(gameTime);
        }

        private void CreateLookAt()
        {
            view = Matrix.CreateLookAt(cameraPosition, cameraPosition + cameraDirection, cameraUp);
        }


        public void ZoomOut()
        {
            zoomOut = true;
            zoomOutTimer = 0;
        }

        public void NewGame()
        {
            setCameraStartPosition(0, 0, -20);
            bottom = 0;
        }
    }
}
