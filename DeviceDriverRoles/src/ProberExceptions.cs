/*
 * Exceptions for prober failures that write themselves to the SmartInspect log as they are
 * constructed. The abstract base maps DeviceDriverLogSeverity onto the matching SiAuto log call.
 * Command exceptions default to Error severity. Constructors that take an inner exception log it
 * before the message. Communication exceptions built without a severity log at error level
 * directly.
 */
using System;
using System.Diagnostics.Contracts;
using Gurock.SmartInspect;
using Exception = System.Exception;

namespace DeviceDriverRoles
{
    public abstract class ProberException : Exception
    {
        protected ProberException(string aMsg)
            : base(aMsg)
        {
        }

        protected ProberException(string aMsg, Exception aInnerException)
            : base(aMsg, aInnerException)
        {
        }

        protected ProberException()
            : base()
        {
        }

        /// <summary>
        /// Debug, Error, Fatal and Warning go to their namesake calls, and Info goes to LogMessage.
        /// Any other value, such as a cast 0, falls back to LogDebug.
        /// </summary>
        protected void LogToSmartInspect(string aMsg, DeviceDriverLogSeverity aSev)
        {
            switch (aSev)
            {
                case DeviceDriverLogSeverity.Debug:
                    SiAuto.Main.LogDebug(aMsg);
                    break;
                case DeviceDriverLogSeverity.Error:
                    SiAuto.Main.LogError(aMsg);
                    break;
                case DeviceDriverLogSeverity.Fatal:
                    SiAuto.Main.LogFatal(aMsg);
                    break;
                case DeviceDriverLogSeverity.Info:
                    SiAuto.Main.LogMessage(aMsg);
                    break;
                case DeviceDriverLogSeverity.Warning:
                    SiAuto.Main.LogWarning(aMsg);
                    break;
                default:
                    SiAuto.Main.LogDebug(aMsg);
                    break;
            }

        }
    }

    public class ProberCommandException : ProberException
    {
        /// <summary>
        /// Chains through the message constructor, so even this message-less case is logged at
        /// Error severity.
        /// </summary>
        public ProberCommandException()
            : this("Prober command error with no message occured.")
        {
        }

        public ProberCommandException(string aMsg)
            : this(aMsg, DeviceDriverLogSeverity.Error)
        {
        }

        public ProberCommandException(string aMsg, DeviceDriverLogSeverity aSev)
            : base(aMsg)
        {
            LogToSmartInspect(aMsg, aSev);
        }

        public ProberCommandException(string aMsg, DeviceDriverLogSeverity aSev, Exception aInnerException)
            : base(aMsg, aInnerException)
        {
            SiAuto.Main.LogException(aInnerException);
            LogToSmartInspect(aMsg, aSev);
        }
    }

    public class ProberCommunicationException : ProberException
    {
        /// <summary>
        /// Unlike the command variant, the base gets no message here; only the log receives the
        /// fixed text.
        /// </summary>
        public ProberCommunicationException()
        {
            SiAuto.Main.LogError("Prober command error with no message occured.");
        }

        public ProberCommunicationException(string aMsg)
            : base(aMsg)
        {
            SiAuto.Main.LogError(aMsg);
        }

        public ProberCommunicationException(string aMsg, DeviceDriverLogSeverity aSev)
            : base(aMsg)
        {
            LogToSmartInspect(aMsg, aSev);
        }

        public ProberCommunicationException(string aMsg, DeviceDriverLogSeverity aSev, Exception aInnerException)
            : base(aMsg, aInnerException)
        {
            SiAuto.Main.LogException(aInnerException);
            LogToSmartInspect(aMsg, aSev);
        }
    }
}
