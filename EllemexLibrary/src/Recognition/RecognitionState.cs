namespace Ellemex.Library.Recognition
{
    /// <summary>
    /// The recognition state stored with a face (its StateInternal): Confirmed is a face whose
    /// person the user confirmed (the media library's face state 6).
    /// </summary>
    public enum RecognitionState
    {
        Confirmed = 6,
    }
}
