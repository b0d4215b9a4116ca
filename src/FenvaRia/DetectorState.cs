namespace FenvaRia
{
    /// <summary>
    /// States a detector can report. RUNNING is member zero and therefore the default value.
    /// </summary>
    public enum DetectorState
    {
        RUNNING,//detector is streaming
        STOPPED,//detector is stopped
        TIMEOUT,//detector has timed out
        ERROR,//detector had an error
    }
}
