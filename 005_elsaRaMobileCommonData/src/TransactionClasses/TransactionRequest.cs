/*
 * Pairs a transaction type with its parameters. Both are fixed at construction and cannot be
 * reassigned.
 */
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.CommonData.TransactionClasses
{
    public class TransactionRequest<TParameters>
    {
        public TransactionRequest(TransactionType type, TParameters parameters)
        {
            Type = type;
            Parameters = parameters;
        }

        public TransactionType Type { get; }

        public TParameters Parameters { get; }
    }
}
