namespace BackItUp.SmartPhone.CommonWindow
{
    /// <summary>
    /// A common window's view model that can be shown in message mode.
    /// </summary>
    public interface IMessagePageViewModel
    {
    }
}
