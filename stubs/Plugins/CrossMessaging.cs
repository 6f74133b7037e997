// Stand-in for Plugin.Messaging: the phone's dialer; "dialing" prints the number and name.
using System;

namespace Plugin.Messaging
{
    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }

        void MakePhoneCall(string number, string name = null);
    }

    public interface IMessaging
    {
        IPhoneCallTask PhoneDialer { get; }
    }

    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new ConsoleMessaging();

        private class ConsoleMessaging : IMessaging, IPhoneCallTask
        {
            public IPhoneCallTask PhoneDialer => this;

            /// <summary>
            /// Always true here, whereas Plugin.Messaging reports whether the device can place
            /// calls.
            /// </summary>
            public bool CanMakePhoneCall => true;

            public void MakePhoneCall(string number, string name = null)
            {
                Console.WriteLine($"Dialing {number} ({name})");
            }
        }
    }
}
