// Stand-in for the Windows Runtime: Windows.Security.Credentials (a password vault kept in process memory).
using System.Collections.Generic;
using System.Linq;

namespace Windows.Security.Credentials
{
    public sealed class PasswordCredential
    {
        public PasswordCredential(string resource, string userName, string password)
        {
            Resource = resource;
            UserName = userName;
            Password = password;
        }

        public string Resource { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>Every vault shares the credentials of the process.</summary>
    public sealed class PasswordVault
    {
        private static readonly List<PasswordCredential> s_credentials = new List<PasswordCredential>();

        /// <summary>Replaces a credential with the same resource and user name.</summary>
        public void Add(PasswordCredential credential)
        {
            lock (s_credentials)
            {
                s_credentials.RemoveAll(c => c.Resource == credential.Resource && c.UserName == credential.UserName);
                s_credentials.Add(credential);
            }
        }

        /// <summary>Throws when there is no such credential.</summary>
        public PasswordCredential Retrieve(string resource, string userName)
        {
            lock (s_credentials)
            {
                PasswordCredential credential = s_credentials.FirstOrDefault(c => c.Resource == resource && c.UserName == userName);
                if (credential == null)
                {
                    throw new KeyNotFoundException("Element not found.");
                }
                return credential;
            }
        }

        /// <summary>Throws when the resource has no credentials.</summary>
        public IReadOnlyList<PasswordCredential> FindAllByResource(string resource)
        {
            lock (s_credentials)
            {
                List<PasswordCredential> found = s_credentials.Where(c => c.Resource == resource).ToList();
                if (found.Count == 0)
                {
                    throw new KeyNotFoundException("Element not found.");
                }
                return found;
            }
        }
    }
}
