/*
 * Holds the PIN inputs and state for one SIM slot, and validates each PIN field through a string
 * indexer keyed by property name. The indexer sends the five PIN properties to GetErrorMessage,
 * which checks the value against Active, RetryLeft and SimStatus and stores the message in Error.
 * Reset clears the inputs and state but keeps Sim, so the model can be reused for the same slot.
 */
using System;

using Configurator.Shared.Helpers;

namespace Configurator.Core.Models
{
    public class SimPinModel
    {
        public SimPinModel(int sim)
        {
            Sim = sim;
        }

        public int Sim { get; set; }
        public bool ShowError { get; set; }
        public bool ShowSuccess { get; set; }
        public string Message { get; set; }
        public SimStatus SimStatus { get; set; }

        #region ValidationRelatedPins

        public string EnterPin { get; set; }
        public string EnablePin { get; set; }
        public string DisablePin { get; set; }
        public string ChangePin1 { get; set; }
        public string ChangePin2 { get; set; }
        public int RetryLeft { get; set; }
        public bool Active { get; set; }
        public bool SimLockEnabled { get; set; }

        /// <summary>
        /// Clears the PIN inputs, retry count, flags, status and message; Sim and Error keep their
        /// values.
        /// </summary>
        public void Reset()
        {
            SimStatus = null;
            EnablePin = null;
            EnterPin = null;
            DisablePin = null;
            ChangePin1 = null;
            ChangePin2 = null;
            RetryLeft = 0;
            Active = false;
            ShowError = false;
            ShowSuccess = false;
            Message = null;
            SimLockEnabled = false;
        }

        #endregion ValidationRelatedPins

        #region IDataErrorInfo Members

        /// <summary>
        /// Unknown property names return null, so only the five PIN fields are ever validated.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "EnterPin":
                        return GetErrorMessage(columnName, EnterPin);

                    case "EnablePin":
                        return GetErrorMessage(columnName, EnablePin);

                    case "DisablePin":
                        return GetErrorMessage(columnName, DisablePin);

                    case "ChangePin1":
                        return GetErrorMessage(columnName, ChangePin1);

                    case "ChangePin2":
                        return GetErrorMessage(columnName, ChangePin2);

                    default:
                        return null;
                }
            }
        }

        public string Error { get; private set; }

        #endregion IDataErrorInfo Members

        #region Private Methods

        /// <summary>
        /// The checks run in a fixed order and the first one that fails decides the result. For
        /// example, "12" on an active SIM parses cleanly and then fails as "PIN too short" before
        /// RetryLeft or SimStatus are looked at.
        /// </summary>
        private string GetErrorMessage(string columnName, string columnValue)
        {
            // An empty field is not reported as an error, so untouched inputs show nothing.
            if (string.IsNullOrEmpty(columnValue))
            {
                Error = null;
                return Error;
            }

            if (!Active)
            {
                Error = "SIM is not active";
                return Error;
            }

            if (!int.TryParse(columnValue, out var pinTry))
            {
                Error = "Only numbers are allowed";
                return Error;
            }

            // The round trip rejects input that int.TryParse accepts but is not plain digits, such
            // as "+1234" or " 1234"; leading zeros, as in "0123", are kept by padding.
            if (pinTry < 0 || string.Compare(pinTry.ToString().PadLeft(columnValue.Length, '0'), columnValue, StringComparison.InvariantCulture) != 0)
            {
                Error = "Only numbers are allowed";
                return Error;
            }

            if (columnValue.Length < 4)
            {
                Error = "PIN too short";
                return Error;
            }

            // Any RetryLeft below 2, including 0, gives this message before the SIM status is
            // checked.
            if (RetryLeft < 2)
            {
                Error = "1 attempt left";
                return Error;
            }

            // Only entering a PIN is allowed while the SIM is not Working; enabling, disabling or
            // changing it needs a Working SIM.
            if (!string.Equals(columnName, "EnterPin", StringComparison.Ordinal) && SimStatus != SimStatus.Working)
            {
                Error = "SIM not ready";
                return Error;
            }

            return null;
        }

        #endregion Private Methods
    }
}
