using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Utilities
{
    /// <summary>
    /// Plug-in wide settings the components read when they register their inputs.
    /// </summary>
    internal static class SettingsService
    {
        /// <summary>
        /// The computation mode a new component starts with: RENDER, the first item of the
        /// Computation Mode value list and the Global Reader's default.
        /// </summary>
        public static string GetComputationMode()
        {
            return ComputationMode.RENDER.ToString();
        }
    }
}
