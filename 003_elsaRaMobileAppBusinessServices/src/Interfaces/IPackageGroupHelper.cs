/*
 * Declares the lookup, processing and breaking of a package group.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Models;
using System;
using System.Collections.Generic;
using static elsaRa.Mobile.AppBusinessServices.EventArgClasses.ShowMessageEventArgsBase;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IPackageGroupHelper
{
    PackageGroup GetPackageGroup(string code, bool useOfflineData);

    /// <summary>
    /// Process returns void, so its outcome reaches the caller only through the AddItem,
    /// AllocateItem and raiseShowMessage delegates or through side effects.
    /// </summary>
    void Process(List<TempPackageGroupItem> items, bool addExtras, bool overridePermanent, string packageCode,
        string acct, string contNo, Action<TempPackageGroupItem> AddItem, Action<TempPackageGroupItem> AllocateItem,
        Action<MessageType, string, string> raiseShowMessage);

    /// <summary>
    /// Returns a bool that reports the outcome of breaking the group.
    /// </summary>
    bool BreakPackageGroup(string groupCode, string customer, bool overridePermanent, string contractNumber, string contractType);
}
