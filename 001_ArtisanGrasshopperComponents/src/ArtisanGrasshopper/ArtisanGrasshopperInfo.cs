/*
 * Describes this Grasshopper assembly to the host: its display name, a fixed Id, and a version
 * read at runtime from the loaded assembly's own metadata.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;


namespace ArtisanGrasshopper
{
    public class ArtisanGrasshopperInfo : GH_AssemblyInfo
    {
        public string PluginVersion = "7.0";

        public override string Name => "Artisan for Grasshopper";

        public override Bitmap Icon => null;

        public override string Description => "";

        /// <summary>
        /// The Id has to stay the same so Grasshopper treats this assembly as the same plugin
        /// across sessions.
        /// </summary>
        public override Guid Id => new Guid("9eba3747-bc39-4ecf-acf5-87211087e0a7");

        public override string AuthorName => "Alex Doe";

        public override string AuthorContact => "";

        public override string AssemblyVersion => GetType().Assembly.GetName().Version.ToString();
    }
}
