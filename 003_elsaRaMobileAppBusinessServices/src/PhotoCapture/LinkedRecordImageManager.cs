/*
 * Stores FormStateImage rows in the app database and ties them to a parent record through
 * ModelRecordLinkItem rows mapping parent key to image key. SaveImages replaces the whole set by
 * deleting every existing link and image for the parent and then bulk-saving the new ones, while
 * LoadImages follows the links back to the images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.PhotoCapture
{
	public class LinkedRecordImageManager
	{
		private readonly IAppServices session;

		public LinkedRecordImageManager(IAppServices session)
		{
			if (session == null) throw new NullReferenceException(nameof(session));

			this.session = session;
		}

		public List<FormStateImage> LoadImages(string parentRecID)
		{
			var linkItems = session.DBApp.GetTable<ModelRecordLinkItem>()
				.Where(a => a.ParentKey == parentRecID).ToList().Select(a => a.ChildKey);
			return session.DBApp.GetTable<FormStateImage>()
				.Where(a => linkItems.Contains(a.Key)).ToList();
		}

		public void SaveImages(IEnumerable<FormStateImage> images, string parentRecID)
		{
			// Clearing first means that passing an empty collection removes every image for the
			// parent.
			ClearImagesAndLinkRecordsFromDataBase(parentRecID);
			// Add New
			if (images.Any())
			{
				// One link row is created per image, using the image's Key as the child key.
				var mildAPasses = images.Select(a => new ModelRecordLinkItem
				{
					ParentKey = parentRecID,
					ChildKey = a.Key
				});

				session.DBApp.BulkSave(mildAPasses);
				session.DBApp.BulkSave(images);
			}
		}

		public void ClearImagesAndLinkRecordsFromDataBase(string parentRecID)
		{
			var oldmildDBLinks = session.DBApp.GetTable<ModelRecordLinkItem>()
				.Where(a => a.ParentKey == parentRecID).ToList();

			session.DBApp.DeleteCollection(oldmildDBLinks);
			// The image keys come from the list loaded before the links were deleted, so deleting
			// the links first does not lose them.
			var imageKeys = oldmildDBLinks.Select(a => a.ChildKey).ToList();
			var oldMildPasses = session.DBApp.GetTable<FormStateImage>()
				.Where(a => imageKeys.Contains(a.Key)).ToList();
			session.DBApp.DeleteCollection(oldMildPasses);
		}
	}

	public class ModelRecordLinkItem : ModelBase
	{
		/// <summary>
		/// The nocase collation makes SQLite compare these keys case-insensitively.
		/// </summary>
		[Collation("nocase")]
		public string ParentKey { get; set; }

		[Collation("nocase")]
		public string ChildKey { get; set; }
	}
}
