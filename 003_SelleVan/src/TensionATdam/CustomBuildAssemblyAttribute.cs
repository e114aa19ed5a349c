using System;

namespace TensionATdam
{
    /// <summary>
    /// The build stamp of an assembly: its version numbers and the pull request it was built from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class CustomBuildAssemblyAttribute : Attribute
    {
        public CustomBuildAssemblyAttribute(int major, int minor, int build, string pullrequest, int rev)
        {
            Major = major;
            Minor = minor;
            Build = build;
            PullRequest = pullrequest;
            Rev = rev;
        }

        public int Major { get; }

        public int Minor { get; }

        public int Build { get; }

        public string PullRequest { get; }

        public int Rev { get; }
    }
}
