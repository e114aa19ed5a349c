/*
 * Category codes count up from Video = 0 to Background = 13, unlike AssetsManager.CategoryType,
 * where Background is 12.
 */
namespace SelleVan.Assets.New
{
    public enum CategoryType
    {
        Video = 0,
        Audio,
        Image,
        Graphics,
        Music,
        VideoEffect,
        AudioEffect,
        Text,
        Transition,
        MovieWizardTemplate,
        SampleFile,
        GraphicObject,
        PictureInPictureTemplate,
        Background
    }
}
