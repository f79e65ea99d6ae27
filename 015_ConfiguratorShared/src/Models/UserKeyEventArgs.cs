/*
 * Event arguments carrying one UserKey, set in the constructor and read-only afterwards.
 */
using System;

namespace Configurator.Shared.Models
{
    public class UserKeyEventArgs : EventArgs
    {
        public UserKey KeyInfo { get; }

        public UserKeyEventArgs(UserKey keyInfo)
        {
            KeyInfo = keyInfo;
        }
    }
}
