namespace ArtisanGrasshopper.Components.Server
{
    using System;

    /// <summary>
    ///   A failure of the server tools (a bad request, a damaged file); Retryable tells
    ///   whether trying again may succeed.
    /// </summary>
    public class ServerToolException : Exception
    {
        public bool Retryable { get; }

        /// <summary>
        /// Failures are not retryable unless the caller says so.
        /// </summary>
        public ServerToolException(string message, bool retryable = false) : base(message)
        {
            this.Retryable = retryable;
        }
    }
}
