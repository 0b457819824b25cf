/*
 * Exception for transaction failures, with or without an inner cause.
 */
using System;

namespace elsaRa.Mobile.CommonData
{
    public class ElsaRaTransactionException : Exception
    {
        public ElsaRaTransactionException(string message)
            : base(message)
        {
        }

        public ElsaRaTransactionException(string message, Exception ex)
            : base(message, ex)
        {
        }
    }
}
