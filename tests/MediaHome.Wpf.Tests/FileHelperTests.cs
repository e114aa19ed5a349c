/*
 * Checks FileHelper's path utilities: turning glob patterns into regular expressions, stripping a
 * root from a path, canonicalizing dot segments in place, and comparing paths.
 */
using System;
using System.Text;
using Ellemex.Framework.Toolkit.IO;
using Xunit;

namespace MediaHome.Wpf.Tests
{
    public class FileHelperTests
    {
        [Fact]
        public void Glob2Regex_MatchesWithinOneFolderUnlessDoubleStar()
        {
            // A single star stays within one folder and the match ignores case, so notes.TXT
            // matches but a name under dir does not.
            var single = FileHelper.Glob2Regex("*.txt");
            Assert.Matches(single, "notes.TXT");
            Assert.DoesNotMatch(single, @"dir\notes.txt");

            // A double star crosses any number of folders, including none, and either separator
            // kind is accepted. The braces list alternative extensions. The pattern must match to
            // the end, so App.csproj fails.
            var deep = FileHelper.Glob2Regex("src/**/*.{cs,xaml}");
            Assert.Matches(deep, @"src\a\b\App.xaml");
            Assert.Matches(deep, "src/App.cs");
            Assert.DoesNotMatch(deep, "src/App.csproj");
        }

        [Fact]
        public void Glob2Regex_RejectsRegexCharacters()
        {
            // Square brackets are regex syntax rather than glob syntax here, and the conversion
            // throws instead of passing them through.
            Assert.Throws<ArgumentException>(() => FileHelper.Glob2Regex("a[1].txt"));
        }

        [Fact]
        public void RemoveRootPath_GivesPathRelativeToRoot()
        {
            // The root comparison ignores case and separator kind, and the remainder comes back
            // with forward slashes. A path outside the root throws.
            Assert.Equal("Sub/File.txt", FileHelper.RemoveRootPath(@"C:\Root\Sub\File.txt", @"c:/root"));
            Assert.Throws<ArgumentException>(() => FileHelper.RemoveRootPath(@"C:\Other\File.txt", @"C:\Root"));
        }

        [Fact]
        public void PathCanonicalize_ResolvesDotSegments()
        {
            // The single dot is dropped and the double dot removes b, leaving a and c joined by
            // the platform separator.
            var path = new StringBuilder(@"a\b\.\..\c");
            FileHelper.PathCanonicalize(path);
            Assert.Equal(System.IO.Path.Combine("a", "c"), path.ToString());
        }

        [Fact]
        public void NormalizePath_IgnoresCaseAndSeparatorKind()
        {
            Assert.True(FileHelper.ArePathsEqual(@"C:\Dir\\Sub\", "c:/dir/sub"));
        }
    }
}
