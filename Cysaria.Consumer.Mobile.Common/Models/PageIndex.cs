namespace Cysaria.Consumer.Mobile.Common.Models
{
    /// <summary>
    /// Positions of the main tabs, in the order the tab bar shows them.
    /// </summary>
    public enum PageIndex
    {
        Home = 0,
        TakePhoto = 1,
        Messages = 2,
        InteleVisitScheduler = 3
    }
}
