/*
 * Adds a per-item photo count and a photo display to IToggleResultController, and limits list
 * items to ModelBase subtypes.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IMultiImageLineController<TListItem>
    : IToggleResultController
    where TListItem : ModelBase
{
    int GetListItemPhotoCount(TListItem item);

    void ShowPhotoActivityForListItem(TListItem item);
}
