/*
 * Declares async access to stored RegistrationData: read it, insert with a clearOld flag that
 * defaults to true, and clear.
 */
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Databases
{
    public interface IRegistrationDatabase
    {
        Task<RegistrationData> GetAsync();
        Task<int> InsertAsync(RegistrationData registrationData, bool clearOld = true);
        Task<int> ClearAsync();
    }
}
