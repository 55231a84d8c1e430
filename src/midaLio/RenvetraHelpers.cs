/*
 * Supplies the shared logging and licence-checking helpers. Logger formats a caller's format
 * string and args, prefixes the result with component and group, and writes it to the Crestron
 * error log at the chosen level or to a supplied delegate. LicenceVerifier reads the processor
 * serial from the "ver" console response and the MAC address. It builds a code for each with
 * ComputeCode and accepts the supplied licence if it matches either code.
 */
using System;
using System.Text;
using Crestron.SimplSharp;

using Crsp = Crestron.SimplSharp;
using Crestron.SimplSharp.Cryptography;
using System.Text.RegularExpressions;


///<summary>
/// Zenvatix common SIMPL# helper classes
///</summary>


namespace midaLio
{
#region Zenvatix Debug

	static class Logger
	{
		/// <summary>
		/// Hands the finished line to the caller's delegate rather than the error log, so the
		/// caller chooses where debug output goes.
		/// </summary>
		public static void WriteDebugTo(Action<string> logMessage, string component, string group, string format, params object[] args)
		{
			string message = String.Format(format, args);
			logMessage(String.Format("Zenvatix Debug::::{0} - {1}: {2}", component, group, message));
		}

		public static void WriteDebugIf(bool debug, string component, string group, string format, params object[] args)
		{
			// String.Format runs only when debug is true, so disabled debug output costs no
			// formatting.
			if (debug)
			{
				string message = String.Format(format, args);
				ErrorLog.Notice(String.Format("Zenvatix Debug::::{0} - {1}: {2}", component, group, message));
			}
		}

		public static void WriteError(string component, string group, string format, params object[] args)
		{
			string message = String.Format(format, args);

			ErrorLog.Error(String.Format("Zenvatix::::{0} - {1}: {2}", component, group, message));
		}

		public static void WriteWarning(string component, string group, string format, params object[] args)
		{
			string message = String.Format(format, args);

			ErrorLog.Warn(String.Format("Zenvatix::::{0} - {1}: {2}", component, group, message));
		}

		public static void WriteNotice(string component, string group, string format, params object[] args)
		{
			string message = String.Format(format, args);

			ErrorLog.Notice(String.Format("Zenvatix::::{0} - {1}: {2}", component, group, message));
		}
	}
#endregion

#region Zenvatix Licencing

	internal static class LicenceVerifier
	{
		/// <summary>
		/// Hashes the ASCII bytes of the input with MD5 and renders the 16-byte digest as 32
		/// letters, one per 4-bit nibble taken from the 16-entry charMap. A dash follows every
		/// fourth letter, giving eight groups of four (39 characters).
		/// </summary>
		internal static string ComputeCode(string deviceName)
		{
            MD5 md5Hash = MD5.Create();
            byte[] data = System.Text.Encoding.ASCII.GetBytes(deviceName);
            byte[] hash = md5Hash.ComputeHash(data);

            char[] charMap = { 'A', 'C', 'E', 'G', 'J', 'L', 'N', 'P', 'R', 'T', 'V', 'X', 'B', 'D', 'F', 'H' };

            string checkCode = String.Empty;

            // Even i reads the high nibble of byte i/2 and odd i its low nibble, so i=2 and i=3
            // both read hash[1].
            for (int i = 0; i < 32; i++)
            {
                if (i % 2 == 0)
                {
                    checkCode = checkCode + charMap[hash[i / 2] >> 4];
                }
                else
                {
                    checkCode = checkCode + charMap[hash[i / 2] & 0xf];
                }

                // Dashes go after i = 3, 7, ..., 27; i = 31 is excluded so the code has no
                // trailing dash.
                if (i % 4 == 3 && i != 31)
                    checkCode = checkCode + "-";
            }

            return checkCode;
		}
	
		/// <summary>
		/// Returns true when licenceCode, upper-cased, equals the code for either the serial number
		/// or the MAC address; failures to read identifiers or compute codes yield false instead of
		/// throwing. logResult suppresses only warnings and failure errors, since success notices
		/// are always written.
		/// </summary>
		internal static bool IsLicenceValid(string component, string configKey, string licenceCode, bool logResult)
		{
            string deviceInfo = String.Empty;
            string macString = String.Empty;

            string licApply = String.Empty;

            try
            {
                string consoleResponse = String.Empty;

                if (Crsp.CrestronConsole.SendControlSystemCommand("ver", ref consoleResponse))
                {
                    // Captures the text following a '#' inside square brackets in the "ver"
                    // output; without a match deviceInfo stays empty.
                    Regex serialRegex = new Regex(@".+?\[.+#(.+?)\]");
                    Match serialMatch = serialRegex.Match(consoleResponse);

                    if (serialMatch.Success)
                    {
                        deviceInfo = serialMatch.Groups[1].Value;
                    }
                }
            }
            catch (Exception ex)
            {
                if (logResult)
                {
                    ErrorLog.Warn("{0}: Unable to resolve processor serial number: {1}", component, ex.Message);
                }
            }

            try
            {
                // The MAC of adapter 0 is lower-cased and stripped of '.', '-' and ':' separators,
                // so differently punctuated forms give the same code.
                macString = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_MAC_ADDRESS, 0);
                macString = macString.ToLower();
                macString = macString.Replace(".", string.Empty);
                macString = macString.Replace("-", string.Empty);
                macString = macString.Replace(":", string.Empty);
            }
            catch (Exception ex)
            {
                if (logResult)
                {
                    ErrorLog.Warn("{0}: Unable to resolve processor MAC address: {1}", component, ex.Message);
                }
            }

            // Verification is abandoned only when both identifiers are missing; if either was
            // obtained it continues.
            if (String.IsNullOrEmpty(deviceInfo) && String.IsNullOrEmpty(macString))
            {
                if (logResult)
                {
                    ErrorLog.Error("{0}: Cannot verify licence [{1}] - unable to continue", component, licenceCode);
                }

                return false;
            }

            try
            {
                // Each hash input is component, identifier and configKey, lower-cased and joined
                // with no separator; e.g. component "SimplHelper", key "OccamsRazor" and serial s
                // give "simplhelper" + s + "occamsrazor".
                string licenceApplySerial = String.Format("{0}{1}{2}", component.ToLower().Trim(), deviceInfo.ToLower(), configKey.ToLower().Trim());
                licApply = LicenceVerifier.ComputeCode(licenceApplySerial);

                string licenceApplyMac = String.Format("{0}{1}{2}", component.ToLower().Trim(), macString.ToLower(), configKey.ToLower().Trim());
                string licApplyMac = LicenceVerifier.ComputeCode(licenceApplyMac);


                // The serial-number code is compared first, so when both would match the notice
                // names the serial number.
                if (licApply == licenceCode.ToUpper())
                {
                    ErrorLog.Notice("{0}: Licence verification successful against processor serial number", component);

                    return true;
                }

                if (licApplyMac == licenceCode.ToUpper())
                {
                    ErrorLog.Notice("{0}: Licence verification successful against processor MAC address", component);

                    return true;
                }

                if (logResult)
                {
                    ErrorLog.Error("{0}: Licence verification failed [{1}] for MAC '{2}'", component, licenceCode, macString);
                }
            }
            catch (Exception ex)
            {
                if (logResult)
                {
                    ErrorLog.Error("{0}: Licence verification failed [{1}] for MAC '{2}': {3}", component, licenceCode, macString, ex.Message);
                }
            }

            // Reached after a mismatch on both codes or after an exception during code
            // computation.
            return false;
        }
	}

	
}
#endregion
