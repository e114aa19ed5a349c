namespace Elnolin.Sdk.Burning.BurnApi.Model
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows.Threading;
    using BurnAPILib;
    using Ellemex.Framework.Burn.ViewModel;

    /// <summary>
    /// A data disc's content: a tree of folders and files under <see cref="RootNode"/>. Added paths
    /// are read by the burn engine (a folder with everything under it) on a worker thread; the nodes
    /// join the tree on the thread that made the compilation, and <see cref="IsPopulating"/> is true
    /// until every added path has joined. A name appears once in a folder (disc file systems ignore
    /// the letter case): a path whose name the root already holds is not added again. Burning writes
    /// <see cref="Files"/> (the sources of the root's nodes), <see cref="Size"/> bytes in all.
    /// </summary>
    public class DataCompilation : ICompilation
    {
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

        private readonly VXSFolderNode rootNode = new VXSFolderNode(string.Empty, null);

        private int pendingImports;

        internal DataCompilation()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IVXSFolderNode RootNode
        {
            get { return rootNode; }
        }

        public bool IsPopulating
        {
            get { return pendingImports > 0; }
        }

        public IEnumerable<string> Files
        {
            get { return rootNode.SubNodes.Select(node => node.SourcePath).ToList(); }
        }

        public long Size
        {
            get { return rootNode.Size; }
        }

        /// <summary>
        /// Adds files and folders (full paths) to the root. A path that names nothing is skipped.
        /// </summary>
        public void AddFiles(IEnumerable<string> paths)
        {
            if (paths == null)
            {
                throw new ArgumentNullException("paths");
            }

            var sources = paths.ToList();
            pendingImports++;
            if (pendingImports == 1)
            {
                OnPropertyChanged("IsPopulating");
            }

            ThreadPool.QueueUserWorkItem(state =>
            {
                var factory = new NodeFactoryClass();
                var nodes = new List<IVXSNode>();
                foreach (var source in sources)
                {
                    var import = factory.CreateTreeFromPath(source);
                    import.WaitForThreadEnd(uint.MaxValue);
                    if (import.RootNode != null)
                    {
                        nodes.Add(ToNode(import.RootNode));
                    }
                }

                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Join(nodes)));
            });
        }

        private void Join(IEnumerable<IVXSNode> nodes)
        {
            foreach (var node in nodes)
            {
                if (!rootNode.SubNodes.Any(subNode => string.Equals(subNode.Name, node.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    rootNode.SubNodes.Add(node);
                }
            }

            pendingImports--;
            OnPropertyChanged("Files");
            OnPropertyChanged("Size");
            if (pendingImports == 0)
            {
                OnPropertyChanged("IsPopulating");
            }
        }

        private static IVXSNode ToNode(INode node)
        {
            if (!node.IsFolder)
            {
                return new VXSNode(node.Name, node.SourcePath, node.Size);
            }

            var folder = new VXSFolderNode(node.Name, node.SourcePath);
            foreach (var child in node.Children)
            {
                folder.SubNodes.Add(ToNode(child));
            }

            return folder;
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
