namespace BIUCore.Event
{
    /// <summary>
    /// The texts a running job's question carries (a licence limitation id, a size, a disc mode).
    /// </summary>
    public class ActionMessages
    {
        public string Message1 { get; set; }

        public string Message2 { get; set; }
    }
}
