/*
 * Records photo files against a parent key, job number, item and image type, stored through
 * SQLite. Static helpers query or delete photos in a given database. Each lookup and delete
 * filters the Photo table by one field: parent key, job number or type.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class Photo : ModelBase
    {
        /// <summary>
        /// The job number under which photos taken through a multi-image control are kept, so
        /// GetPhotos can pick them out from the other photos of the same form.
        /// </summary>
        public const string MULTIIMAGECONTROL = "MULTIIMAGECONTROL";

        /// <summary>
        /// ItemKey and Notes start empty rather than null; the other strings start null.
        /// </summary>
        public Photo()
        {
            ItemKey = string.Empty;
            Notes = string.Empty;
        }

        [Collation("nocase")]
        public string ParentKey { get; set; }
        [Collation("nocase")]
        public string JobNo { get; set; }
        [Collation("nocase")]
        public string ItemKey { get; set; }
        [Collation("nocase")]
        public string FileName { get; set; }
        [Collation("nocase")]
        public string Notes { get; set; }
        public bool Outstanding { get; set; }
        public string DamageItemKey { get; set; }
        public PhotoEnums.ImageType Type { get; set; }

        /// <summary>
        /// Removes every photo with this parent key, whatever its job number or type.
        /// </summary>
        public static void DeletePhotos(IInternalDatabase dataDB, string parentKey)
        {
            var items = dataDB.GetTable<Photo>().Where(x => x.ParentKey == parentKey)?.ToList();

            dataDB.DeleteCollection(items);
        }

        /// <summary>
        /// A non-empty jobNo filters by JobNo alone and ignores parentKey, while the default empty
        /// jobNo filters by ParentKey. A null jobNo is not equal to empty, so it selects photos
        /// whose JobNo is null.
        /// </summary>
        public static IEnumerable<Photo> GetPhotos(
            IInternalDatabase dataDB,
            string parentKey,
            string jobNo = ""
        )
        {
            if (jobNo != string.Empty)
            {
                return dataDB.GetTable<Photo>().Where(x => x.JobNo == jobNo);
            }
            else
            {
                return dataDB.GetTable<Photo>().Where(x => x.ParentKey == parentKey);
            }
        }

        public static void DeletePhotosByType(IInternalDatabase dataDB, PhotoEnums.ImageType type)
        {
            var items = dataDB.GetTable<Photo>().Where(x => x.Type == type)?.ToList();

            dataDB.DeleteCollection(items);

        }

        public static List<Photo> GetPhotosByType(IInternalDatabase dataDB, PhotoEnums.ImageType type)
        {
            return dataDB.GetTable<Photo>().Where(x => x.Type == type)?.ToList();
        }
    }
}
