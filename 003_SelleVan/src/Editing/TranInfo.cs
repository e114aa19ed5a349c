namespace SelleVan.Editing
{
    /// <summary>
    /// Transition info
    /// </summary>
    public sealed class TranInfo
    {
        /// <summary>
        /// Both arguments are optional, so with no arguments the transition item is null and the
        /// time difference is 0.
        /// </summary>
        public TranInfo(TransitionItem tran = null, long time = 0)
        {
            TranItem = tran;
            TimeDiff = time;
        }

        /// <summary>
        /// Transition item
        /// </summary>
        public TransitionItem TranItem { get; set; }

        /// <summary>
        /// Time diff of transition item
        /// </summary>
        public long TimeDiff { get; set; }
    }
}
