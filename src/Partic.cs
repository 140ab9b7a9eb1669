/*
 * A single pooled sprite particle: emitters set its world position, goal, direction, speed, scale
 * and lifetime, then call Update each frame while lifetime is above 0. Update moves the particle
 * in 3D by a rule chosen by type, usually shrinks it, scales its size by how far the camera is
 * pulled back, and projects the result to screen space through the camera service's view and
 * projection, leaving it in position and rectangle. Lifetime falls by one per Update for every
 * type but 9, which ends only when it reaches its goal.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Infected
{
    public class Partic
    {
        public Vector2 position;
        public Vector2 goal;

        public Vector3 position3D;
        public Vector3 goal3D;
        public Vector3 direction;
        public float speed;
        public int lifetime;
        public int initialLifetime;

        public Color color;

        public int type;

        public Texture2D texture;
        public Rectangle rectangle;
        float recWidth;
        float recHeight;

        float cameraDistance;

        Viewport viewport;

        public float scale;
        public float rotation;

        public Vector2 origin = new Vector2();
        public Vector2 get2Dfrom3D = new Vector2();
        public Vector3 originalPos;
        CameraInterface cameraInterface;
        public Vector2 adjustPosition = new Vector2(0, 0);

        /// <summary>
        /// Sway direction for types 8 and 10; it is not reset when an emitter reuses the particle,
        /// so a recycled particle may start by swaying left.
        /// </summary>
        bool goingRight = true;

        public Partic(Game game, Texture2D texture, int type)
        {
            cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface));

            viewport = game.GraphicsDevice.Viewport;

            this.type = type;
            this.texture = texture;
            recWidth = texture.Width;
            recHeight = texture.Height;
            rectangle = new Rectangle(-1000, -1000, 0, 0);
        }

        public void Update()
        {
            // Types 2 to 5 run this block and then fall through to the type chain below, where
            // none of the branches match them.
            if (type == 2 || type == 5 || type == 3 || type == 4)
            {
                // initialLifetime / 2 is integer division. Example with initialLifetime 240:
                // shrinking starts once lifetime drops below 120 and takes 3/240 = 0.0125 per
                // update, so scale 1 hits 0 after 80 updates, before the lifetime ends.
                if (lifetime < initialLifetime / 2)
                {
                    scale -= 3f / initialLifetime;
                }

                if (scale < 0.01f)
                {
                    scale = 0;
                }


                // The size factor drops as the camera moves back in Z: with positive maxZ, Z 100
                // gives 1, 100 plus half of maxZ gives 0.5, and anything past 100 plus 0.7 of maxZ
                // is held at 0.3. There is no upper clamp, so Z below 100 enlarges the sprite.
                cameraDistance = 1 - ((cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ);
                if (cameraDistance < 0.3f)
                {
                    cameraDistance = 0.3f;
                }
                rectangle.Width = (int)(recWidth * cameraDistance * scale);
                rectangle.Height = (int)(recHeight * cameraDistance * scale);

                // The first half of life eases toward goal3D by the fraction speed of the
                // remaining gap each update; the second half drifts along direction at 0.1 per
                // update.
                if (lifetime >= initialLifetime / 2)
                {
                    position3D = Vector3.Lerp(position3D, goal3D, speed);
                }
                else
                {
                    position3D += direction * 0.1f;
                }

                // Subtracting half the size centres the rectangle on the projected point.
                position = Get2Dfrom3D(position3D);
                position.X = position.X - (rectangle.Width / 2);
                position.Y = position.Y - (rectangle.Height / 2);

                rectangle.X = (int)position.X;
                rectangle.Y = (int)position.Y;
            }

            if (type == 6 || type == 7)
            {
                // Shrinks by 1/initialLifetime per update, so it takes initialLifetime updates to
                // go from scale 1 to 0; movement is one full direction step per update and ignores
                // speed.
                scale -= 1f / initialLifetime;

                if (scale < 0.01f)
                {
                    scale = 0;
                }

                cameraDistance = 1 - ((cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ);
                if (cameraDistance < 0.3f)
                {
                    cameraDistance = 0.3f;
                }
                rectangle.Width = (int)(recWidth * cameraDistance * scale);
                rectangle.Height = (int)(recHeight * cameraDistance * scale);

                position3D += direction;

                position = Get2Dfrom3D(position3D);
                position.X = position.X - (rectangle.Width / 2);
                position.Y = position.Y - (rectangle.Height / 2);

                rectangle.X = (int)position.X;
                rectangle.Y = (int)position.Y;
            }
            else if (type == 40)
            {
                // Shrinks 1.5 times as fast, vanishing after two thirds of initialLifetime
                // updates, and also climbs 2 units in Y each update on top of direction times
                // speed.
                scale -= 1.5f / initialLifetime;

                if (scale < 0.01f)
                {
                    scale = 0;
                }

                float cameraDistance1 = 1 - ((cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ);
                if (cameraDistance1 < 0.3f)
                {
                    cameraDistance1 = 0.3f;
                }
                rectangle.Width = (int)(recWidth * cameraDistance1 * scale);
                rectangle.Height = (int)(recHeight * cameraDistance1 * scale);

                position3D += direction * speed;
                position3D.Y += 2;

                position = Get2Dfrom3D(position3D);
                position.X = position.X - (rectangle.Width / 2);
                position.Y = position.Y - (rectangle.Height / 2);

                rectangle.X = (int)position.X;
                rectangle.Y = (int)position.Y;
            }
            else if (type == 1)
            {

                // Size here comes only from camera distance, halved and floored at 0.2, not from
                // the scale an emitter set.
                scale = (1 - ((cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ)) * 0.5f;
                if (scale < 0.2f)
                {
                    scale = 0.2f;
                }

                position = Get2Dfrom3D(position3D);
                position.X = position.X - (rectangle.Width / 2);
                position.Y = position.Y - (rectangle.Height / 2);

                origin.X = origin.X - (rectangle.Width / 2);
                origin.Y = origin.Y - (rectangle.Height / 2);

            }
            else if (type == 8 || type == 10)
            {

                // Types 8 and 10 rise by speed each update and sway in X between originalPos.X - 5
                // and originalPos.X + 5, turning at each edge.
                scale -= 1f / initialLifetime;

                if (scale < 0)
                {
                    scale = 0;
                }

                cameraDistance = 1 - ((cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ);
                if (cameraDistance < 0.2f)
                {
                    cameraDistance = 0.2f;
                }
                rectangle.Width = (int)(recWidth * cameraDistance * scale);
                rectangle.Height = (int)(recHeight * cameraDistance * scale);

                position3D.Y += speed;

                // The sway step is largest at the centre and shrinks toward the edges. Example
                // with speed 0.2: at the centre the step is 0.2 × 0.5 × 5 = 0.5, and 4 units out
                // it is 0.1; the 0.1 floor also covers positions past the edge, where the product
                // goes negative.
                float period = speed * (0.5f * (5 - Math.Abs(originalPos.X - position3D.X)));
                if (period < 0.1f)
                {
                    period = 0.1f;
                }

                if (goingRight && position3D.X < originalPos.X + 5)
                {
                    position3D.X += period;
                }
                else if (goingRight && position3D.X >= originalPos.X + 5)
                {
                    goingRight = false;
                }
                else if (!goingRight && position3D.X > originalPos.X - 5)
                {
                    position3D.X -= period;
                }
                else if (!goingRight && position3D.X <= originalPos.X - 5)
                {
                    goingRight = true;
                }

                position = Get2Dfrom3D(position3D);
                position.X = position.X - (rectangle.Width / 2);
                position.Y = position.Y - (rectangle.Height / 2);

                rectangle.X = (int)position.X;
                rectangle.Y = (int)position.Y;
            }
            else if (type == 9)
            {

                float cameraDistance1 = 1 - ((cameraInterface.GetCamera.cameraPosition.Z - 100) / cameraInterface.GetCamera.maxZ);
                if (cameraDistance1 < 0.3f)
                {
                    cameraDistance1 = 0.3f;
                }
                // Type 9 ignores scale and is sized at half the texture times the camera factor.
                rectangle.Width = (int)((recWidth * 0.5f) * cameraDistance1);
                rectangle.Height = (int)((recHeight * 0.5f) * cameraDistance1);

                position3D += direction * speed;

                position = Get2Dfrom3D(position3D);
                position.X = position.X - (rectangle.Width / 2);
                position.Y = position.Y - (rectangle.Height / 2);

                rectangle.X = (int)position.X;
                rectangle.Y = (int)position.Y;

                // The arrival test is an open 3-unit box around goal3D in X and Y only; on arrival
                // the particle frees its slot and is parked off screen at -1000.
                if (position3D.X > goal3D.X - 3 && position3D.X < goal3D.X + 3 &&
                   position3D.Y > goal3D.Y - 3 && position3D.Y < goal3D.Y + 3)
                {
                    lifetime = 0;
                    position = new Vector2(-1000, -1000);
                    position3D = new Vector3(-1000, -1000, 0);
                    rectangle.X = -1000;
                    rectangle.Y = -1000;
                }
            }
            else if (type == 11)
            {
                // Fixed 10×10 size, and the rectangle's corner, not its centre, sits on the
                // projected point.
                rectangle.Width = 10;
                rectangle.Height = 10;
                position3D += direction * speed;

                position = Get2Dfrom3D(position3D);

                rectangle.X = (int)position.X;
                rectangle.Y = (int)position.Y;
            }

            if (type != 9)
            {
                lifetime--;
            }
        }

        private Vector2 Get2Dfrom3D(Vector3 modelPosition)
        {
            // With the identity world matrix, position3D is treated as a world position; the
            // projected depth in Z is discarded.
            Vector3 screenPts = viewport.Project(modelPosition,
            cameraInterface.GetCamera.projection,
            cameraInterface.GetCamera.view,
            Matrix.Identity);

            get2Dfrom3D.X = screenPts.X;
            get2Dfrom3D.Y = screenPts.Y;

            return get2Dfrom3D;
        }
    }
}
