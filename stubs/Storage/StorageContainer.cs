// Stand-in for XNA's Microsoft.Xna.Framework.Storage (Xbox 360 / Windows storage devices):
// only what the game calls, TitleLocation, the folder the game runs from.
using System;

namespace Microsoft.Xna.Framework.Storage
{
    public static class StorageContainer
    {
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory; }
        }
    }
}
