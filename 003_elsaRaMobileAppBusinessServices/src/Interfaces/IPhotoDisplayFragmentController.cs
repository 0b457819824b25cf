/*
 * Declares a photo-display controller whose state type must expose NewImage and AddedImage
 * strings. It raises events when the form state or the images change. It also lists, adds and
 * deletes images and saves the state.
 */
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IPhotoDisplayFragmentControllerState
{
    string NewImage { get; set; }
    string AddedImage { get; set; }
}

public interface IPhotoDisplayFragmentController<TState>
    where TState : IPhotoDisplayFragmentControllerState
{
    event EventHandler FormStateChanged;
    event EventHandler ImagesChanged;
    TState State { get; }

    System.Collections.Generic.IEnumerable<IFormStateImage> GetGenericImages();

    void AddImage(string filename, string itemKey);
    void DeleteImage(IFormStateImage image);
    void SaveState();
}
