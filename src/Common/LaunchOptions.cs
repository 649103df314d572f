namespace Common
{
    /// <summary>
    /// The game's launch options, one for each checkbox of MainForm. A new instance holds the
    /// defaults: every option off.
    /// </summary>
    public class LaunchOptions
    {
        public bool ForceWindowed { get; set; }

        public bool DisableGamepad { get; set; }

        public bool Force60Hz { get; set; }

        public bool SinglethreadedMode { get; set; }

        public bool DisableLighting { get; set; }

        public bool DisableSteamworks { get; set; }

        public bool DisablePauseOnUnfocus { get; set; }

        public bool PowerSavingMode { get; set; }
    }
}
