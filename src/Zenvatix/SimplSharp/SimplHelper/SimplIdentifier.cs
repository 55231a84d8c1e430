/*
 * Reports the program's slot number to SIMPL, but only once a licence has been checked. Initialise
 * must be called first: it stores the result of LicenceVerifier.IsLicenceValid in _licenceValid.
 * The SlotNumber getter then reads that flag on each access.
 */
using System;
using Crestron.SimplSharp;                          				// For Basic SIMPL# Classes

using midaLio;

namespace Zenvatix.SimplSharp.SimplHelper
{
    public class SimplIdentifier
    {
        private bool _licenceValid;

        public SimplIdentifier()
        {
        }

        public void Initialise(SimplSharpString licence)
        {
            SetLicence(licence.ToString());
        }

        public UInt16 SlotNumber
        {
            get
            {
                if (_licenceValid)
                {
                    // Assumes PROGRAMXX.LPZ
                    string applDir = Crestron.SimplSharp.CrestronIO.Directory.GetApplicationDirectory();
                    // Takes the last two characters of the application directory as the slot, so a
                    // directory ending in "07" yields 7; UInt16.Parse throws if those characters
                    // are not digits.
                    UInt16 slotNumber = UInt16.Parse(applDir.Substring(applDir.Length - 2, 2));

                    return slotNumber;
                }
                else
                {
                    Logger.WriteError("SimplIdentifier", "SlotNumber", "Not Licenced");
                    // Until a valid licence is set, every read logs an error and returns this
                    // fixed value instead of a slot.
                    return 401;
                }
            }
        }

        #region Licence Setup

        void SetLicence(string licenceKey)
        {
            // Could support specific SIMPLIdentifier licences but just use OccamsRazor at this stage
            _licenceValid = LicenceVerifier.IsLicenceValid("SimplHelper", "OccamsRazor", licenceKey, true);
        }

        #endregion
    }
}
