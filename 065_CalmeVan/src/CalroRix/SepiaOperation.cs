/*
 * Provides a partial sepia edit whose Apply only defers to the base, which queues
 * CreateOperation's result.
 */
using System;
using ImageProcessLib;

namespace CalroRix
{
    [Serializable]
    public partial class SepiaOperation : ImageEditOperation
    {
        public override void Apply(INMImageManager image)
        {
            base.Apply(image);
        }
    }
}
