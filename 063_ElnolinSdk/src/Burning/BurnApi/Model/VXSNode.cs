/*
 * Holds a compilation file's name, source path and size, set once by the constructor; the private
 * setters keep them unchanged afterwards.
 */
namespace Elnolin.Sdk.Burning.BurnApi.Model
{
    /// <summary>
    /// A file of a data compilation.
    /// </summary>
    internal class VXSNode : IVXSNode
    {
        public VXSNode(string name, string sourcePath, long size)
        {
            Name = name;
            SourcePath = sourcePath;
            Size = size;
        }

        public string Name { get; private set; }

        public string SourcePath { get; private set; }

        public long Size { get; private set; }
    }
}
