namespace CameraV1
{
    /// <summary>
    /// Constants describing the mod; Name and Version must be set, the rest may be null.
    /// </summary>
    public static class BuildInfo
    {
        public const string Name = "CameraPlus"; // Name of the Mod.  (MUST BE SET)
        public const string Author = "Fenvefen"; // Author of the Mod.  (Set as null if none)
        public const string Company = null; // Company that made the Mod.  (Set as null if none)
        public const string Version = "4.0.0"; // Version of the Mod.  (MUST BE SET)
        public const string DownloadLink = null; // Download Link for the Mod.  (Set as null if none)
    }
}
