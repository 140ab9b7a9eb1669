using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Infected
{
    // Luokka sisältää symbolin koodin
    public class Symbol
    {
        /// <summary>
        /// Any type other than boost or juice leaves originalScale at 0, so scale and scaleAdd stay
        /// 0 and the symbol never shows a size.
        /// </summary>
        public String type; // symbolin tyyppi
        public Vector3 position; // symbolin sijainti
        public Vector3 rotation; // symbolin pyöriminen
        public Player player; // pelaaja, joka poimii symbolin
        public int playerNumber; // pelaajan numero, joka poimii symbolin
        public bool active; // Symbolin aktiivisuus
        public float originalScale; // Alkuperäinen skaalan asettaminen
        public float scale; // symbolin skaala
        public float scaleAdd; // skaalan lisäys
        public bool scalingUp = true; // Määrittää skaalauksen kasvavuuden

        public Symbol(String type) // Konstruktori
        {
            this.type = type; // määrittää symbolin
            // The symbol starts parked far outside the play area until it is activated and placed
            // over a player.
            position = new Vector3(-1000, -1000, -1000); // 'heittaa' symbolin ulos alueelta

            if (type == "boost") // Jos symboli on boost symboli
                originalScale = 0.05f; // Määrittää symbolin skaalan
            else if (type == "juice") // Jos symboli on juice symboli
                originalScale = 0.025f; // Määrittää symbolin skaalan

            scale = originalScale; // Määrittää skaalausten arvot
            // One step is a twentieth of the base size, so boost (0.05) moves 0.0025 per call and
            // needs about 20 calls to pass double size.
            scaleAdd = originalScale / 20;
        }

        /// <summary>
        /// Reads player, so this must only run after activation has assigned one.
        /// </summary>
        public void Update() // Päivitysmetodi
        {
            if (type == "boost") // Jos symboli on boost symboli
            {
                // Boost sits 7 units above the juice height, so the two stacked over one player
                // stay apart.
                position = player.position + new Vector3(0, 10 * player.sizeBonus + 7, 0); // Määrittää symbolin korkeuden suhteessa pelaajan korkeuteen
                rotation.Y += 0.1f; // Pyörittää symbolia
            }
            else if (type == "juice") // Jos symboli on juice symboli
            {
                position = player.position + new Vector3(0, 10 * player.sizeBonus, 0); // Määrittää symbolin korkeuden suhteessa pelaajan korkeuteen
                rotation.Y -= 0.1f; // Pyörittää symbolia
            }

            // Scale pulses between base size and just over double it, switching direction once a
            // bound is crossed.
            if (scalingUp == true) // Jos skaalaus kasvaa
            {
                scale += scaleAdd; // Kasvattaa skaalaus
                if (scale > originalScale * 2) // Kun riittävästi kasvanut
                    scalingUp = false; // Päinvastoin toisinpäin
            }
            else // Jos skaalaus pienenee
            {
                scale -= scaleAdd; // Pienentää skaalausta
                if (scale < originalScale) // Kun riittävästi vähennetty
                    scalingUp = true; // Päinvastoin toisinpäin
            }
        }
    }
}
