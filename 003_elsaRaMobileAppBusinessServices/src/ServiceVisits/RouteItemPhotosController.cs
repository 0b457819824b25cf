/*
 * Holds a route item's photos and the photo screen's form state, loading both in Initialize and
 * writing both back in SaveState. Initialize must run first, since the image list is null until
 * then. AddImage changes only memory, while DeleteImage also saves at once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.PhotoCapture;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.ServiceVisits
{
	public class RouteItemPhotosController : IPhotoDisplayFragmentController<RouteItemPhotosFormState>
	{
		readonly IAppServices session;
		readonly LinkedRecordImageManager imageManager;
		readonly string routeItemRecIdKey;
		List<FormStateImage> images;

		public event EventHandler FormStateChanged;
		public event EventHandler ImagesChanged;


		public RouteItemPhotosController(IAppServices session, string routeItemKey)
		{
			if (session == null) { throw new NullReferenceException("session"); }
			this.session = session;

			imageManager = new LinkedRecordImageManager(session);
            routeItemRecIdKey = routeItemKey;
		}

		#region IPhotoDisplayFragmentController implementation
		public RouteItemPhotosFormState State { get; private set; }

		public void Initialize()
		{
			State = session.DBApp.LoadSingle<RouteItemPhotosFormState>();
			images = imageManager.LoadImages(routeItemRecIdKey);
		}

		public void SaveState()
		{
			session.DBApp.FlushSingle<RouteItemPhotosFormState>(State);
			imageManager.SaveImages(images, routeItemRecIdKey);
		}

		public void RaiseFormStateChanged()
		{
			// The local copy stops an unsubscribe after the null check from causing a null call.
			var ev = FormStateChanged;
			if (ev != null)
			{
				ev(this, new EventArgs());
			}
		}

		public void Reset()
		{
			// Only the form state is replaced; the loaded images stay as they are.
			State = new RouteItemPhotosFormState();
			RaiseFormStateChanged();
		}

		public IEnumerable<IFormStateImage> GetGenericImages()
		{
			// Generic images are those without an ItemKey; ToList returns a snapshot, not the live
			// list.
			return images.Where(x => string.IsNullOrEmpty(x.ItemKey)).ToList();
		}

		public void AddImage(string filename, string itemKey)
		{
			// For route item key A1 the memo reads RouteItem: A1.
			var memo = $"RouteItem: {routeItemRecIdKey}";

			var formStateImage = new FormStateImage
			{
				Filename = filename,
				Memo = memo, 
                ItemKey = itemKey
			};

			images.Add(formStateImage);
			

			var eh = ImagesChanged;
			if (eh != null)
			{
				eh(this, new EventArgs());
			}
		}

		public void DeleteImage(IFormStateImage image)
		{
			// Every entry with that Key is removed; an unknown key removes nothing.
			images.RemoveAll(x => x.Key == image.Key);
			var eh = ImagesChanged;
			if (eh != null)
			{
				eh(this, new EventArgs());
			}

			SaveState();
		}
		#endregion
	}
}
