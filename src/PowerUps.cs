/*
 * Loads four pickup models and keeps exactly one PowerUp per kind (medpack, energypack, coin,
 * quest), all held in puList. Update moves every active pickup and advances one spin angle that
 * all of them share. Draw renders each active pickup with its own model and scale, the shared
 * spin, camera matrices read from a CameraInterface service, and three point lights. The Add
 * methods reuse the single instance of their kind, so placing a second pickup of a kind moves the
 * first rather than adding another. The quest pickup is hidden in Draw while inactivateSQuest is
 * true, but Update still moves it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Infected
{
    public class PowerUps
    {
        Viewport viewport;

        /// <summary>
        /// Looked up from the game services in the constructor; Draw reads projection, view and
        /// camera position through it every frame, so the service must be registered before this
        /// class is built.
        /// </summary>
        CameraInterface cameraInterface;

        Model medPackModel;
        Model energyPackModel;
        Model coinModel;
        Model questModel;

        /// <summary>
        /// Absolute bone transforms, computed once per model in the constructor; Draw multiplies
        /// each mesh's entry in front of the per-pickup world matrix so sub-meshes keep their place
        /// inside the model.
        /// </summary>
        Matrix[] transformsMedPack;
        Matrix[] transformsEnergyPack;
        Matrix[] transformsCoin;
        Matrix[] transformsQuest;
        /// <summary>
        /// Scratch world matrices, rebuilt in Draw for every active pickup of that kind.
        /// </summary>
        Matrix medPackMatrix;
        Matrix energyPackMatrix;
        Matrix coinMatrix;
        Matrix questMatrix;

        /// <summary>
        /// Holds the four shared instances in the order medpack, energypack, coin, quest; Update
        /// and Draw walk it by index.
        /// </summary>
        public List<PowerUp> puList = new List<PowerUp>(4);
        public PowerUp medpack;
        public PowerUp energypack;
        public PowerUp coin;
        public PowerUp quest;

        /// <summary>
        /// Only Draw reads this flag: while it is true the quest pickup is skipped on screen, yet
        /// it stays active and keeps falling in Update.
        /// </summary>
        public bool inactivateSQuest = false;

        /// <summary>
        /// Uniform scales applied first in each world matrix; the energy pack uses 0.2, twice the
        /// medpack and coin, and the quest uses 0.08.
        /// </summary>
        float medPackScale = 0.1f;
        float energyPackScale = 0.2f;
        float coinScale = 0.1f;
        float questScale = 0.08f;

        /// <summary>
        /// Shared Y-axis angle in radians, advanced by 0.1 per Update, so every pickup spins in
        /// step; one full turn takes about 63 updates (2π / 0.1 ≈ 62.8).
        /// </summary>
        float rotation;

        /// <summary>
        /// Order matters: the camera service and models are loaded before the four instances are
        /// built and added to puList. The new instances leave active at its default false, so
        /// nothing is updated or drawn until one of the Add methods places it.
        /// </summary>
        public PowerUps(Game game)
        {
            cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface));

            viewport = game.GraphicsDevice.Viewport;

            medPackModel = game.Content.Load<Model>("Models/medPack");
            transformsMedPack = new Matrix[medPackModel.Bones.Count];
            medPackModel.CopyAbsoluteBoneTransformsTo(transformsMedPack);

            energyPackModel = game.Content.Load<Model>("Models/powerpill");
            transformsEnergyPack = new Matrix[energyPackModel.Bones.Count];
            energyPackModel.CopyAbsoluteBoneTransformsTo(transformsEnergyPack);

            coinModel = game.Content.Load<Model>("Models/Coin");
            transformsCoin = new Matrix[coinModel.Bones.Count];
            coinModel.CopyAbsoluteBoneTransformsTo(transformsCoin);

            questModel = game.Content.Load<Model>("Models/quest");
            transformsQuest = new Matrix[questModel.Bones.Count];
            questModel.CopyAbsoluteBoneTransformsTo(transformsQuest);

            // All four start at the origin; their real position is set by the matching Add method.
            medpack = new PowerUp("medpack", new Vector3(0, 0, 0));
            energypack = new PowerUp("energypack", new Vector3(0, 0, 0));
            coin = new PowerUp("coin", new Vector3(0, 0, 0));
            quest = new PowerUp("quest", new Vector3(0, 0, 0));

            puList.Add(medpack);
            puList.Add(energypack);
            puList.Add(coin);
            puList.Add(quest);
        }

        /// <summary>
        /// Only active pickups fall, but the spin angle advances on every call, so a pickup that
        /// appears later joins the current rotation.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < puList.Count; i++)
            {
                if (puList[i].active)
                {
                    puList[i].Update();
                }
            }

            rotation += 0.1f;
        }

        /// <summary>
        /// Each active pickup is matched to a model by comparing its type string with the four
        /// names set in the constructor; an entry whose string matches none of them is silently not
        /// drawn. Every world matrix is scale, then rotation about Y, then translation, so the
        /// model shrinks and spins about its own origin before being moved to its position.
        /// </summary>
        public void Draw()
        {
            for (int i = 0; i < puList.Count; i++)
            {
                if (puList[i].active && puList[i].type == "medpack")
                {
                    medPackMatrix = Matrix.CreateScale(medPackScale) * Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(puList[i].position);
                    foreach (ModelMesh mesh in medPackModel.Meshes)
                    {
                        foreach (Effect part in mesh.Effects)
                        {
                            // Bone transform first, then the pickup matrix, so each mesh is placed
                            // inside the model before the whole model is scaled, spun and moved.
                            part.Parameters["World"].SetValue(transformsMedPack[mesh.ParentBone.Index] * medPackMatrix);
                            part.Parameters["Projection"].SetValue(cameraInterface.GetCamera.projection);                
                            part.Parameters["View"].SetValue(cameraInterface.GetCamera.view);
                            part.Parameters["CameraPosition"].SetValue(cameraInterface.GetCamera.cameraPosition);

                            // Three lights are read from Values.pointLightPositions and shifted by
                            // Values.levelOffset, so that array needs at least three entries; the
                            // models' effects must declare every parameter named in this block.
                            part.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0] + Values.levelOffset);
                            part.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1] + Values.levelOffset);
                            part.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2] + Values.levelOffset);
                            part.Parameters["PointLight1Range"].SetValue(150f);
                            part.Parameters["PointLight2Range"].SetValue(150f);
                            part.Parameters["PointLight3Range"].SetValue(150f);
                            part.Parameters["PointLight1Color"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["PointLight2Color"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["PointLight3Color"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["SpecularColor"].SetValue(new Vector4(1, 1, 1, 1));
                            // The medpack gets no specular highlight and its branch does not set
                            // Shiny, while the other three kinds use 0.2 and set Shiny to true.
                            part.Parameters["SpecularIntensity"].SetValue(0f);
                            part.Parameters["AmbientColor"].SetValue(new Vector4(0.5f, 0.5f, 0.5f, 1));
                            part.Parameters["AmbientIntensity"].SetValue(0.5f);
                        }
                        // Drawn only after every effect on the mesh has its parameters for this
                        // pickup.
                        mesh.Draw();
                    }
                }

                else if (puList[i].active && puList[i].type == "energypack")
                {
                    // Same steps as the medpack branch, but with the energy pack's larger scale
                    // and bone transforms.
                    energyPackMatrix = Matrix.CreateScale(energyPackScale) * Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(puList[i].position);
                    foreach (ModelMesh mesh in energyPackModel.Meshes)
                    {
                        foreach (Effect part in mesh.Effects)
                        {
                            part.Parameters["World"].SetValue(transformsEnergyPack[mesh.ParentBone.Index] * energyPackMatrix);
                            part.Parameters["Projection"].SetValue(cameraInterface.GetCamera.projection);
                            part.Parameters["View"].SetValue(cameraInterface.GetCamera.view);
                            part.Parameters["CameraPosition"].SetValue(cameraInterface.GetCamera.cameraPosition);

                            part.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0] + Values.levelOffset);
                            part.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1] + Values.levelOffset);
                            part.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2] + Values.levelOffset);
                            part.Parameters["PointLight1Range"].SetValue(150f);
                            part.Parameters["PointLight2Range"].SetValue(150f);
                            part.Parameters["PointLight3Range"].SetValue(150f);
                            part.Parameters["PointLight1Color"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["PointLight2Color"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["PointLight3Color"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["SpecularColor"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["SpecularIntensity"].SetValue(0.2f);
                            part.Parameters["AmbientColor"].SetValue(new Vector4(0.5f, 0.5f, 0.5f, 1));
                            part.Parameters["AmbientIntensity"].SetValue(0.5f);
                            // Sets the Shiny switch on the energy pack's effects; the medpack
                            // branch never sets it.
                            part.Parameters["Shiny"].SetValue(true);
                        }
                        mesh.Draw();
                    }
                }

                else if (puList[i].active && puList[i].type == "coin")
                {
                    // Coin branch, built the same way with its own scale and bone transforms.
                    coinMatrix = Matrix.CreateScale(coinScale) * Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(puList[i].position);
                    foreach (ModelMesh mesh in coinModel.Meshes)
                    {
                        foreach (Effect part in mesh.Effects)
                        {
                            part.Parameters["World"].SetValue(transformsCoin[mesh.ParentBone.Index] * coinMatrix);
                            part.Parameters["Projection"].SetValue(cameraInterface.GetCamera.projection);
                            part.Parameters["View"].SetValue(cameraInterface.GetCamera.view);
                            part.Parameters["CameraPosition"].SetValue(cameraInterface.GetCamera.cameraPosition);

                            part.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0] + Values.levelOffset);
                            part.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1] + Values.levelOffset);
                            part.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2] + Values.levelOffset);
                            part.Parameters["PointLight1Range"].SetValue(150f);
                            part.Parameters["PointLight2Range"].SetValue(150f);
                            part.Parameters["PointLight3Range"].SetValue(150f);
                            part.Parameters["PointLight1Color"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["PointLight2Color"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["PointLight3Color"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["SpecularColor"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["SpecularIntensity"].SetValue(0.2f);
                            part.Parameters["AmbientColor"].SetValue(new Vector4(0.5f, 0.5f, 0.5f, 1));
                            part.Parameters["AmbientIntensity"].SetValue(0.5f);
                            part.Parameters["Shiny"].SetValue(true);
                        }
                        mesh.Draw();
                    }
                }

                else if (puList[i].active && puList[i].type == "quest" && !inactivateSQuest)
                {
                    // Reached only while inactivateSQuest is false; when it is true the active
                    // quest pickup falls through every branch and is not drawn that frame.
                    questMatrix = Matrix.CreateScale(questScale) * Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(puList[i].position);
                    foreach (ModelMesh mesh in questModel.Meshes)
                    {
                        foreach (Effect part in mesh.Effects)
                        {
                            part.Parameters["World"].SetValue(transformsQuest[mesh.ParentBone.Index] * questMatrix);
                            part.Parameters["Projection"].SetValue(cameraInterface.GetCamera.projection);
                            part.Parameters["View"].SetValue(cameraInterface.GetCamera.view);
                            part.Parameters["CameraPosition"].SetValue(cameraInterface.GetCamera.cameraPosition);

                            part.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0] + Values.levelOffset);
                            part.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1] + Values.levelOffset);
                            part.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2] + Values.levelOffset);
                            part.Parameters["PointLight1Range"].SetValue(150f);
                            part.Parameters["PointLight2Range"].SetValue(150f);
                            part.Parameters["PointLight3Range"].SetValue(150f);
                            part.Parameters["PointLight1Color"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["PointLight2Color"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["PointLight3Color"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["SpecularColor"].SetValue(new Vector4(1, 1, 1, 1));
                            part.Parameters["SpecularIntensity"].SetValue(0.2f);
                            part.Parameters["AmbientColor"].SetValue(new Vector4(0.5f, 0.5f, 0.5f, 1));
                            part.Parameters["AmbientIntensity"].SetValue(0.5f);
                            part.Parameters["Shiny"].SetValue(true);
                        }
                        mesh.Draw();
                    }
                }

            }
        }

        /// <summary>
        /// Moves the one medpack instance to the given position and turns it on with falling reset
        /// to true; called while the medpack is already showing, it jumps to the new spot instead
        /// of creating a second one.
        /// </summary>
        public void AddMedPack(Vector3 position)
        {
            medpack.position = position;
            medpack.active = true;
            medpack.falling = true;
        }

        /// <summary>
        /// Same reuse rule for the single energy pack instance.
        /// </summary>
        public void AddEnergyPack(Vector3 position)
        {
            energypack.position = position;
            energypack.active = true;
            energypack.falling = true;
        }

        /// <summary>
        /// Same reuse rule for the single coin instance.
        /// </summary>
        public void AddCoin(Vector3 position)
        {
            coin.position = position;
            coin.active = true;
            coin.falling = true;
        }

        /// <summary>
        /// Same reuse rule for the single quest instance; it still stays hidden while
        /// inactivateSQuest is true.
        /// </summary>
        public void AddQuest(Vector3 position)
        {
            quest.position = position;
            quest.active = true;
            quest.falling = true;
        }

    }
}
