namespace Ellemex.UCE.EncodedVideo
{
    /// <summary>
    /// The file formats the WIC helper (WICTool.dll) writes, as the numbers it takes for its
    /// destination type: the same codes CalmeVan passes it directly (JPEG 1, PNG 2, TIFF 4, BMP 5,
    /// HEIC 6). 0 names no format.
    /// </summary>
    public enum EllemexWIC_Bitmap_Format
    {
        EllemexWICFileJPEG = 1,
        EllemexWICFilePNG = 2,
        EllemexWICFileGIF = 3,
        EllemexWICFileTIFF = 4,
        EllemexWICFileBMP = 5,
        EllemexWICFileHEIC = 6,
    }
}
