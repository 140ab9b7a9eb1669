/*
 * Moves a short line of text across the screen for a number of frames. A constructor or an
 * Activate overload loads the text, timing, endpoints, color and speed. Update then waits
 * startTime frames, counts lifetime down, and eases position toward endPosition each frame,
 * optionally darkening the color. When a player and camera are given, the start point is found
 * once, right after the wait, by projecting the player's 3D position to the screen, and the text
 * drifts up from there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Infected
{
    public class Item : DrawableGameComponent
    {
        /// <summary>
        /// Capacity 20. The other constructors and every Activate overload empty it with Remove(0,
        /// Length), so the same buffer is refilled instead of replaced.
        /// </summary>
        public StringBuilder text = new StringBuilder(20);

        public int lifetime, startTime, points;
        public Color color;

        /// <summary>
        /// extraPosition is the fixed screen offset added to the projected start point in the
        /// player case, so that text drifts 200 pixels upward without any worldScale adjustment.
        /// </summary>
        public Vector2 position = new Vector2(0), endPosition = new Vector2(0), extraPosition = new Vector2(0.0f, -200.0f);
        /// <summary>
        /// speed is a Vector2.Lerp factor applied each frame, not pixels per frame: 0.1 closes a
        /// tenth of the remaining distance each Update.
        /// </summary>
        private float speed;

        public SpriteFont font;
        private Boolean fading;

        private Player player;
        private Camera camera;

        public Vector2 get2Dfrom3D = new Vector2();
        private Vector3 position3D = new Vector3(0);
        private Viewport viewport;

        private float centerText;  // only used for player recieved points

        /// <summary>
        /// Defaults to 1. Only the Item(Game, float) constructor sets it, and only the Activate
        /// overloads apply it.
        /// </summary>
        private float worldScale = 1f;

        public Item(Game game, float worldScale) : base(game) 
        {
            viewport = game.GraphicsDevice.Viewport;
            this.worldScale = worldScale;
        }

        //used to activate a floating text for one user and one point
        public Item(Game game, int startTime, int lifetime, int points, float positionX, float positionY, float endPositionX, float endPositionY, Color color, float speed, SpriteFont font, bool fading)
            : base(game)
        {
            text.Remove(0, text.Length);
            text.Append(points);

            this.lifetime = lifetime;
            this.startTime = startTime;

            position.X = positionX;
            position.Y = positionY;

            endPosition.X = endPositionX;
            endPosition.Y = endPositionY;
            
            this.color = color;

            this.speed = speed;
            this.font = font;

            this.fading = fading;
        }

        public Item(Game game, int startTime, int lifetime, string text, float positionX, float positionY, float endPositionX, float endPositionY, Color color, float speed, SpriteFont font, bool fading): base(game)
        {
            this.text.Remove(0, this.text.Length);
            this.text.Append(text);
            this.lifetime = lifetime;
            this.startTime = startTime;

            position.X = positionX;
            position.Y = positionY;

            endPosition.X = endPositionX;
            endPosition.Y = endPositionY;

            this.color = color;

            this.speed = speed;
            this.font = font;

            this.fading = fading;
        }

        //used to be updated after each question
        public Item(Game game, int startTime, int lifetime, string text, Color color, float speed, SpriteFont font, bool fading, Player player, Camera camera, float centerText)
            : base(game)
        {
            this.text.Remove(0, this.text.Length);
            this.text.Append(text);

            this.lifetime = lifetime;
            this.startTime = startTime;

            //out of the way
            position.X = -1000;
            // Parked far off screen with endPosition equal to it, so the text stays off screen and
            // does not move until Update projects the real start point.
            position.Y = -1000;

            endPosition = position;

            this.color = color;

            this.speed = speed;
            this.font = font;

            this.fading = fading;

            this.player = player;
            this.camera = camera;

            this.viewport = game.GraphicsDevice.Viewport;

            this.centerText = centerText;
        }

        public void Activate(int startTime, int lifetime, string text, Color color, float speed, SpriteFont font, bool fading, Player player, Camera camera, float centerText)
        {
            this.text.Remove(0, this.text.Length);
            this.text.Append(text);

            this.lifetime = lifetime;
            this.startTime = startTime;

            //out of the way
            position.X = -1000 * worldScale;
            position.Y = -1000 * worldScale;

            endPosition = position;

            this.color = color;

            this.speed = speed * worldScale;
            this.font = font;

            this.fading = fading;

            this.player = player;
            this.camera = camera;

            this.centerText = centerText;
        }       

        //used for one user and one point
        public void Activate(int startTime, int lifetime, int points, float positionX, float positionY, float endPositionX, float endPositionY, Color color, float speed, SpriteFont font, bool fading)
        {
            this.points = points;            
            text.Remove(0, text.Length);
        
            this.lifetime = lifetime;
            this.startTime = startTime;

            position.X = positionX;
            position.Y = positionY;

            endPosition.X = endPositionX;
            endPosition.Y = endPositionY * worldScale;

            this.color = color;

            this.speed = speed * worldScale;
            this.font = font;

            this.fading = fading;
        }

        public void Activate(int startTime, int lifetime, string text, float positionX, float positionY, float endPositionX, float endPositionY, Color color, float speed, SpriteFont font, bool fading)
        {
            this.text.Remove(0, this.text.Length);
            this.text.Append(text);

            this.lifetime = lifetime;
            this.startTime = startTime;

            position.X = positionX;
            position.Y = positionY;

            endPosition.X = endPositionX;
            endPosition.Y = endPositionY * worldScale;

            this.color = color;

            this.speed = speed * worldScale;
            this.font = font;
            
            this.fading = fading;
        }

        public override void Update(GameTime gameTime)
        {
            // Items with no lifetime left skip everything, including base.Update.
            if (lifetime < 1)
                return;

            base.Update(gameTime);

            //used to wait for correct time
            if (startTime > 0)
            {
                // startTime counts Updates, not milliseconds; each Update during the delay only
                // decrements it.
                startTime--;
                return;
            }

            //used if an enemy(player) "recieves" points
            //settings to do it only once
            if (player != null && startTime == 0)
            {
                // Setting startTime to -10 makes both this test and the wait above false from now
                // on. The projection therefore happens once, and the text then travels from that
                // snapshot instead of following the player.
                startTime = -10;
                position = Get2Dfrom3D(player.position, 10);
                // centerText is subtracted in pixels, so passing half the text width centers the
                // text on the projected point.
                position.X -= centerText;
                
                endPosition = position + extraPosition;
            }

            lifetime--;
            // Lerping from the current position each frame gives an eased approach. With speed
            // 0.1, a 200 pixel gap shrinks to 180, then 162, and never quite reaches the end.
            position = Vector2.Lerp(position, endPosition, speed);

            if (!fading)
                return;

            byte fadeSpeed = 2;

            // Channels are bytes, but color.R - fadeSpeed is computed as int, so this test stops a
            // channel at 0 or 1 instead of wrapping to 255. Starting from 255, a channel reaches 1
            // after 127 frames and stays there; alpha is never touched.
            if (color.R - fadeSpeed >= 0)
                color.R -= fadeSpeed;

            if (color.G - fadeSpeed >= 0)
                color.G -= fadeSpeed;

            if (color.B - fadeSpeed >= 0)
                color.B -= fadeSpeed;
        }

        
        //positions a 2D text/sprite to a specific 3D model
        private Vector2 Get2Dfrom3D(Vector3 modelPosition, float yPos)
        {
            // yPos raises the point in world units so the text sits above the model. With
            // Matrix.Identity as the world matrix, modelPosition must already be in world space;
            // projected depth is dropped, and the caller receives a copy of the reused field.
            modelPosition.Y += yPos;
            position3D = viewport.Project(modelPosition, camera.projection, camera.view, Matrix.Identity);
            get2Dfrom3D.X = position3D.X;
            get2Dfrom3D.Y = position3D.Y;

            return get2Dfrom3D;
        }        
    }
}
