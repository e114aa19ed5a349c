namespace Elnolin.Features.Playback
{
	/// <summary>
	/// How a player renders the picture into its target. Undefined leaves the choice to the player
	/// (the user setting's default); OriginalAspectRatio keeps the picture's own aspect ratio (the
	/// image and slideshow players).
	/// </summary>
	public enum PlayerRenderingMode
	{
		OriginalAspectRatio,
		Undefined
	}
}
