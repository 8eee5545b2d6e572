namespace ArtisanStarter {
    /// <summary>
    /// Holds the launch file path between application startup and the main window; null when the
    /// launcher was started without arguments.
    /// </summary>
    public static class StartingValues
    {
        /// <summary>
        /// The path to the file that will be opened when Artisan starts.
        /// </summary>
        public static string FileToOpenPath { get; set; }
    }
}
