namespace Game.Config
{
    /// <summary>
    /// Settings shared by the whole game.
    /// </summary>
    public static class CommonSettings
    {
        /// <summary>
        /// True on a remote workstation, where spawned scenes hide their renderers.
        /// </summary>
        public static bool InRemoteWorkStation = false;
    }
}
