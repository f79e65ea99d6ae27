/*
 * Blanks the request's SERVER_NAME and DOCUMENT_ROOT environment entries and its query string on
 * each Sentry transaction, then returns the same transaction.
 */
using Sentry;
using Sentry.Extensibility;

namespace ConfiguratorReact.Sentry
{
	internal class ObfuscatingTransactionProcessor : ISentryTransactionProcessor
	{
		public SentryTransaction Process(SentryTransaction transaction)
		{
			transaction.Request.Env["SERVER_NAME"] = string.Empty;
			transaction.Request.Env["DOCUMENT_ROOT"] = string.Empty;
			transaction.Request.QueryString = string.Empty;

			return transaction;
		}
	}
}
