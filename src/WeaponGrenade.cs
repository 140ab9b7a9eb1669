using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using SkinnedModel;

namespace Infected
{
    // Luokka sisältää granaatin koodin
    public class WeaponGrenade
    {
        // Muuttujat sisältää tietoa mm.
        public bool active; // aktiivisuus
        public Vector3 direction; // ampumisen suunta
        public Vector3 position; // missä granaatti on
        public int damage; // Granaatin hyökkäyslukema
        public float speed = 1.0f; // granaatin nopeus
        public int playerNumber; // pelaajan numero, joka ampuu granaatin
        public int weapontype; // aseen tyyppi
        public int grenadeType; // granaatin tyyppi
        public int poisonDamage; // myrkkygranaatin hyökkäyslukema
        public float bulletspherescale; // törmäyksen ympäröimisympyrän koko

        private Model model; // granaatin malli
        public float stopPosition; // Y akseli pysähdyspaikka
        public float rotation; // granaatin pyörimismäärä
        public float rotValue; // pyörimisen muutosluku, joka lisätään rotation muuttujaan
        private float gT; // gameTime muuntaminen sekunneiksi, jolla aika/paikka vastaavasti toimii (aika/nopeus)
        private float lifeTimer; // granaatin esiintymisaika aika
        public bool grenadeHit; // Kertoo jos granaatti tuli osumaan vihollisen Kiekkoon, joka alustaa 
                                // siihen littyvät väli muuttujat

        private Matrix[] transforms; // Malli-+animaatio-+materiaali-+valoisuus muutokset

        /// <summary>
        /// Radius stays 1; getBoundingSphere only moves the center, and bulletspherescale is not
        /// used there.
        /// </summary>
        private BoundingSphere bulletsphere = new BoundingSphere(); // Granaatin ympäröivä kuula
        private float scale = 0.1f; // granaatin skaalaus
        private float gravity = -50.0f; // asettaa painovoiman vakion
        private float velocity = 20.0f; // pystysuora kiihtyvyys

        public WeaponGrenade(Model m) // Konstruktori, joka saa parametrina viitteen granaatin malliin
        {
            model = m;
            bulletspherescale = 0.03f;
            bulletsphere.Radius = 1f;
            transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
        }

        /// <summary>
        /// Resets every per-flight value so a reused grenade starts a fresh arc; velocity must
        /// return to 20 because Update lowers it each frame.
        /// </summary>
        public void Activate(Vector3 pos, Vector3 dir, int playerNumber, int weapontype, int grenadeType, int poisonDamage, int damage) // Asettaa granaatin aktiiviseksi
        {
            active = true;
            position = pos; // aseta granaatin posisti
            // Z is forced to 0 so the flight stays in the XY plane.
            position.Z = 0f; // vakio z-akselin arvoksi 0
            direction = dir; // aseta ampumisen suunta
            this.playerNumber = playerNumber; // aseta pelaajanumero, joka ampui
            this.weapontype = weapontype; // aseta aseen tyyppi
            this.grenadeType = grenadeType; // aseta granaatin tyyppi
            this.poisonDamage = poisonDamage;
            this.damage = damage;
            gT = 0.0f; // aseta aika vakioon nollaan
            velocity = 20.0f; // pystysuoran kiihtyvyyden vakio
            rotation = 0.0f; // Granaatin pyörimien arvon vakio
            lifeTimer = 0.0f; // granaatin esiintymisajan vakio
            // A direction.X of exactly 0 counts as positive: spin 0.1 and, in Update, movement
            // toward +X.
            if (direction.X < 0) // Granaatin pyörimisen ja suunnan määritys
            {
                rotValue = -0.1f;
            }
            else
            {
                rotValue = 0.1f;
            }
        }

        public void Update(GameTime gameTime) // Päivitys metodi
        {
            // X moves a fixed speed per call, not scaled by elapsed time, and against the sign of
            // direction.X.
            if (direction.X > 0) // Granaatin liikkeen suunta, johon se lentää x akselissa
            {
                position.X -= speed;
            }
            else
            {
                position.X += speed;
            }

            // Milliseconds is only the whole-millisecond part of the frame time, so a 16.7 ms
            // frame counts as 16 (gT 0.016).
            gT = (float)gameTime.ElapsedGameTime.Milliseconds / 1000.0f; // aika/paikka
            // Position uses the velocity from before this frame's gravity. Starting at 20 with
            // gravity -50, the grenade rises for about 0.4 s and about 4 units before falling.
            position.Y += velocity * gT; // Liikuttaa granaatin pysty akselilla ...
            velocity += gravity * gT; // ... aika/paikka x vakiokulmuus (painovoima) x granaatin nopeus
            rotation += rotValue; // Lisää granaatin pyörimismäärän
            lifeTimer += gameTime.ElapsedGameTime.Milliseconds; // Päivitä granaatin esiintymisaika aika

            // Lifetime is counted in milliseconds; once it passes 10000 the grenade deactivates.
            if (lifeTimer > 10000.0f) // annetaan granaatin esiintyä 10 sekuntia ja poistaa sen
            {
                active = false; // Asettaa granaatin epä aktiiviseksi ...
                lifeTimer = 0.0f; // ... ja palauttaa esiintymisajan aika nollaan
            }
        }

        // Palauttaa granaatin ympäröivän kuulan
        public BoundingSphere getBoundingSphere()
        {
            bulletsphere.Center = position; // päivittää granaatin kuulan keskipisteen
            return bulletsphere; // palautetaan granaatin kuula
        }

        public void Draw (GameTime gameTime, Camera camera) // Piirtää granaatin
        {
            for (int i = 0; i < model.Meshes.Count; i++)
            {
                // Every mesh must use BasicEffect, since the foreach cast throws on any other
                // effect type.
                foreach (BasicEffect effect in model.Meshes[i].Effects)
                {
                    // Bone transform first, then scale, then spin about Z (normal to the flight
                    // plane), then move to position.
                    effect.World = transforms[model.Meshes[i].ParentBone.Index] * Matrix.CreateScale(scale) * Matrix.CreateRotationZ(rotation) * Matrix.CreateTranslation(position);
                    effect.EnableDefaultLighting();
                    effect.Projection = camera.projection;
                    effect.View = camera.view;
                }
                model.Meshes[i].Draw();
            }
        }
    }
}
