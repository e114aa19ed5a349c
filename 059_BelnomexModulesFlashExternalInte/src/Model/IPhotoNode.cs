namespace Belnomex.Modules.Flash.ExternalInterface.Model
{
    /// <summary>
    /// A node of the photo tree handed to the module: an Album or a Photo.
    /// </summary>
    public interface IPhotoNode
    {
    }
}
