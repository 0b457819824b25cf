/*
 * Prepares a stock item service record for conversion into a workshop job. The constructor loads
 * the record by key from the local database, copies item number, description and quantity into
 * bindable properties, and preselects the matching job type. Photos are gathered under the new
 * Key. BuildParameters combines the record, the user's edits and those photos into the conversion
 * request, and RemovePhotos deletes the photos stored under Key.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.ConvertToWorkshop
{
    public class ConvertToWorkshopController : ConvertToWorkshopBindingProperties
    {
        private readonly IAppServices session;
        private readonly IImageLoader imageLoader;

        public ConvertToWorkshopController(IAppServices session, IImageLoader imageLoader, string serviceRecordKey)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.imageLoader = imageLoader ?? throw new ArgumentNullException(nameof(imageLoader));

            // Repair comes first so its index is 0, which matches the TypeIndex choice below.
            JobTypes = new List<WorkshopJobType>
            {
                new WorkshopJobType { Name = "Repair", Type = 2m},
                new WorkshopJobType { Name = "Service", Type = 1m}
            };

            // Throws if no local record has this key, so the rest of the class can rely on
            // ServiceRecord being set.
            ServiceRecord = session.DBData.GetTable<StockItemServiceRecord>().Where(a => a.InspRecId == serviceRecordKey).FirstOrDefault() ?? throw new ArgumentNullException(nameof(ServiceRecord));

            ItemNo = ServiceRecord.ItemNo;
            Description = ServiceRecord.ItemDesc1;
            Quantity = ServiceRecord.Qty;

            // For example, a Repair record selects index 0 (Repair, type 2), and any other type
            // selects index 1 (Service, type 1).
            TypeIndex = ServiceRecord.Type == StockItemServiceRecord.ServiceTypeEnum.Repair ? 0 : 1;

            // Each controller gets a fresh GUID without hyphens, used as the key that photos are
            // stored and fetched under.
            Key = Guid.NewGuid().ToString("N");
        }

        public void IncrementQuantity()
        {
            Quantity += 1;
        }

        public void DecrementQuantity()
        {
            // Stops at zero: from 1 it goes to 0, and from 0 it stays at 0.
            if (Quantity >= 1)
            {
                Quantity -= 1;
            }
        }

        public ConvertToWorkshopParameters BuildParameters()
        {
            // Current type and quantity come from the stored record, while the job part carries
            // the user's choices. PeriodType is 0 when the Repair entry (type 2) is selected and
            // otherwise the record's ServiceType as an integer. A missing serial number or
            // description is sent as empty text.
            return new ConvertToWorkshopParameters
            {
                ServiceRecid = ServiceRecord.InspRecId,
                CurrentJobType = ServiceRecord.Type == StockItemServiceRecord.ServiceTypeEnum.Repair ? WorkshopJobEnums.OfficeJobType.Repair : WorkshopJobEnums.OfficeJobType.Service,
                Images = GetPhotos(),
                Username = session.Userlicence.Username,
                DeviceId = session.DeviceId,
                CurrentQuantity = ServiceRecord.Qty,
                JobCreationParameters = new JobCreationParameters
                {
                    RecId = Support.GetDummyRecId(MobileOptions.ElsaRaProductVersionEnum.Mobile),
                    HumanResourceCode = string.Empty,
                    UserName = string.Empty,
                    Type = SelectedJobType.Type,
                    Desc = Notes,
                    Depot = session.Depot,
                    Date = DateTime.Now,
                    PeriodType = SelectedJobType?.Type == 2m ? 0 : (int)ServiceRecord.ServiceType,
                    ItemNo = ServiceRecord.ItemNo,
                    Serno = ServiceRecord.SerialNo ?? string.Empty,
                    Itemdesc = ServiceRecord.ItemDesc1 ?? string.Empty,
                    Linkcontno = string.Empty,
                    Cirecid = string.Empty,
                    Meter = ServiceRecord.Meter,
                    Quantity = (decimal)Quantity,
                    Acct = string.Empty,
                    AcctName = string.Empty,
                    ContactName = string.Empty,
                    DelAddr1 = string.Empty,
                    ContactTelephone = string.Empty,
                    DelAddr2 = string.Empty,
                    DelAddr3 = string.Empty,
                    DelAddr4 = string.Empty,
                    DelEmail = string.Empty,
                    DelName = string.Empty,
                    DelPcode = string.Empty,
                    TheirRef = string.Empty,
                    TestCode = ServiceRecord.TestCode,
                },
            };
        }

        public string Key { get; }

        public void RemovePhotos()
        {
            Photo.DeletePhotos(session.DBData, Key);
        }

        private List<CreateMobileActionImageParameters> GetPhotos()
        {
            var photos = new List<CreateMobileActionImageParameters>();
            foreach (Photo photo in Photo.GetPhotos(session.DBData, Key))
            {
                // The second argument passes the inverse of the PreserveImages option. Images that
                // come back null are skipped, so the list can be shorter than the stored photos.
                var image = imageLoader.LoadImage(photo.FileName, !session.MobileSystemOptions.PreserveImages);
                if (image != null)
                {
                    photos.Add(new CreateMobileActionImageParameters(image, string.Empty));
                }
            }
            return photos;
        }
    }
}
