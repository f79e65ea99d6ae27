/*
 * Describes the device's configuration-password state: whether it is secured, authorized or
 * locked, how many attempts remain, and which key is expected. It can be built from two flags,
 * from a fixed five-field text reply, or from a protobuf RootResponse. In the protobuf case only
 * the first populated response branch is used. KeyType and IsSecured then select the prompt title
 * and details shown to the user.
 */
using System;
using Configurator.Shared.Configuration;
using Configurator.Shared.Extensions;
using Configurator.StaticResources;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Shared.Communication
{
    public sealed class KeywordInfo
    {
        /// <summary>
        /// RetryLeft falls back to this when a protobuf reply gives no attempt count.
        /// </summary>
        private const int DefaultAttemptsLeft = 5;
        
        public KeywordInfo(bool isSuccess, bool isSecured)
        {
            ResultSuccess = isSuccess;
            IsSecured = isSecured;
        }
        
        /// <summary>
        /// Fields are read in order: success, secured, authorized, locked, retries left. Only the
        /// exact text "1" counts as true. For example, {"1","1","0","0","3"} gives success,
        /// secured, not authorized, not locked, RetryLeft 3. A retry field that does not parse
        /// leaves RetryLeft at 0.
        /// </summary>
        public KeywordInfo(string[] strings)
        {
            if (strings.Length != 5)
            {
                throw new ArgumentOutOfRangeException(nameof(strings), strings.Length, "Array size must be 5");
            }

            ResultSuccess = string.Equals(strings[0], "1", StringComparison.Ordinal);
            IsSecured = string.Equals(strings[1], "1", StringComparison.Ordinal);
            IsAuthorized = string.Equals(strings[2], "1", StringComparison.Ordinal);
            IsLocked = string.Equals(strings[3], "1", StringComparison.Ordinal);
            if (int.TryParse(strings[4], out var retryLeft))
            {
                RetryLeft = retryLeft;
            }
        }

        public KeywordInfo(RootResponse rootResponse)
        {
            // A null reply leaves every property at its default, so ResultSuccess is false and
            // RetryLeft is 0.
            if (rootResponse == null)
            {
                return;
            }

            // Default values
            ResultSuccess = true;
            IsAuthorized = true;
            IsLocked = false;
            RetryLeft = DefaultAttemptsLeft;
            KeyType = ConfigurationKeyType.NoKey;
            
            // Branches are exclusive in this order. An Ack only confirms authorization. A Nack
            // marks the device secured and unauthorized.
            if (rootResponse.Ack != null)
            {
                IsAuthorized = true;
            }
            else if (rootResponse.Nack != null)
            {
                IsAuthorized = false;
                IsSecured = true;
            }
            else if (rootResponse.CfgsecActiveKey != null)
            {
                // NoKey means open access: authorized and not secured. The Dmk key also marks it
                // locked. KeyType is a plain numeric cast, so both enums must keep matching
                // values.
                IsAuthorized = rootResponse.CfgsecActiveKey.KeyNo == CfgSecKey.NoKey;
                IsSecured = rootResponse.CfgsecActiveKey.KeyNo != CfgSecKey.NoKey;
                IsLocked = rootResponse.CfgsecActiveKey.KeyNo == CfgSecKey.Dmk;
                RetryLeft = (int) rootResponse.CfgsecActiveKey.AttemptsLeft;
                KeyType = (ConfigurationKeyType)rootResponse.CfgsecActiveKey.KeyNo;
            }
            else if (rootResponse.CfgsecKeysStatus != null)
            {
                // Configured and Blocked both count as a password being set. Only the primary
                // password marks the device secured; a recovery password alone does not.
                var setAttempt = rootResponse.CfgsecKeysStatus.PrimaryKeyStatus;
                HasPrimaryPassword = setAttempt == CfgSecKeyStatus.Configured || setAttempt == CfgSecKeyStatus.Blocked;
                setAttempt = rootResponse.CfgsecKeysStatus.RecoveryKeyStatus;
                HasRecoveryPassword = setAttempt == CfgSecKeyStatus.Configured || setAttempt == CfgSecKeyStatus.Blocked;
                        
                IsSecured |= HasPrimaryPassword;
            }
            else if (rootResponse.CfgsecDmk != null)
            {
                // Any non-empty DMK string marks the device both locked and secured.
                IsLocked = IsSecured = !string.IsNullOrEmpty(rootResponse.CfgsecDmk.Dmk);
            }
        }

        public bool ResultSuccess { get; set; }

        public bool IsSecured { get; set; }
        
        public bool HasPrimaryPassword { get; set; }

        public bool HasRecoveryPassword { get; set; }

        public bool IsAuthorized { get; set; }

        public bool IsLocked { get; set; }
        
        public int RetryLeft { get; set; }

        public ConfigurationKeyType KeyType { get; set; }

        /// <summary>
        /// A key type without its own prompt (such as NoKey) falls back to a generic password
        /// prompt when secured, and to an empty title otherwise.
        /// </summary>
        public string UnauthorizedMessageTitle => KeyType switch
        {
            ConfigurationKeyType.Primary => Resources.ConfigurationPasswordPrimaryRequired,
            ConfigurationKeyType.Recovery => Resources.ConfigurationPasswordRecoveryRequired,
            ConfigurationKeyType.Dmk => Resources.ConfigurationPasswordDmkRequired,
            _ => IsSecured ? Resources.EnterPassword : string.Empty,
        };

        /// <summary>
        /// Unlike the title, the details text stays empty for other key types even when IsSecured
        /// is true.
        /// </summary>
        public string UnauthorizedMessageDetails => KeyType switch
        {
            ConfigurationKeyType.Primary => Resources.ConfigurationPasswordPrimaryRequired__Description_,
            ConfigurationKeyType.Recovery => Resources.ConfigurationPasswordRecoveryRequired__Description_,
            ConfigurationKeyType.Dmk => Resources.ConfigurationPasswordDmkRequired__Description_,
            _ => string.Empty,
        };


        public override string ToString() =>
            $@"
            {nameof(ResultSuccess)}: {ResultSuccess},
            {nameof(KeyType)}: {KeyType},
            {nameof(IsSecured)}: {IsSecured},
            {nameof(HasPrimaryPassword)}: {HasPrimaryPassword},
            {nameof(HasRecoveryPassword)}: {HasRecoveryPassword},
            {nameof(IsAuthorized)}: {IsAuthorized},
            {nameof(IsLocked)}: {IsLocked},
            {nameof(RetryLeft)}: {RetryLeft}";
    }
}
