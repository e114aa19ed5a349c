// Stand-in for the BurnAPI COM library: reads a folder tree into nodes on its own thread.
using System;
using System.Threading;

namespace BurnAPILib
{
    internal class DataImport : IDataImport
    {
        private readonly Thread _thread;
        private INode _root;

        internal DataImport(string path)
        {
            _thread = new Thread(() => _root = NodeReader.Read(path)) { IsBackground = true };
            _thread.Start();
        }

        public bool WaitForThreadEnd(uint milliseconds)
        {
            return milliseconds == uint.MaxValue ? _thread.Join(Timeout.Infinite) : _thread.Join((int)Math.Min(milliseconds, int.MaxValue));
        }

        public INode RootNode
        {
            get { return _root; }
        }
    }
}
