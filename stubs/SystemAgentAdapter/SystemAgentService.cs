// Stand-in for Components.SystemAgentAdapter: the system agent service, which keeps each
// registration it is sent and accepts it.
using System.Collections.Generic;

namespace Components.SystemAgentAdapter
{
    public enum FunctionTypes
    {
        Recovery,
        Backup
    }

    public sealed class CApplicationData
    {
        private readonly List<FunctionTypes> _functionItems = new List<FunctionTypes>();

        public string PackageName { get; private set; }

        public string ProtocolName { get; private set; }

        public IReadOnlyList<FunctionTypes> FunctionItems
        {
            get { return _functionItems; }
        }

        public void SetPackageName(string packageName)
        {
            PackageName = packageName;
        }

        public void SetProtocolName(string protocolName)
        {
            ProtocolName = protocolName;
        }

        public void AddFunctionItem(FunctionTypes functionType)
        {
            _functionItems.Add(functionType);
        }
    }

    public static class RegisterServiceAgent
    {
        private static readonly List<CApplicationData> _registrations = new List<CApplicationData>();

        /// <summary>
        /// What the service has been sent, in order.
        /// </summary>
        public static IReadOnlyList<CApplicationData> Registrations
        {
            get { return _registrations; }
        }

        public static bool Register(CApplicationData applicationData)
        {
            _registrations.Add(applicationData);
            return true;
        }
    }
}
