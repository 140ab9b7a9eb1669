/*
 * Keeps a fixed pool of eight indicator symbols, four of each of two kinds, and draws them using
 * two models loaded once. The constructor loads the models, caches their bone transforms and fills
 * the pool. The Activate methods give a player an idle symbol of one kind, and the Inactivate
 * methods release it again. Update advances only active symbols, which follow their player's
 * position. Draw renders each active symbol with the camera from the game services and three point
 * lights built from `Values`.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;

namespace Infected
{
    // Luokka sisältää symbolien koodin
    public class Symbols
    {
        private Viewport viewport; // näytön rajat
        private Model boostModel; // +boost symbolin malli
        private Model juiceModel; // +juice symbolin malli
        /// <summary>
        /// The capacity of 2 is only an initial size; the constructor adds eight symbols and the
        /// list grows to hold them.
        /// </summary>
        public List<Symbol> symbolList = new List<Symbol>(2); // luodaan lista, jossa on symboleja
        private Matrix[] transformsBoost; // boost symbolin animaatio- ja materiaalimuutos
        private Matrix[] transformsJuice; // juice symbolin animaatio- ja materiaalimuutos
        private Matrix boostMatrix; // boost symbolin valaistus ja liikemäärä
        private Matrix juiceMatrix; // juice symbolin valaistus ja liikemäärä
        private CameraInterface cameraInterface; // otetaan kamera rajapinta

        public Symbols(Game game) // Konstruktori
        {
            // A `CameraInterface` service must be registered before this constructor runs, because
            // `Draw` reads the camera through this reference on every frame.
            cameraInterface = (CameraInterface)game.Services.GetService(typeof(CameraInterface)); // saadaan kameran rajapinta
            viewport = game.GraphicsDevice.Viewport; // haetaan graafinen rajapinta

            // boost symbolin mallin lataaminen, animaatio- ja materiaalimuutos
            boostModel = game.Content.Load<Model>("Models/powerpill");
            // The bone transforms are copied once here and reused by every draw call, since the
            // shown code never changes the models' bones.
            transformsBoost = new Matrix[boostModel.Bones.Count];
            boostModel.CopyAbsoluteBoneTransformsTo(transformsBoost);

            // juice symbolin mallin lataaminen, animaatio- ja materiaalimuutos
            juiceModel = game.Content.Load<Model>("Models/medPack");
            transformsJuice = new Matrix[juiceModel.Bones.Count];
            juiceModel.CopyAbsoluteBoneTransformsTo(transformsJuice);

            // Symbols are added in alternating boost and juice pairs, giving four of each. At most
            // four players can show the same kind at once; a fifth activation of that kind finds
            // no idle symbol and does nothing.
            for (int i = 0; i < 4; i++) // lista, jolla nakyy kuituisen neljä boost ja juice syboliä
            {
                symbolList.Add(new Symbol("boost"));
                symbolList.Add(new Symbol("juice"));
            }
        }

        public void Update() // Päivitys metodi, joka kutsuu symbolien update metodia, kun ne ovat aktivoitu
        {
            // Inactive symbols are skipped, which matters because their `player` stays null until
            // an Activate method sets it, and `Symbol.Update` reads it.
            for (int i = 0; i < symbolList.Count; i++)
            {
                if (symbolList[i].active == true)
                {
                    symbolList[i].Update();
                }

            }
        }

        public void Draw() // Piirretään aktiivisia symboleja
        {
            for (int i = 0; i < symbolList.Count; i++)
            {
                if (symbolList[i].active == true && symbolList[i].type == "boost") // Jos löytyy aktiivinen boost symboli
                {
                    // XNA multiplies row vectors, so the model is scaled first, then rotated about
                    // its own origin, and then moved to the symbol's position above the player.
                    boostMatrix = Matrix.CreateScale(symbolList[i].scale) *
                        Matrix.CreateFromYawPitchRoll(symbolList[i].rotation.Y, symbolList[i].rotation.X, symbolList[i].rotation.Z) *
                        Matrix.CreateTranslation(symbolList[i].position); // boost symbolin skaalaus, rotaatio ja transalation

                    for (int j = 0; j < boostModel.Meshes.Count; j++) // valaistus ja muut tehosteet boost symbolille
                    {
                        foreach (Effect effect in boostModel.Meshes[j].Effects) // käy läpi vastaantuleva tehoste
                        {
                            // The parent bone's absolute transform comes first so each mesh sits
                            // in its place within the model before the whole symbol is scaled,
                            // rotated and moved.
                            effect.Parameters["World"].SetValue(transformsBoost[boostModel.Meshes[j].ParentBone.Index] * boostMatrix);
                            effect.Parameters["Projection"].SetValue(cameraInterface.GetCamera.projection);
                            effect.Parameters["View"].SetValue(cameraInterface.GetCamera.view);
                            effect.Parameters["CameraPosition"].SetValue(cameraInterface.GetCamera.cameraPosition);
                            // The light positions are shifted by the level offset so the lights
                            // move together with the level geometry.
                            effect.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0] + Values.levelOffset);
                            effect.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1] + Values.levelOffset);
                            effect.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2] + Values.levelOffset);
                            // Every effect on this model must declare each parameter name used
                            // here, because the values are set through name lookups.
                            effect.Parameters["PointLight1Range"].SetValue(150.0f);
                            effect.Parameters["PointLight2Range"].SetValue(150.0f);
                            effect.Parameters["PointLight3Range"].SetValue(150.0f);
                            effect.Parameters["PointLight1Color"].SetValue(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                            effect.Parameters["PointLight2Color"].SetValue(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                            effect.Parameters["PointLight3Color"].SetValue(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                            effect.Parameters["SpecularColor"].SetValue(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                            effect.Parameters["SpecularIntensity"].SetValue(0.0f);
                            effect.Parameters["AmbientColor"].SetValue(new Vector4(0.5f, 0.5f, 0.5f, 1.0f));
                            effect.Parameters["AmbientIntensity"].SetValue(0.5f);
                        }
                        // A mesh is drawn only after all of its effects have their parameters for
                        // this frame.
                        boostModel.Meshes[j].Draw(); // piirto
                    }
                }
                else if (symbolList[i].active == true && symbolList[i].type == "juice") // Jos löytyy aktiivinen juice symboli
                {
                    // Same build as the boost matrix; only the model and its cached bone
                    // transforms differ.
                    juiceMatrix = Matrix.CreateScale(symbolList[i].scale) *
                        Matrix.CreateFromYawPitchRoll(symbolList[i].rotation.Y, symbolList[i].rotation.X, symbolList[i].rotation.Z) *
                        Matrix.CreateTranslation(symbolList[i].position); // juice symbolin skaalaus, rotaatio ja transalation

                    for (int j = 0; j < juiceModel.Meshes.Count; j++) // valaistus ja muut tehosteet juice symbolille
                    {
                        foreach (Effect effect in juiceModel.Meshes[j].Effects) // käy läpi vastaantuleva tehoste
                        {
                            // Uses the juice model's own bone transforms, which were cached
                            // separately in the constructor.
                            effect.Parameters["World"].SetValue(transformsJuice[juiceModel.Meshes[j].ParentBone.Index] * juiceMatrix);
                            effect.Parameters["Projection"].SetValue(cameraInterface.GetCamera.projection);
                            effect.Parameters["View"].SetValue(cameraInterface.GetCamera.view);
                            effect.Parameters["CameraPosition"].SetValue(cameraInterface.GetCamera.cameraPosition);
                            effect.Parameters["PointLight1Pos"].SetValue(Values.pointLightPositions[0] + Values.levelOffset);
                            effect.Parameters["PointLight2Pos"].SetValue(Values.pointLightPositions[1] + Values.levelOffset);
                            effect.Parameters["PointLight3Pos"].SetValue(Values.pointLightPositions[2] + Values.levelOffset);
                            effect.Parameters["PointLight1Range"].SetValue(150.0f);
                            effect.Parameters["PointLight2Range"].SetValue(150.0f);
                            effect.Parameters["PointLight3Range"].SetValue(150.0f);
                            effect.Parameters["PointLight1Color"].SetValue(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                            effect.Parameters["PointLight2Color"].SetValue(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                            effect.Parameters["PointLight3Color"].SetValue(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                            effect.Parameters["SpecularColor"].SetValue(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
                            effect.Parameters["SpecularIntensity"].SetValue(0.0f);
                            effect.Parameters["AmbientColor"].SetValue(new Vector4(0.5f, 0.5f, 0.5f, 1.0f));
                            effect.Parameters["AmbientIntensity"].SetValue(0.5f);
                        }
                        juiceModel.Meshes[j].Draw(); // piirto
                    }
                }
            }
        }

        // Aktivoi boost symbolin
        public void ActivateBoostSymbol(int playerNumber, Player player)
        {
            // First pass: a player may have only one active boost symbol, so a second request
            // returns before any symbol is changed.
            for (int i = 0; i < symbolList.Count; i++)
            {
                if (symbolList[i].active == true &&
                    symbolList[i].type == "boost" &&
                    symbolList[i].playerNumber == playerNumber)
                { 
                    // Jos  löytyy jo aktiivinen boost symboli (Bonus, Tehospilleri) yksi pelaaja kohden, poistutaan aliohjelmasta
                    return;
                }
            }

            // Second pass: claims the first idle boost symbol in list order.
            for (int i = 0; i < symbolList.Count; i++)
            {
                if (symbolList[i].active == false && symbolList[i].type == "boost")
                {
                    // Muussa tapauksessa Aktivoi boost symbolin
                    symbolList[i].playerNumber = playerNumber;
                    // Setting the player reference is what makes `Symbol.Update` place this symbol
                    // above that player.
                    symbolList[i].player = player;
                    symbolList[i].active = true;
                    // Resets the pulse so it starts from the base size. For boost, the base is
                    // 0.05 and each update adds 0.0025, so the scale passes 0.1 after about
                    // twenty-one updates and then shrinks back.
                    symbolList[i].scale = symbolList[i].originalScale;
                    symbolList[i].scalingUp = true;
                    // Clears any spin left over from an earlier use of this pooled symbol.
                    symbolList[i].rotation = new Vector3(0);
                    // Stops after one symbol so a single call never activates two.
                    break;
                }
            }
        }

        // Aktivoi juice symbolin
        public void ActivateJuiceSymbol(int playerNumber, Player player)
        {
            // Juice counterpart of the one-per-player check: a second juice request for the same
            // player returns before anything is changed.
            for (int i = 0; i < symbolList.Count; i++)
            {
                if (symbolList[i].active == true &&
                    symbolList[i].type == "juice" &&
                    symbolList[i].playerNumber == playerNumber)
                {
                    // Jos löytyy jo aktiivinen juice symboli (Med pack) yksi pelaaja kohden, poistutaan aliohjelmasta
                    return;
                }
            }

            // Claims the first idle juice symbol in list order.
            for (int i = 0; i < symbolList.Count; i++)
            {
                if (symbolList[i].active == false && symbolList[i].type == "juice")
                {
                    // Muussa tapauksessa Aktivoi juice symbolin
                    symbolList[i].playerNumber = playerNumber;
                    // Links the symbol to the player whose position it follows while it is active.
                    symbolList[i].player = player;
                    symbolList[i].active = true;
                    // Restarts the pulse at base size. For juice the base is 0.025 and the step is
                    // 0.00125.
                    symbolList[i].scale = symbolList[i].originalScale;
                    symbolList[i].scalingUp = true;
                    symbolList[i].rotation = new Vector3(0);
                    // Only one juice symbol is claimed per call.
                    break;
                }
            }
        }

        // Poistaa (Ei nay naytolla) aktiiviset boost symbolin pelaajalta
        public void InactivateBoostSymbol(int playerNumber)
        {
            // There is no break, so every matching symbol is released. The Activate methods keep
            // the number of matches at one or zero.
            for (int i = 0; i < symbolList.Count; i++)
            {
                if (symbolList[i].active == true &&
                    symbolList[i].type == "boost" &&
                    symbolList[i].playerNumber == playerNumber)
                {
                    // Once inactive, the symbol is skipped by both `Update` and `Draw` and becomes
                    // available to the next boost activation.
                    symbolList[i].active = false;
                    // Matches the position set in the `Symbol` constructor. Because `Update` skips
                    // inactive symbols, the symbol stays there until it is activated again.
                    symbolList[i].position = new Vector3(-1000, -1000, -1000); // heittaa symbolin 'ulos' alueelta
                }
            }
        }

        // Poistaa (Ei nay naytolla) aktiiviset juice symbolin pelaajalta
        public void InactivateJuiceSymbol(int playerNumber)
        {
            // Mirrors the boost release for the juice symbol of the given player.
            for (int i = 0; i < symbolList.Count; i++)
            {
                if (symbolList[i].active == true &&
                    symbolList[i].type == "juice" &&
                    symbolList[i].playerNumber == playerNumber)
                {
                    // The freed juice symbol can now be claimed by any player.
                    symbolList[i].active = false;
                    symbolList[i].position = new Vector3(-1000, -1000, -1000); // heittaa symbolin 'ulos' alueelta
                }
            }
        }
    }
}
