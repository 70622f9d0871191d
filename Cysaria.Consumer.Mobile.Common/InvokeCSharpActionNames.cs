/*
 * Names the actions that page scripts pass to invokeCSharpAction; each value equals its field
 * name, so it can be compared with the string a script sends.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class InvokeCSharpActionNames
    {
        public const string CancelSend = "CancelSend";
        public const string SendPhoto = "SendPhoto";
        public const string SelectExistingPhoto = "SelectExistingPhoto";
        public const string SignOut = "SignOut";
        public const string TakePhoto = "TakePhoto";
        public const string TryItOut = "TryItOut";
        public const string GoHome = "GoHome";
        public const string JoinVideoVisit = "JoinVideoVisit";
    }
}
