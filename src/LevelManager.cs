/*
 * Keeps a vertical stack of terrain levels, each built from the next model in a ten-model rotation
 * or from a separate boss model, spaced by Values.TerrainSeparationDistance. LoadContent must run
 * before NewGame or AddLevel, since both take the models it loads. NewGame seeds four levels,
 * AddLevel appends a pair above the current top, and Update removes the two oldest whenever more
 * than four exist. Draw renders only the first two entries, while DrawLevels renders all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Threading;

namespace Infected
{
    public class LevelManager : DrawableGameComponent
    {

        CameraInterface cameraInterface;
        Model levelModel1;
        Model levelModel2;
        Model levelModel3;
        Model levelModel4;
        Model levelModel5;
        Model levelModel6;
        Model levelModel7;
        Model levelModel8;
        Model levelModel9;
        Model levelModel10;

        /// <summary>
        /// The boss model stays out of the rotation and is placed directly by NewGame and AddLevel.
        /// </summary>
        Model levelModelBoss1;
        
        List<Level> levels = new List<Level>(11);

        public List<Model> levelModels = new List<Model>();
        /// <summary>
        /// Index in levelModels of the model GetNextModel hands out next; NewGame does not reset
        /// it, so a new game continues the rotation where the last one stopped.
        /// </summary>
        public int levelModelCounter;
        
        /// <summary>
        /// Z of every level position; nothing in this class assigns it, so it keeps its default of
        /// 0.
        /// </summary>
        int moveZ;

        Vector3 pos;
        Vector3 pos1;
        Vector3 pos2;
        Vector3 pos3;
        Vector3 pos4;
        /// <summary>
        /// The field initializer runs before the constructor body, so low is one separation step
        /// there and pos2 to pos4 sit at Y 220, 440 and 660; AddLevel grows it by one step per
        /// call.
        /// </summary>
        public int low = Values.TerrainSeparationDistance;

        KeyboardState kState;

        public Texture2D shader;
        
        private Thread thread;

        public LevelManager(Game game)
            : base(game)
        {
            cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface));

            // Level endpos
            // Positioned 220 units apart from each other
            pos1 = new Vector3(0, 0, moveZ);
            pos2 = new Vector3(0, low, moveZ);
            pos3 = new Vector3(0, low * 2, moveZ);
            pos4 = new Vector3(0, low * 3, moveZ);  
        }

        protected override void LoadContent()
        {
            // Asset numbers differ from field numbers (levelModel1 loads level_model2, levelModel6
            // loads level_model1), and the rotation follows the field order used in the Add calls
            // below.
            levelModel1 = Game.Content.Load<Model>("ModelsLevels\\level_model2");
            levelModel2 = Game.Content.Load<Model>("ModelsLevels\\level_model6");
            levelModel3 = Game.Content.Load<Model>("ModelsLevels\\level_model3");
            levelModel4 = Game.Content.Load<Model>("ModelsLevels\\level_model4");
            levelModel5 = Game.Content.Load<Model>("ModelsLevels\\level_model5");
            levelModel6 = Game.Content.Load<Model>("ModelsLevels\\level_model1");
            levelModel7 = Game.Content.Load<Model>("ModelsLevels\\level_model7");
            levelModel8 = Game.Content.Load<Model>("ModelsLevels\\level_model8");
            levelModel9 = Game.Content.Load<Model>("ModelsLevels\\level_model9");
            levelModel10 = Game.Content.Load<Model>("ModelsLevels\\level_model10");
            
            levelModelBoss1 = Game.Content.Load<Model>("ModelsLevels\\level_ModelBoss1");
            
            levelModels.Add(levelModel1);
            levelModels.Add(levelModel2);
            levelModels.Add(levelModel3);
            levelModels.Add(levelModel4);
            levelModels.Add(levelModel5);
            levelModels.Add(levelModel6);
            levelModels.Add(levelModel7);
            levelModels.Add(levelModel8);
            levelModels.Add(levelModel9);
            levelModels.Add(levelModel10);

            thread = new Thread(new ThreadStart(DrawLevels));

            base.LoadContent();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

       
        public void NewGame()
        {
            // Clearing first lets NewGame be called again without stacking new levels on old ones;
            // the two regular levels take the next two models from the rotation.
            levels.Clear();

            levels.Add(new Level(Game, GetNextModel(), 1f, pos1, false, shader, GraphicsDevice));
            levels.Add(new Level(Game, levelModelBoss1, 1f, pos2, true, shader, GraphicsDevice));
            levels.Add(new Level(Game, GetNextModel(), 1f, pos3, false, shader, GraphicsDevice));

            levels.Add(new Level(Game, levelModelBoss1, 1f, pos4, true, shader, GraphicsDevice));

            Values.levelOffset = new Vector3(0,0,0);
        }

        public override void Update(GameTime gameTime)
        {
            // Remove already created levels from the array
            if (levels.Count > 4)
            {
                // Two removals per frame match the two levels AddLevel appends; six levels drop to
                // four here, while eight need two frames to get back to four.
                levels.RemoveAt(0);
                levels.RemoveAt(0);
            }

            bool changeLevel = false;
            
            kState = Keyboard.GetState();

            if (kState.IsKeyDown(Keys.Z))
            {
                if (!changeLevel)
                {
                    changeLevel = true;
                }
                else
                {
                    changeLevel = false;
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.BlendState = BlendState.NonPremultiplied;
            
            for(int i = 0; i < levels.Count; i ++)
            {
                // Only the two oldest entries are drawn, which after trimming are the lowest pair
                // in the stack.
                if(i == 0 || i == 1)
                levels[i].Draw();
            }
            
            base.Draw(gameTime);
        }

        public void DrawLevels()
        {
            GraphicsDevice.BlendState = BlendState.NonPremultiplied;

            for (int i = 0; i < levels.Count; i++)
            {
                levels[i].Draw();
            }
        }

        public void AddLevel(Vector3 color1, Vector3 color2)
        {
            low += Values.TerrainSeparationDistance;
            
            // Builds on the last entry's Y, so the list must not be empty, and levels[Count - 1]
            // throws after ClearLevels; a top level at Y 660 yields new levels at 880 and 1100.
            pos = new Vector3(0, levels[levels.Count - 1].position.Y + Values.TerrainSeparationDistance, moveZ);
            // Empty terrain
            levels.Add(new Level(Game, GetNextModel(), 1f, pos, false, shader, GraphicsDevice));
         
            // Terrain with FOG
            pos.Y += Values.TerrainSeparationDistance;
            levels.Add(new Level(Game, levelModelBoss1, 1f, pos, false, shader, GraphicsDevice));

            // Colors go to the pair just added, counted back from the end: color1 to the regular
            // level, color2 to the boss-model level.
            levels[levels.Count - 2].levelColor = color1;
            levels[levels.Count - 1].levelColor = color2;
        }

        private Model GetNextModel()
        {
            // Returns the model at the current index, then advances with wraparound; with ten
            // models, counter 9 returns the tenth model and resets to 0.
            int current = levelModelCounter;

            // Increase modelcounter
            levelModelCounter++;

            // If counter gets bigger than amount of different models, turn it back to 0
            if (levelModelCounter == levelModels.Count)
            {
                levelModelCounter = 0;
            }

            // Return model based on level modelcounter
            return levelModels[current];
        }

        public void ClearLevels()
        {
            levels.Clear();
        }
    }
}
