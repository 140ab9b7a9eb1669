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
}
