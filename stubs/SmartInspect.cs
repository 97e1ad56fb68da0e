// Stand-in for the third-party SmartInspect logger, which no package registry serves: only the calls
// that the project makes, each writing one line with its level to the console.
using System;

namespace Gurock.SmartInspect
{
    public class Session
    {
        public void LogDebug(string aMessage) { Write("Debug", aMessage); }
        public void LogMessage(string aMessage) { Write("Message", aMessage); }
        public void LogWarning(string aMessage) { Write("Warning", aMessage); }
        public void LogError(string aMessage) { Write("Error", aMessage); }
        public void LogFatal(string aMessage) { Write("Fatal", aMessage); }
        public void LogException(Exception aException) { Write("Exception", aException == null ? "" : aException.ToString()); }

        private static void Write(string aLevel, string aMessage)
        {
            Console.Out.WriteLine("[" + aLevel + "] " + aMessage);
        }
    }

    public static class SiAuto
    {
        public static readonly Session Main = new Session();
    }
}
