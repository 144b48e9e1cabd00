/*
 * Declares string-based GET and POST requests, each answered asynchronously with the response
 * text, plus a network availability check.
 */
using System;
using System.Threading.Tasks;

namespace Common.Utilities.Wrappers.Network
{
    /// <summary>
    /// Plain web requests.
    /// </summary>
    public interface IWebRequestAgent
    {
        Task<string> GetResponseAsync(Uri address);
        Task<string> PostAsync(Uri url, string data);
        bool IsNetworkAvailable();
    }
}
