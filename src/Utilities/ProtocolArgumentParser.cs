using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Utilities
{
    public static class ProtocolArgumentParser
    {
        #region sub class

        public static class ParameterNames
        {
            public static readonly string Section = "section";
            public static readonly string Page = "page";
            public static readonly string Browser = "browser";
            public static readonly string Dependency = "dependencies";
            public static readonly string ActiveDirectoryReady ="ADXmlReady";
        }

        #endregion
        #region protocol parser

        #region Public Interface

        public static Dictionary<string, string> GetArgumentCollection(string queryString)
        {
            return  ParseQueryString(queryString);
        }

        #endregion

        #region private method


        private static Dictionary<string,string> ParseQueryString(string queryString )
        {

            // Keys are matched without regard to case, so "PAGE" finds "page".
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            try
            {
                // Text with no '?' gives an empty dictionary.
                if (!string.IsNullOrWhiteSpace(queryString) && queryString.Contains("?"))
                {
                    // Step 1, cut off the protocol protion 
                    var query = queryString.Split('?')[1];
                    var parameters = query.Split('&');

                    // A pair without '=' is skipped and a repeated key keeps its last value, so the
                    // other arguments are kept. Only the text after the first '?' is parsed, and
                    // values are not URL-decoded.
                    foreach (var pair in parameters.Select(x => x.Split('=')).Where(y => y.Length > 1))
                    {
                        result[pair[0]] = pair[1];
                    }

                }
            }
            catch (Exception exception)
            {
            }

            return result;


        }
        
        #endregion

       

        #endregion

    }
}
