/*
 * Thin wrapper over HttpClient that returns response bodies as text, plus a connectivity check
 * based on the current internet connection profile. GetResponseAsync returns null without internet
 * access, the body on a success status, and an empty string otherwise. PostAsync does not check
 * connectivity first. It returns the body on success and null otherwise.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.Networking.Connectivity;

namespace Common.Utilities.Wrappers.Network
{
    public class WebRequestAgent : IWebRequestAgent
    {
        public async Task<string> GetResponseAsync(Uri address)
        {
            var httpResponseString = default(string);

            if (IsNetworkAvailable())
            {
                var httpClient = new HttpClient();
                var httpResponse = default(HttpResponseMessage);

                // Exceptions from the request itself are not caught and reach the caller.
                httpResponse = await httpClient.GetAsync(address);

                if (httpResponse != null && httpResponse.IsSuccessStatusCode)
                {
                    httpResponseString = await httpResponse.Content.ReadAsStringAsync();
                }
                else
                {
                    httpResponseString = string.Empty;
                }
            }

            return httpResponseString;
        }

        public bool IsNetworkAvailable()
        {
            var isConnected = false;
            // Only InternetAccess counts. Local-only or constrained access, or no profile at all,
            // report false.
            var internetProfile = NetworkInformation.GetInternetConnectionProfile();

            if (internetProfile != null &&
                internetProfile.GetNetworkConnectivityLevel() == NetworkConnectivityLevel.InternetAccess)
            {
                isConnected = true;
            }

            return isConnected;
        }

        public async Task<string> PostAsync(Uri url, string data)
        {
            var responseStatus = default(string);
            var httpClient = new HttpClient();
            var httpResponse = default(HttpResponseMessage);

            // A null url throws. An absolute http Uri always has at least "/" as its path.
            if (url != null && !string.IsNullOrWhiteSpace(url.AbsolutePath))
            {
                if (!string.IsNullOrWhiteSpace(data))
                {
                    httpResponse = await httpClient.PostAsync(url, new StringContent(data));
                }
                else
                {
                    // Null, empty or whitespace data sends a request with no body at all, not an
                    // empty string body.
                    httpResponse = await httpClient.PostAsync(url, null);
                }

                // A non-success status leaves the result null.
                if (httpResponse.IsSuccessStatusCode)
                {
                    responseStatus = await httpResponse.Content.ReadAsStringAsync();
                }

            }
            else
            {
                throw new ArgumentNullException("PostAsync requires valid Uri");
            }

            return responseStatus;
        }
    }
}
