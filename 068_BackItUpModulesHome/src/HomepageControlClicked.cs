namespace BackItUp.Modules.Home
{
    /// <summary>
    /// The home page's controls as the guide is told which one was clicked (numbers of this
    /// build's own, the guide engine being a stand-in).
    /// </summary>
    public enum HomepageControlClicked
    {
        LifeChangingPC = 1
    }
}
