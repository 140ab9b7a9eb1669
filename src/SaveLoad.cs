/*
 * Serializable records for a saved ability list and a high-score table, kept as plain public
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Infected
{
    [Serializable]
    public struct SaveGameData
    {
        public List<string> abilities;
    }

    [Serializable]
    public struct HighScoreData
    {
        public string[] PlayerName;
        public int[] Level;
        public int[] Score;

        /// <summary>
        /// Parallel arrays: index i in each array belongs to the same high-score row, and count
        /// sets the number of rows.
        /// </summary>
        public HighScoreData(int count)
        {
            PlayerName = new string[count];
            Level = new int[count];
            Score = new int[count];
        }
    }
}
