namespace Cysaria.Consumer.Mobile.Common.Services
{
    /// <summary>
    /// Web view cookies of the platform; CysariaSsoService only holds it.
    /// </summary>
    public interface ICookieService
    {
    }
}
