// Stand-in for the engine's image reader (COM) behind NEEPro.INEImageMetaData: reads an image file's size with System.Drawing.
namespace NEEPro
{
    public class ImageMetaData : INEImageMetaData
    {
        private uint width;
        private uint height;
        private bool opened;

        public void openURL(string url)
        {
            opened = false;
            try
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(url))
                {
                    width = (uint)image.Width;
                    height = (uint)image.Height;
                    opened = true;
                }
            }
            catch (System.Exception)
            {
            }
        }

        public uint GetMetaDataCount()
        {
            return opened ? 2u : 0u;
        }

        public object GetImageInfo(NeImageInfoKey key)
        {
            return key == NeImageInfoKey.NE_IMAGE_INFO_IMAGE_WIDTH ? width : height;
        }
    }
}
