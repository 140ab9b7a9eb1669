/*
 * Renders the player each frame. The skinned body is posed from the animation player's skin
 * transforms. Then, unless spikeBall is set, the weapon and gear meshes for currentState 1 to 4
 * are attached to named skeleton bones through the animation player's world transforms. Extra gear
 * appears once levelPhysical, levelElectric, levelPoison or levelRadiation passes 2, 7 and 12. The
 * noHair field links frames: it is set near the end of Draw but read at the start, so a change
 * takes effect on the next call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Infected
{
    public partial class Player
    {
        /// <summary>
        /// Both the body pose and every attachment's placement come from animationPlayer, so its
        /// state for the frame must be current before this runs. Shader parameters are looked up by
        /// name on every effect, so each drawn model's effects need Bones or World, plus
        /// Projection, View and CameraPosition.
        /// </summary>
        public void Draw(GameTime gameTime, Camera camera)
        {

            // The skin transforms are stored in the bones field rather than a local. The hair
            // entry is edited below before the array reaches the body's shader.
            bones = animationPlayer.GetSkinTransforms();
            Matrix[] worldTransforms = animationPlayer.GetWorldTransforms();

                // noHair holds the value from the previous Draw call, which is true after a frame
                // that drew the poison or radiation head asset. When true, the hair bone's skin
                // transform is multiplied by a uniform scale of -0.1, shrinking it to a tenth and
                // mirroring it through the bone origin. When false, a scale of 1 leaves the matrix
                // unchanged.
                if (noHair)
                    bones[hairPos] = bones[hairPos] * Matrix.CreateScale(-.1f);
                else
                    bones[hairPos] = bones[hairPos] * Matrix.CreateScale(1f);

            // Body pass. The skinned model gets no World parameter, and its placement comes
            // entirely from the Bones array. The hair edit above therefore has to happen before
            // this loop to show this frame.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.Parameters["Bones"].SetValue(bones);
                    // Every mesh, body or attachment, gets the same camera projection, view and
                    // position, so all parts are lit and projected from one viewpoint.
                    effect.Parameters["Projection"].SetValue(camera.projection);
                    effect.Parameters["View"].SetValue(camera.view);
                    effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                }
                mesh.Draw();
            }


            // While spikeBall is set, nothing below runs. No weapon or gear is drawn, and noHair
            // keeps its last value, so the hair stays as last decided.
            if (!spikeBall)
            {

                // State 1 gear. Each attachment's World is built from local adjustments multiplied
                // by a bone's world transform. In XNA's row-vector order the leftmost factor
                // applies first: the mesh is scaled, then offset and rotated in the bone's frame,
                // then carried along with the bone.
                if (currentState == 1)
                {
                    // Rigid attachments take these per-bone world matrices as their World
                    // parameter, not the skin transforms the body uses. Each state block fetches
                    // them separately.
                    Matrix[] worldTransform = animationPlayer.GetWorldTransforms();
                    foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.weapon1Model.Meshes)
                    {
                        // boneIndex is a shared field; it only ever holds the index from the most
                        // recent lookup.
                        boneIndex = skinningData.BoneIndices["bn_r_glove01"];
                        // Only weaponScale is applied, so the weapon sits at the right glove
                        // bone's origin with that bone's orientation.
                        Matrix world = Matrix.CreateScale(weaponScale) * worldTransform[boneIndex];
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                        }
                        mesh.Draw();
                    }
                    // Tiers use strict comparisons. A levelPhysical of 3 to 7 adds phAsset1, 8 or
                    // more also adds phAsset2 (that check is nested inside this one), and 13 or
                    // more adds phAsset3 further down.
                    if (levelPhysical > 2)
                    {
                        foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.phAsset1.Meshes)
                        {
                            boneIndex = skinningData.BoneIndices["bn_spA01"];
                            // A Z rotation of -1.57 radians, about -90 degrees, turns the asset
                            // before it follows the bn_spA01 bone. No scale or offset is applied.
                            Matrix world = Matrix.CreateRotationZ(-1.57f) * worldTransform[boneIndex];
                            foreach (Effect effect in mesh.Effects)
                            {
                                effect.Parameters["World"].SetValue(world);
                                effect.Parameters["Projection"].SetValue(camera.projection);
                                effect.Parameters["View"].SetValue(camera.view);
                                effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                            }
                            mesh.Draw();
                        }
                    if (levelPhysical > 7)
                    {
                        foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.phAsset2.Meshes)
                        {
                            boneIndex = skinningData.BoneIndices["bn_l_shPad01"];
                            // Placed exactly on the left shoulder pad bone with no local
                            // adjustment, so the mesh's own origin and axes line up with the bone.
                            Matrix world = worldTransform[boneIndex];
                            foreach (Effect effect in mesh.Effects)
                            {
                                effect.Parameters["World"].SetValue(world);
                                effect.Parameters["Projection"].SetValue(camera.projection);
                                effect.Parameters["View"].SetValue(camera.view);
                                effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                            }
                            mesh.Draw();
                        }
                    }

                        
                    }
                }
                // State 2 always draws three pieces, each scaled by weaponScale: the right glove,
                // left glove and back models.
                if (currentState == 2)
                {
                    Matrix[] worldTransform = animationPlayer.GetWorldTransforms();
                    foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.rightDef.Meshes)
                    {
                        boneIndex = skinningData.BoneIndices["bn_r_glove01"];
                        Matrix world = Matrix.CreateScale(weaponScale) * worldTransform[boneIndex];
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                        }
                        mesh.Draw();
                    }
                    foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.leftDef.Meshes)
                    {
                        // A local index is used here instead of the boneIndex field. The mesh is
                        // placed the same way, but the field keeps the right glove's index until
                        // the back lookup below.
                        int b_l_hand = skinningData.BoneIndices["bn_l_glove01"];
                        // After scaling, the mesh is moved 13 units along Z, then rotated +1.57
                        // about Z. That rotation leaves the Z axis unchanged, so the offset stays
                        // (0, 0, 13) in the left glove bone's frame while the mesh's X and Y axes
                        // turn about 90 degrees.
                        Matrix world = Matrix.CreateScale(weaponScale) * Matrix.CreateTranslation(0f, 0f, 13f) * Matrix.CreateRotationZ(1.57f) * worldTransform[b_l_hand];
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                        }
                        mesh.Draw();
                    }
                    foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.backDef.Meshes)
                    {
                        boneIndex = skinningData.BoneIndices["bn_chest01"];
                        // The translation follows the scale, so the offset itself is not scaled.
                        // Rotating (0, -10, -50) by -1.57 about Z, with x' = x cos - y sin and y'
                        // = x sin + y cos, gives about (-10, 0, -50), the final offset from the
                        // chest bone origin.
                        Matrix world = Matrix.CreateScale(weaponScale) * Matrix.CreateTranslation(0f, -10f, -50f) * Matrix.CreateRotationZ(-1.57f) * worldTransform[boneIndex];
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                        }
                        mesh.Draw();
                    }
                    // Electric tiers use the same 3 to 7 and 8-and-up split as physical. Here
                    // elAsset1 and elAsset2 both use bn_spA01 with the same -1.57 Z rotation, so
                    // they share one transform.
                    if (levelElectric > 2)
                    {
                        foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.elAsset1.Meshes)
                        {
                            boneIndex = skinningData.BoneIndices["bn_spA01"];
                            Matrix world = Matrix.CreateRotationZ(-1.57f) * worldTransform[boneIndex];
                            foreach (Effect effect in mesh.Effects)
                            {
                                effect.Parameters["World"].SetValue(world);
                                effect.Parameters["Projection"].SetValue(camera.projection);
                                effect.Parameters["View"].SetValue(camera.view);
                                effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                            }
                            mesh.Draw();
                        }
                        if (levelElectric > 7)
                        {
                            foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.elAsset2.Meshes)
                            {
                                boneIndex = skinningData.BoneIndices["bn_spA01"];
                                Matrix world = Matrix.CreateRotationZ(-1.57f) * worldTransform[boneIndex];
                                foreach (Effect effect in mesh.Effects)
                                {
                                    effect.Parameters["World"].SetValue(world);
                                    effect.Parameters["Projection"].SetValue(camera.projection);
                                    effect.Parameters["View"].SetValue(camera.view);
                                    effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                                }
                                mesh.Draw();
                            }
                        }
                    }
                }

                // State 3 pairs the right-hand weapon3Model with energiHolder on the left glove
                // bone.
                if (currentState == 3)
                {
                    Matrix[] worldTransform = animationPlayer.GetWorldTransforms();
                    foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.weapon3Model.Meshes)
                    {
                        boneIndex = skinningData.BoneIndices["bn_r_glove01"];
                        // The -1.57 Y rotation after the scale turns this weapon about 90 degrees
                        // relative to the right glove bone, unlike the unrotated right-hand models
                        // of states 1 and 2.
                        Matrix world = Matrix.CreateScale(weaponScale) * Matrix.CreateRotationY(-1.57f) * worldTransform[boneIndex];
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                        }
                        mesh.Draw();
                    }
                    foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.energiHolder.Meshes)
                    {
                        boneIndex = skinningData.BoneIndices["bn_l_glove01"];
                        // energiHolder takes the left glove bone's transform unchanged: no scale,
                        // offset or rotation.
                        Matrix world = worldTransform[boneIndex];
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                        }
                        mesh.Draw();
                    }
                    // Poison tiers follow the same thresholds. As in state 2, both assets share
                    // the spine bone transform.
                    if (levelPoison > 2)
                    {
                        foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.pAsset1.Meshes)
                        {
                            boneIndex = skinningData.BoneIndices["bn_spA01"];
                            Matrix world = Matrix.CreateRotationZ(-1.57f) * worldTransform[boneIndex];
                            foreach (Effect effect in mesh.Effects)
                            {
                                effect.Parameters["World"].SetValue(world);
                                effect.Parameters["Projection"].SetValue(camera.projection);
                                effect.Parameters["View"].SetValue(camera.view);
                                effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                            }
                            mesh.Draw();
                        }
                        if (levelPoison > 7)
                        {
                            foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.pAsset2.Meshes)
                            {
                                boneIndex = skinningData.BoneIndices["bn_spA01"];
                                Matrix world = Matrix.CreateRotationZ(-1.57f) * worldTransform[boneIndex];
                                foreach (Effect effect in mesh.Effects)
                                {
                                    effect.Parameters["World"].SetValue(world);
                                    effect.Parameters["Projection"].SetValue(camera.projection);
                                    effect.Parameters["View"].SetValue(camera.view);
                                    effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                                }
                                mesh.Draw();
                            }
                        }
                    }
                }

                // State 4 has a gun on the right glove and a bag on the chest. It differs from
                // state 2 in leaving weaponScale out of both matrices.
                if (currentState == 4)
                {
                    Matrix[] worldTransform = animationPlayer.GetWorldTransforms();
                    foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.ghostgun.Meshes)
                    {
                        boneIndex = skinningData.BoneIndices["bn_r_glove01"];
                        // Without weaponScale, ghostgun is drawn at its model's own size, only
                        // turned about 90 degrees around Y relative to the bone.
                        Matrix world = Matrix.CreateRotationY(-1.57f) * worldTransform[boneIndex];
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                        }
                        mesh.Draw();
                    }
                    foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.ghostbag.Meshes)
                    {
                        boneIndex = skinningData.BoneIndices["bn_chest01"];
                        // Same chest offset as backDef, about (-10, 0, -50) after the rotation,
                        // but the mesh keeps its own size.
                        Matrix world = Matrix.CreateTranslation(0f, -10f,-50f) * Matrix.CreateRotationZ(-1.57f) * worldTransform[boneIndex];
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                        }
                        mesh.Draw();
                    }
                    // Radiation tiers use the physical layout: raAsset1 on the spine bone with the
                    // -1.57 Z rotation, raAsset2 on the left shoulder pad with no adjustment.
                    if (levelRadiation > 2)
                    {
                        foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.raAsset1.Meshes)
                        {
                            boneIndex = skinningData.BoneIndices["bn_spA01"];
                    
                            Matrix world = Matrix.CreateRotationZ(-1.57f) * worldTransform[boneIndex];
                            foreach (Effect effect in mesh.Effects)
                            {
                                effect.Parameters["World"].SetValue(world);
                                effect.Parameters["Projection"].SetValue(camera.projection);
                                effect.Parameters["View"].SetValue(camera.view);
                                effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                            }
                            mesh.Draw();
                        }
                        // Reached only when levelRadiation is above 7, which the enclosing check
                        // already implies is above 2.
                        if (levelRadiation > 7)
                        {
                            foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.raAsset2.Meshes)
                            {
                                boneIndex = skinningData.BoneIndices["bn_l_shPad01"];
                                Matrix world = worldTransform[boneIndex];
                                foreach (Effect effect in mesh.Effects)
                                {
                                    effect.Parameters["World"].SetValue(world);
                                    effect.Parameters["Projection"].SetValue(camera.projection);
                                    effect.Parameters["View"].SetValue(camera.view);
                                    effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                                }
                                mesh.Draw();
                            }
                        }
                    }
                }

                // Head tier: at most one branch runs, picked by currentState. It draws that
                // element's third asset on bn_head01 when the level is above 12. The chain also
                // sets noHair for the next frame: true only for the poison or radiation branch,
                // and false otherwise, including any state outside 1 to 4 or any level of 12 or
                // less.
                if (currentState == 1 && levelPhysical > 12 && !spikeBall)
                {
                    noHair = false;
                    Matrix[] worldTransform = animationPlayer.GetWorldTransforms();
                    foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.phAsset3.Meshes)
                    {
                        boneIndex = skinningData.BoneIndices["bn_head01"];
                        // The same -1.57 Z rotation used for the spine assets, applied here
                        // relative to the head bone.
                        Matrix world = Matrix.CreateRotationZ(-1.57f) * worldTransform[boneIndex];
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                        }
                        mesh.Draw();
                    }
                }
                else if (currentState == 2 && levelElectric > 12 && !spikeBall)
                {
                    noHair = false;
                    Matrix[] worldTransform = animationPlayer.GetWorldTransforms();
                    foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.elAsset3.Meshes)
                    {
                        boneIndex = skinningData.BoneIndices["bn_head01"];
                        Matrix world = Matrix.CreateRotationZ(-1.57f) * worldTransform[boneIndex];
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                        }
                        mesh.Draw();
                    }
                }
                else if (currentState == 3 && levelPoison > 12 && !spikeBall)
                {
                    // Set here but read only at the top of the next Draw call, so the hair shrinks
                    // one frame after the poison head asset first appears.
                    noHair = true;
                    Matrix[] worldTransform = animationPlayer.GetWorldTransforms();
                    foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.pAsset3.Meshes)
                    {
                        boneIndex = skinningData.BoneIndices["bn_head01"];
                        Matrix world = Matrix.CreateRotationZ(-1.57f) * worldTransform[boneIndex];
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                        }
                        mesh.Draw();
                    }
                }
                else if (currentState == 4 && levelRadiation > 12 && !spikeBall)
                {
                    // Same one-frame delay as the poison branch: the radiation head asset is drawn
                    // now, and the hair shrinks on the following call.
                    noHair = true;
                    Matrix[] worldTransform = animationPlayer.GetWorldTransforms();
                    foreach (ModelMesh mesh in weaponManagerInterface.GetWeaponManager.raAsset3.Meshes)
                    {
                        boneIndex = skinningData.BoneIndices["bn_head01"];
                        Matrix world = Matrix.CreateRotationZ(-1.57f) * worldTransform[boneIndex];
                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["Projection"].SetValue(camera.projection);
                            effect.Parameters["View"].SetValue(camera.view);
                            effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                        }
                        mesh.Draw();
                    }
                }
                else
                    noHair = false;

            
            }
        }
    }
}
