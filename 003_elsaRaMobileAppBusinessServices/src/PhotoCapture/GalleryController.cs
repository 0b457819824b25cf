/*
 * Manages the photos attached to one parent record or job number, saving, deleting and annotating
 * Photo rows in the session's data database. Each change raises FormStateChanged, and saves and
 * deletes also recheck how many photos are still required. The gallery form state lives separately
 * in the app database: Initialize loads it, SaveState writes it back, and Reset replaces it only
 * in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.AppBusinessServices.PhotoCapture
{
	public class GalleryController
	{
		public IAppServices session;

		public GalleryController(IAppServices session, string parentKey, int requiredPhotos, string damageItemKey,
			bool multiDamages, bool readOnly, string jobno = "")
		{
			// SavePhoto stamps every new photo with this key, so it is required even when photos
			// are selected by job number.
			if (string.IsNullOrEmpty(parentKey)) throw new Exception("Parent key must be specified!");

			this.damageItemKey = damageItemKey;
			this.session = session;
			this.parentKey = parentKey;
			this.requiredPhotos = requiredPhotos;
			// The empty default makes GetPhotos select photos by ParentKey instead of by JobNo.
			this.jobno = jobno;
			this.multiDamages = multiDamages;

			ReadOnly = readOnly;
		}

		public event EventHandler FormStateChanged;
		public event EventHandler<QuantityEventArgs> ShowQuantityRequired;
		private readonly string parentKey;
		private readonly string damageItemKey;
		private readonly int requiredPhotos;
		private readonly string jobno;
		private readonly bool multiDamages;

		public GalleryFormState State { get; private set; }
		public bool ReadOnly { get; set; }

		public void Initialize()
		{
			// State stays null until this runs.
			State = session.DBApp.LoadSingle<GalleryFormState>();
		}

		public void SaveState()
		{
			session.DBApp.FlushSingle(State);
		}

		public void RaiseFormStateChanged()
		{
			FormStateChanged?.Invoke(this, new EventArgs());
		}

		public void Reset()
		{
			// The new state is not stored until SaveState is called.
			State = new GalleryFormState();
			RaiseFormStateChanged();
		}

		public void SavePhoto(string fileName)
		{
			var newphoto = new Photo
			{
				ParentKey = parentKey,
				FileName = fileName,
				JobNo = jobno,
				DamageItemKey = damageItemKey
			};
			// Only in multi-damage mode is a new photo flagged as outstanding.
			if (multiDamages) newphoto.Outstanding = true;
			session.DBData.Save(newphoto);
			RaiseFormStateChanged();
			RaiseShowQuantityRequired();
		}

		public void DeletePhoto(string key)
		{
			var photo = session.DBData.LoadSingle<Photo>(key);
			session.DBData.Delete(photo);
			RaiseFormStateChanged();
			RaiseShowQuantityRequired();
		}

		public void UpdateNotes(string targetKey, string notes)
		{
			// An unknown key is ignored, with no save and no event.
			var photo = session.DBData.GetTable<Photo>().FirstOrDefault(x => x.Key == targetKey);
			if (photo != null)
			{
				photo.Notes = notes;
				session.DBData.Save(photo);
				RaiseFormStateChanged();
			}
		}

		public List<Photo> GetPhotos()
		{
			if (jobno == string.Empty)
			{
				var photos = session.DBData.GetTable<Photo>().Where(x => x.ParentKey == parentKey).ToList();

				// In multi-damage mode only this damage item's photos count; otherwise only photos
				// linked to neither an item nor a damage item.
				photos = multiDamages
					? photos.Where(x => x.DamageItemKey == damageItemKey).ToList()
					: photos.Where(x => string.IsNullOrEmpty(x.ItemKey) && string.IsNullOrWhiteSpace(x.DamageItemKey))
						.ToList();
				return photos;
			}

			var jobnophotos = session.DBData.GetTable<Photo>().Where(x => x.JobNo == jobno).ToList();

			jobnophotos = multiDamages
				? jobnophotos.Where(x => x.DamageItemKey == damageItemKey).ToList()
				: jobnophotos.Where(x => string.IsNullOrEmpty(x.ItemKey) && string.IsNullOrWhiteSpace(x.DamageItemKey))
					.ToList();
			return jobnophotos;
		}

		public void RaiseShowQuantityRequired()
		{
			// Nothing is raised when item-image capture is off or no handler is attached. For
			// example, 3 required and 1 stored gives 2; with 3 or more stored nothing is raised.
			if (session.MobileSystemOptions.CaptureItemImages && ShowQuantityRequired != null)
			{
				var photos = GetPhotos().Count;
				var extramount = requiredPhotos - photos;
				if (extramount > 0) ShowQuantityRequired.Invoke(this, new QuantityEventArgs(extramount));
			}
		}
	}
}
