/*
 * Static helpers that turn objects into XML text and back with DataContractSerializer. Neither
 * method throws for a serialization failure. Each one logs the exception as an error through
 * Logger and then returns an empty string or default(T). Callers therefore have to check for those
 * values.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Common.Utilities.Logging;

namespace Common.Utilities
{
    public static class SimpleSerializer
    {
        #region Public methods

        public static string Serialize<T>(T source)
        {
            var data = string.Empty;
            // The serializer is built from the runtime type, not T, so a derived instance passed
            // as its base type is written with its own contract. A null source throws here,
            // outside the try, so it is not caught or logged.
            var serializer = new DataContractSerializer(source.GetType());
            // Each attribute goes on its own indented line, and repeated namespace declarations
            // are written only once.
            var settings = new XmlWriterSettings
                                        {
                                            Indent = true,
                                            IndentChars = "  ",
                                            NamespaceHandling = NamespaceHandling.OmitDuplicates,
                                            NewLineOnAttributes = true
                                        };
            var stringWriter = default(StringWriter);

            try
            {
                stringWriter = new StringWriter();
                // The XmlWriter must be disposed before the StringWriter is read, so that the
                // buffered end of the XML is flushed.
                using (var xmlWriter = XmlWriter.Create(stringWriter, settings))
                {
                    serializer.WriteObject(xmlWriter, source);
                }
                data = stringWriter.ToString();
            }
            catch (Exception ex)
            {
                var message = "Cannot serialize object of type " + typeof(T);
                Logger.Log(Common.Utilities.Logging.LogSeverity.Error, message, ex);
            }
            finally
            {
                if (stringWriter != null)
                {
                    stringWriter.Dispose();
                }
            }

            return data;
        }

        public static T Deserialize<T>(string rawXml)
        {
            var results = default(T);

            try
            {
                // A null rawXml makes StringReader throw inside the try, so the error is logged
                // and default(T) is returned.
                using (var reader = XmlReader.Create(new StringReader(rawXml)))
                {
                    // Reading uses the declared T, so the XML root must match T's data contract. A
                    // mismatch is caught below.
                    var serializer = new DataContractSerializer(typeof(T));
                    results = (T) serializer.ReadObject(reader);
                }
            }
            catch (Exception ex)
            {
                var message = "Cannot deserialize xml into object of type " + typeof(T);
                Logger.Log(Common.Utilities.Logging.LogSeverity.Error, message, ex);
            }
            return results;
        }

        #endregion
    }
}
