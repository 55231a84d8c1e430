// Stand-in for the SIMPL# runtime of a Crestron control system, which lives on the processor
// and is not served by NuGet. Only the members SimplHelper calls: the log goes to standard output,
// the processor's serial number and MAC address come from CRESTRON_SERIAL and CRESTRON_MAC, and
// where one is unset the call that reads it throws, as it fails off a processor.
using System;

namespace Crestron.SimplSharp
{
    public class SimplSharpString
    {
        private readonly string _value;

        public SimplSharpString(string value)
        {
            _value = value;
        }

        public override string ToString()
        {
            return _value;
        }
    }

    public static class ErrorLog
    {
        public static void Error(string format, params object[] args)
        {
            Console.WriteLine("Error: " + String.Format(format, args));
        }

        public static void Warn(string format, params object[] args)
        {
            Console.WriteLine("Warning: " + String.Format(format, args));
        }

        public static void Notice(string format, params object[] args)
        {
            Console.WriteLine("Notice: " + String.Format(format, args));
        }
    }

    public static class CrestronConsole
    {
        public static bool SendControlSystemCommand(string command, ref string response)
        {
            if (command != "ver")
                return false;

            response = String.Format("Stand-in control system [v0.0 #{0}]", Processor.Read("CRESTRON_SERIAL"));
            return true;
        }
    }

    public static class CrestronEthernetHelper
    {
        public enum ETHERNET_PARAMETER_TO_GET
        {
            GET_MAC_ADDRESS
        }

        public static string GetEthernetParameter(ETHERNET_PARAMETER_TO_GET parameter, short adapter)
        {
            return Processor.Read("CRESTRON_MAC");
        }
    }

    static class Processor
    {
        internal static string Read(string variable)
        {
            string value = Environment.GetEnvironmentVariable(variable);
            if (String.IsNullOrEmpty(value))
                throw new InvalidOperationException(variable + " is not set: no processor to ask");
            return value;
        }
    }
}

namespace Crestron.SimplSharp.CrestronIO
{
    public static class Directory
    {
        public static string GetApplicationDirectory()
        {
            return System.IO.Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory);
        }
    }
}

namespace Crestron.SimplSharp.Cryptography
{
    public class MD5
    {
        public static MD5 Create()
        {
            return new MD5();
        }

        public byte[] ComputeHash(byte[] buffer)
        {
            return System.Security.Cryptography.MD5.HashData(buffer);
        }
    }
}
