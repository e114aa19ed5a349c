using ImageProcessLib;

namespace CalroRix
{
    public partial class SepiaOperation
    {
        /// <summary>
        /// Sepia is an effect of the effects factory, as gray scale is.
        /// </summary>
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            return EffectsFactory.CreateEffect("Image.Effect.Sepia.{Sepia}");
        }
    }
}
