/*
 * Splits a text reply tagged "<BTCMDRES>" into comma-separated fields: an integer command, an
 * integer subcommand, a state field, and any further fields. It returns null for any reply it
 * cannot read.
 */
using System;
using Configurator.Base.Communication;

namespace Configurator.Shared.Communication.Responses
{
    public class BlueToothResponceModel
    {
        public int Command { get; set; }

        public int SubCommand { get; set; }

        public string State { get; set; }

        public string[] Values { get; set; }

        public BlueToothResponceModel()
        {
        }

        public static BlueToothResponceModel ParseFromResponse(Response responseBase)
        {
            // Replies without the tag at the very start are not Bluetooth control results.
            if (!responseBase.Text.StartsWith("<BTCMDRES>"))
            {
                return null;
            }

            // Removes every occurrence of the tag and every carriage return, so the last field
            // carries no trailing "\r". For example, "<BTCMDRES>2,0,1\r" yields Command 2,
            // SubCommand 0 and State "1".
            var responseContent = responseBase.Text.Replace("<BTCMDRES>", "").Replace("\r", "");
            var values = responseContent.Split(',');

            // At least command, subcommand and state are required.
            if (values.Length < 3)
            {
                return null;
            }

            if (!int.TryParse(values[0], out var command)
                || !int.TryParse(values[1], out var subCommand))
            {
                return null;
            }

            return new BlueToothResponceModel
            {
                Command = command,
                SubCommand = subCommand,
                State = values[2],
                Values = values
            };
        }
    }
}
