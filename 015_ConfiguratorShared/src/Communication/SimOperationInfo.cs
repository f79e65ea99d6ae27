/*
 * Describes the outcome of a SIM operation. The outcome is built either from an operation code and
 * a numeric result code given as text, or from a protobuf Ack/Nack reply. Result codes "0" to "5"
 * map to fixed English messages, and only "0" counts as success. Other Nacks keep the device's
 * localized error text instead.
 */
using Configurator.Shared.Extensions;
using Configurator.StaticResources;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Shared.Communication
{
    public class SimOperationInfo
    {
        private const string SuccessResultCode = "0";
        private const string BadArgumentsResultCode = "1";
        private const string ModemNotReadyResultCode = "2";
        private const string OperationErrorResultCode = "3";
        private const string OperationTimeoutResultCode = "4";
        private const string FileSystemErrorResultCode = "5";

        /// <summary>
        /// Success starts false, and only result code "0" turns it true.
        /// </summary>
        public SimOperationInfo(string operationCode, string resultCode)
        {
            OperationCode = operationCode;
            Success = false;
            SetResultByResultCode(resultCode);
        }

        /// <summary>
        /// An Ack is a success, with the success result code; OperationCode stays null.
        /// </summary>
        public SimOperationInfo(RootResponse deviceResponse)
        {
            if (deviceResponse.ResponseCase == RootResponse.ResponseOneofCase.Ack)
            {
                SetResultByResultCode(SuccessResultCode);
                return;
            }

            // A Nack with error code -22 is reported as result code "2", modem not ready.
            if (deviceResponse.Nack.ErrorCode == -22)
            {
                SetResultByResultCode(ModemNotReadyResultCode);
                return;
            }
            
            // Other Nacks leave ResultCode and OperationCode null and Success false; only the
            // localized Nack text is kept.
            Result = deviceResponse.Nack.Localize();
        }

        public string OperationCode { get; private set; }

        public string Result { get; private set; }

        public string ResultCode { get; private set; }

        public bool Success { get; private set; }

        /// <summary>
        /// ResultCode keeps the raw input even when it is not recognised. For example, "7" gives
        /// ResultCode "7", Result "Unknown error" and Success false.
        /// </summary>
        private void SetResultByResultCode(string resultCode)
        {
            ResultCode = resultCode;

            switch (resultCode)
            {
                case SuccessResultCode:
                    Result = "Success";
                    Success = true;
                    break;
                case BadArgumentsResultCode:
                    Result = "Bad arguments";
                    break;
                case ModemNotReadyResultCode:
                    Result = "Modem not ready can’t do requested operation";
                    break;
                case OperationErrorResultCode:
                    Result = "Operation error";
                    break;
                case OperationTimeoutResultCode:
                    Result = "Operation timeout";
                    break;
                case FileSystemErrorResultCode:
                    Result = "File System error";
                    break;
                default:
                    Result = "Unknown error";
                    break;
            }
        }
    }
}
