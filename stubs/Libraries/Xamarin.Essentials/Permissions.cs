// Stand-in for Xamarin.Essentials.Permissions: the user's answer to each permission is set on
// Permissions.Answers (Granted unless set); a request records that it was asked.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static class Permissions
    {
        /// <summary>
        /// The status the device reports for each permission type.
        /// </summary>
        public static Dictionary<Type, PermissionStatus> Answers { get; } = new Dictionary<Type, PermissionStatus>();

        /// <summary>
        /// Every permission type the app asked the user for, in order.
        /// </summary>
        public static List<Type> Requested { get; } = new List<Type>();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }

        public abstract class BasePermission
        {
            public Task<PermissionStatus> CheckStatusAsync()
            {
                lock (Answers)
                {
                    return Task.FromResult(Answers.TryGetValue(GetType(), out var status) ? status : PermissionStatus.Granted);
                }
            }

            public Task<PermissionStatus> RequestAsync()
            {
                lock (Answers)
                {
                    Requested.Add(GetType());
                }
                Console.WriteLine($"[device] permission requested: {GetType().Name}");
                return CheckStatusAsync();
            }
        }

        public class Camera : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class Microphone : BasePermission
        {
        }
    }
}
