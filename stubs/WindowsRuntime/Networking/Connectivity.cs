// Stand-in for the Windows Runtime: Windows.Networking.Connectivity (internet access unless WINRT_NO_INTERNET=1).
using System;

namespace Windows.Networking.Connectivity
{
    public enum NetworkConnectivityLevel
    {
        InternetAccess
    }

    public sealed class ConnectionProfile
    {
        internal ConnectionProfile()
        {
        }

        public NetworkConnectivityLevel GetNetworkConnectivityLevel()
        {
            return NetworkConnectivityLevel.InternetAccess;
        }
    }

    public static class NetworkInformation
    {
        /// <summary>Null when the environment variable WINRT_NO_INTERNET is 1.</summary>
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            return Environment.GetEnvironmentVariable("WINRT_NO_INTERNET") == "1" ? null : new ConnectionProfile();
        }
    }
}
