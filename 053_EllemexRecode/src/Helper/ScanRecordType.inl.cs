namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The sources from which we producing items in file of specific format. 
    /// E.g. <see cref="TargetMediaType"/>  <see cref="PttDvdMediaSourceType"/>
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        /// FromD2D is 0 and the default source.
        /// </summary>
        FromD2D,
        FromKwik,
        FromEllemexLaunch
    }
}
