/*
 * Declares factories for SpinnerItem lists in two forms: a parameterless one and one that takes an
 * input of type TinputParam.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface ISpinnerItemsFactory
{
    List<SpinnerItem> GetSpinnerItems();
}

public interface ISpinnerItemsFactory<TinputParam>
{
    List<SpinnerItem> GetSpinnerItems(TinputParam input);
}
