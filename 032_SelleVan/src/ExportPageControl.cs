/*
 * Assigns fixed numeric IDs, from 2000 to 2009, to export page controls such as the configure
 * button, progress texts and hardware selection.
 */
namespace SelleVan
{
    public enum ExportPageControl
    {
        ConfigureBtn = 2000,
        OutputDetailText = 2001,
        TotalLengthText = 2002,
        CurrentPosText = 2003,
        ETAText = 2004,
        AllProgressControl = 2005,
        AISRHeader = 2006,
        HardwareCheckBtn = 2007,
        HardwareComboBox = 2008,
        NoHardwareImage = 2009
    }
}
