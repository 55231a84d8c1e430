using System;
using System.IO;
using Crestron.SimplSharp;
using Xunit;

using Zenvatix.SimplSharp.SimplHelper;

namespace SimplHelper.Tests
{
    // One class: the stand-in's serial number, MAC address and log are process-wide.
    public class SimplIdentifierTests
    {
        private const string Key = "MADE-UP-KEY";

        // Joins the library as the SIMPL program does and returns the slot number with the log.
        private static (ushort Slot, string Log) Run(string serial, string mac)
        {
            Environment.SetEnvironmentVariable("CRESTRON_SERIAL", serial);
            Environment.SetEnvironmentVariable("CRESTRON_MAC", mac);
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                SimplIdentifier identifier = new SimplIdentifier();
                identifier.Initialise(new SimplSharpString(Key));
                return (identifier.SlotNumber, log.ToString());
            }
            finally
            {
                // This runs even when Initialise throws, so later tests print to the real console.
                Console.SetOut(console);
            }
        }

        [Fact]
        public void WrongKeyIsRefusedAndSlotNumberIs401()
        {
            var (slot, log) = Run("1234ABCD", "00:10:7F:AB:CD:EF");

            Assert.Equal(401, slot);
            Assert.Contains("Not Licenced", log);
            // The test expects the MAC lowercased, with its colons removed.
            Assert.Contains("Licence verification failed [" + Key + "] for MAC '00107fabcdef'", log);
        }

        [Fact]
        public void SerialAloneStillChecksTheKey()
        {
            var (slot, log) = Run("1234ABCD", null);

            Assert.Equal(401, slot);
            Assert.Contains("Unable to resolve processor MAC address", log);
            Assert.Contains("Licence verification failed [" + Key + "]", log);
            Assert.DoesNotContain("Cannot verify", log);
        }

        [Fact]
        public void NeitherSerialNorMacCannotVerify()
        {
            var (slot, log) = Run(null, null);

            Assert.Equal(401, slot);
            Assert.Contains("Cannot verify licence [" + Key + "] - unable to continue", log);
        }
    }
}
