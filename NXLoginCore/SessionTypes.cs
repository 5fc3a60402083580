namespace NXLoginCore {
    /// <summary>
    /// How the local nxproxy reaches the remote nxagent: through an SSH port forward (Default) or
    /// straight to the remote host's NX port (Direct).
    /// </summary>
    public enum SessionTypes {
        Default,
        Direct
    }

    /// <summary>
    /// Called once the NX session has been set up and is running.
    /// </summary>
    public delegate void SetupFinished();
}
