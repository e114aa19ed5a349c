using System;

namespace SelleVan.Common
{
    /// <summary>
    /// Generic EventArgs for value-based Event "Data" property 
    /// For some reasons PRISM has lost WPF Assembly reference in latest source code. That's we need specific Event Data EventArgs.
    /// The benifit of Data EventArg is no CallBack needed any more. 
    /// </summary>
    /// <typeparam name="TData"></typeparam>
    public class DataEventArgs<TData> : EventArgs
    {
        /// <summary>
        /// Fixed at construction. For a reference type only the reference is fixed, not the
        /// object's contents.
        /// </summary>
        private readonly TData _value;
        public DataEventArgs(TData value)
        {
            _value = value;
        }

        public TData Value 
        {
            get { return _value; }
        }
    }
}
