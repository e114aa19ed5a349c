using Ellemex.Library;

namespace Elnolin.Sdk.Helper
{
    public class ThumbnailResizeOperation : ImageEditOperation
    {
        private int targetSize;

        public ThumbnailResizeOperation(int targetSize)
        {
            this.targetSize = targetSize;
        }
    }
}
