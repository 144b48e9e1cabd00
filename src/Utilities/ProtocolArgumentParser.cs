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
                    var split = queryString.Split('?')[1];
                    var parameters = split.Split('&');

                    // A pair without '=' or a repeated key throws here. The catch then returns the
                    // empty dictionary, so one bad pair discards all the arguments. Only the text
                    // after the first '?' is parsed, and values are not URL-decoded.
                    result = parameters.Select(x => x.Split('=')).ToDictionary(y => y[0], y => y[1], StringComparer.OrdinalIgnoreCase);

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
