namespace DorleRex.control
{
    /// <summary>
    /// The time display of the timeline: NVCommon's value editor, under the name the timeline's markup uses.
    /// </summary>
    public class ValueEditor : SelleVan.Common.ValueEditor
    {
    }
}
