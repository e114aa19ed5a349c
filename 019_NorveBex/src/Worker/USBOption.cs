/*
 * Bundles the option objects for each stage (secure delete, format, copy, verify and eject) with
 * two progress sinks into one read-only object. Its values are set only through the constructor.
 */
using System;

namespace NorveBex.Worker
{
    /// <summary>
    /// Everything one worker needs for one drive.
    /// </summary>
    public class USBOption
    {
        public USBOption(SecureDeleteOption secureDeleteOption, FormatOption formatOption, CopyOption copyOption, VerifyOption verifyOption,
            IProgress<FormatProgress> progress, EjectOption ejectOption, IProgress<StatReport> statReporter)
        {
            SecureDeleteOption = secureDeleteOption;
            FormatOption = formatOption;
            CopyOption = copyOption;
            VerifyOption = verifyOption;
            Progress = progress;
            EjectOption = ejectOption;
            StatReporter = statReporter;
        }

        public SecureDeleteOption SecureDeleteOption { get; }

        public FormatOption FormatOption { get; }

        public CopyOption CopyOption { get; }

        public VerifyOption VerifyOption { get; }

        public IProgress<FormatProgress> Progress { get; }

        public EjectOption EjectOption { get; }

        public IProgress<StatReport> StatReporter { get; }

        /// <summary>
        /// Each stage's own ToString fills one bracket, and the two progress sinks are left out. A
        /// null option prints as empty brackets, because string interpolation writes null as an
        /// empty string.
        /// </summary>
        public override string ToString() =>
            $"[{SecureDeleteOption}] [{FormatOption}] [{CopyOption}] [{VerifyOption}] [{EjectOption}]";
    }
}
