/*
 * Role for printing a named label template, with placeholders filled from a key-value dictionary.
 */
using System.Diagnostics.Contracts;
using System.Collections.Generic;

namespace DeviceDriverRoles
{
    public interface IPrintLabel : IDeviceRole
    {
        void PrintLabel(string templateName, Dictionary<string, string> placeholderData);
    }
}
