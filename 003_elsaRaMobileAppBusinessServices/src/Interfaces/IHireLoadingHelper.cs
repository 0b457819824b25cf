/*
 * Declares one allocation run that takes a container string and a Transaction. Messages go back
 * through the supplied callback, which receives a MessageType and two strings.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System;
using static elsaRa.Mobile.AppBusinessServices.EventArgClasses.ShowMessageEventArgsBase;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IHireLoadingHelper
{
    void RunAllocationTransaction(string container, Transaction tran, Action<MessageType, string, string> raiseShowMessage);
}
