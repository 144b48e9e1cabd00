/*
 * Identifies a stored setting by container and name, with an expected type and default.
 */
using System;

namespace Common.Services.Settings
{
    public class SettingKey
    {
        public string Name { get; set; }
        public string ContainerName { get; set; }
        public Type ValueType { get; set; }
        public object DefaultValue { get; set; }
    }
}
