/*
 * Deinterlacing modes for playback, given both as an enum whose Description texts carry the
 * setting id strings and as the same ids in plain constants in DeinterlacingMode.
 */
using System.ComponentModel;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Types of vide deinterlacing algorithms playback (<see cref="GenericPlaybackController"/>) might apply.
    /// </summary>
    public enum PlayerDeinterlacingMode
    {
        /// <summary>
        /// Disabled is 0 and the default. Each member's Description equals the DeinterlacingMode
        /// constant of the same name, so change both together.
        /// </summary>
        [Description("NMPC.Settings.Value.Deinterlacing.Mode.Disabled..{1A6BB061-A299-4C72-8B8B-BF78FD58354F}")]
        Disabled = 0,

        [Description("NMPC.Settings.Value.Deinterlacing.Mode.Bob..{A3C85D0C-5290-484A-B931-54152ACC7346}")]
        Bob,

        [Description("NMPC.Settings.Value.Deinterlacing.Mode.Weave..{E85BDD78-E5ED-4351-967D-D791FEA1BC23}")]
        Weave,

        [Description("NMPC.Settings.Value.Deinterlacing.Mode.Blend..{E123D33D-B136-41DE-A471-3BCD8E54A8CA}")]
        Blend,

        [Description("NMPC.Settings.Value.Deinterlacing.Mode.Adaptive..{64ACEC0E-2C2A-4870-920B-1A973BC731BA}")]
        Adaptive
    }

    /// <summary>
    /// String form of the same ids, for code that stores or compares the setting as text rather
    /// than as the enum.
    /// </summary>
    public static class DeinterlacingMode
    {
        public const string Disabled = "NMPC.Settings.Value.Deinterlacing.Mode.Disabled..{1A6BB061-A299-4C72-8B8B-BF78FD58354F}";
        public const string Bob = "NMPC.Settings.Value.Deinterlacing.Mode.Bob..{A3C85D0C-5290-484A-B931-54152ACC7346}";
        public const string Weave = "NMPC.Settings.Value.Deinterlacing.Mode.Weave..{E85BDD78-E5ED-4351-967D-D791FEA1BC23}";
        public const string Blend = "NMPC.Settings.Value.Deinterlacing.Mode.Blend..{E123D33D-B136-41DE-A471-3BCD8E54A8CA}";
        public const string Adaptive = "NMPC.Settings.Value.Deinterlacing.Mode.Adaptive..{64ACEC0E-2C2A-4870-920B-1A973BC731BA}";
    }
}
