/*
 * Converts a quantity of an item on service into repair. The caller supplies the quantity on
 * service, the service record id and optional off-hire, contract and item record ids. The user
 * sets Quantity, BeyondRepair, DamageText, DamageImage and a list of extra Damage entries, and
 * each change raises PropertyChanged or FormStateChanged. Convert saves one ConvertToServiceRepair
 * transaction. When all three optional ids are present and the ConvertToServiceRepairUpdateGoodsIn
 * option is on, it also attaches off-hire update parameters, then saves a mobile action and one
 * image-upload transaction per loaded damage image, all sharing a single mobile record id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using System.ComponentModel;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.PhotoEnums;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using DocType = elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses.Transaction.DocumentType;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.AppBusinessServices.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.ServiceToRepair
{
    public class ServiceToRepairController : ViewModelBase, IMVVMController
    {
        public event EventHandler FormStateChanged;
        public event EventHandler<EventArgClasses.ShowMessageEventArgs> ShowMessage;

        /// <summary>
        /// Extra damage entries with optional photos. They are sent only when Convert takes the
        /// off-hire path.
        /// </summary>
        public List<OffHireQuantitiesFormStateDamage> Damage { get; set; } = new List<OffHireQuantitiesFormStateDamage>();

        private readonly string serviceRecId;

        private string damageImage;

        private string damageText;

        private decimal quantity;
        private bool beyondRepair;
        private readonly IServiceToRepairTextManager textManager;
        /// <summary>
        /// ohInfoRecId, contNo and ciRecId may be blank. ValidateOffHireInfo needs all three of
        /// them before the off-hire and image steps run.
        /// </summary>
        private readonly string ohInfoRecId;
        private IImageLoader imageLoader;
        private readonly string contNo;
        private readonly string ciRecId;

        public ServiceToRepairController(double maxQty, string serviceRecId, bool unique, IAppServices session, IServiceToRepairTextManager textManager, string ohInfoRecId, IImageLoader imageLoader, string contNo, string ciRecId, StockItemEnums.ItemTypeOffice stockType)
        {
            Session = session ?? throw new NullReferenceException(nameof(session));
            this.imageLoader = imageLoader ?? throw new NullReferenceException(nameof(imageLoader));
            // Unlike the optional ids, the service record id must not be blank: null, empty or
            // whitespace throws.
            if (string.IsNullOrWhiteSpace(serviceRecId))
            {
                throw new NullReferenceException(nameof(serviceRecId));
            }
            this.textManager = textManager ?? throw new NullReferenceException(nameof(textManager));
            this.ohInfoRecId = ohInfoRecId;

            this.serviceRecId = serviceRecId;
            Unique = unique;
            MaxQty = maxQty;
            this.contNo = contNo;
            this.ciRecId = ciRecId;

            StockType = stockType;


            // A new conversion starts at a quantity of 1, which passes ValidateQuantities whenever
            // MaxQty is at least 1.
            Quantity = 1;
        }

        /// <summary>
        /// The quantity currently on service. ValidateQuantities caps Quantity at this value, and
        /// Convert sends it as QuantityOnService.
        /// </summary>
        public double MaxQty { get; private set; }

        public bool Unique { get; private set; }

        public StockItemEnums.ItemTypeOffice StockType { get; private set; }

        public IAppServices Session { get; set; }

        public string DamageImage
        {
            get
            {
                return damageImage;
            }
            set
            {
                damageImage = value;
                RaisePropertyChanged(() => DamageImage);
            }
        }

        public string DamageText
        {
            get
            {
                return damageText;
            }
            set
            {
                damageText = value;
                RaisePropertyChanged(() => DamageText);
            }
        }

        public decimal Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
                RaisePropertyChanged(() => Quantity);
            }
        }

        public bool BeyondRepair
        {
            get
            {
                return beyondRepair;
            }
            set
            {
                beyondRepair = value;
                RaisePropertyChanged(() => BeyondRepair);
            }
        }


        private void RaiseShowMessage(string message)
        {
            // Shown as a Warning, with an empty string passed before the message text.
            ShowMessage?.Invoke(this, new elsaRa.Mobile.AppBusinessServices.EventArgClasses.ShowMessageEventArgs(elsaRa.Mobile.AppBusinessServices.EventArgClasses.ShowMessageEventArgsBase.MessageType.Warning, "", message));
        }

        public void RaiseFormStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        public void DeleteDamage(OffHireQuantitiesFormStateDamage damage)
        {
            // Remove matches by Equals. If the entry is not in the list nothing is removed, but
            // FormStateChanged still fires.
            Damage.Remove(damage);
            RaiseFormStateChanged();
        }

        public bool CheckDamageDescriptionsInUse()
        {
            // True when the system options hold any damage description text, which is the same
            // text that GetDamageDescriptions splits.
            return !String.IsNullOrEmpty(Session.MobileSystemOptions.DamageDescriptions);
        }

        public string[] GetDamageDescriptions()
        {
            List<string> dDs = new List<string>();
            string damageDescriptions = Session.MobileSystemOptions.DamageDescriptions;
            if (!string.IsNullOrEmpty(damageDescriptions))
            {
                // Splits on every CR or LF character and drops the empty pieces, so mixed line
                // endings and blank lines are removed. For example, "Dent\r\n\r\nScratch" gives
                // Dent and Scratch.
                dDs.AddRange(damageDescriptions.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            }
            return dDs.ToArray();
        }

        public void Initialise()
        {

        }



        public bool ValidateQuantities()
        {
            // Quantity must be above 0 and no more than MaxQty. With MaxQty 3, a Quantity of 3
            // passes, while 0 or 3.5 fails.
            if (Quantity > MaxQty.ConvertToDecimal() || Quantity <= 0)
            {
                return false;
            }
            return true;
        }

        public void Convert()
        {
            // QuantityBeyondRepair is either all of Quantity or nothing. Quantity 2 with
            // BeyondRepair set sends 2; otherwise it sends 0.
            var parameters = new ServiceToRepairParameters
            {
                ServiceRecId = serviceRecId,
                Depot = Session.Depot,
                QuantityIntoRepair = Quantity,
                ContNo = "",
                QuantityOnService = MaxQty.ConvertToDecimal(),
                UserName = Session.Userlicence.Username,
                Date = DateTime.Now,
                Damage = DamageText,
                QuantityBeyondRepair = BeyondRepair ? Quantity : 0M
            };

            // Off-hire details go on the same transaction only when all three ids exist and the
            // option is on. DamageImage is loaded as bytes, with the negated PreserveImages flag
            // passed to the loader.
            if (ValidateOffHireInfo() && Session.MobileSystemOptions.ConvertToServiceRepairUpdateGoodsIn)
            {
                var offHireParameters = new UpdateOffHireInformationParameters
                {
                    Damage = DamageText,
                    DamageImage = imageLoader.LoadImage(DamageImage, !Session.MobileSystemOptions.PreserveImages),
                    OHInfoRecid = ohInfoRecId,
                    QtyGoingIntoRepair = Quantity,
                    QuantityBeyondRepair = BeyondRepair ? Quantity : 0M
                };
                parameters.offHireParameters = offHireParameters;
            }
            // The repair transaction is saved before the damage action and images, which are
            // guarded by the same off-hire condition.
            Session.SaveTransaction(CommonData.Enums.TransactionType.ConvertToServiceRepair, parameters);
            if (ValidateOffHireInfo() && Session.MobileSystemOptions.ConvertToServiceRepairUpdateGoodsIn)
            {
                CompleteDamageImages(contNo, ciRecId);
            }
        }

        public bool ValidateOffHireInfo()
        {
            // Each of the three ids must be non-blank; a null, empty or whitespace value returns
            // false.
            if(string.IsNullOrWhiteSpace(ohInfoRecId))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(contNo))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(ciRecId))
            {
                return false;
            }
            return true;
        }

        private void CompleteDamageImages(string contNo, string itemRecId)
        {
            // A single id is generated here and links the signature action to every image
            // transaction saved below.
            string mobileActionId = Support.GetDummyRecId(Session.AppSettings.ProductType);

            // The action is created only when there is something to attach: a Damage entry, a main
            // image or main damage text.
            if (Damage.Count() > 0 || !string.IsNullOrWhiteSpace(DamageImage) || !string.IsNullOrWhiteSpace(DamageText))
            {
                CreateDamageImageAction(contNo, mobileActionId);
            }

            foreach (var damage in Damage)
            {
                byte[] imageBinary = imageLoader.LoadImage(damage.Filename, !Session.MobileSystemOptions.PreserveImages);
                // Entries whose image does not load to bytes are skipped without saving a
                // transaction.
                if (imageBinary != null)
                {
                    var t = CreateDamageImagesTransaction(contNo, itemRecId, imageBinary, damage, mobileActionId);
                    Session.SaveTransaction(t);
                }
            }

            // The main DamageText and DamageImage go last, wrapped as one more damage entry so
            // they reuse the same transaction builder.
            if (!string.IsNullOrWhiteSpace(DamageImage) || !string.IsNullOrWhiteSpace(DamageText))
            {
                OffHireQuantitiesFormStateDamage damage = new OffHireQuantitiesFormStateDamage()
                {
                    Description = DamageText,
                    Filename = DamageImage
                };
                byte[] imageBinary = imageLoader.LoadImage(damage.Filename, !Session.MobileSystemOptions.PreserveImages);
                if (imageBinary != null)
                {
                    var t = CreateDamageImagesTransaction(contNo, itemRecId, imageBinary, damage, mobileActionId);
                    Session.SaveTransaction(t);
                }
            }
        }

        protected Transaction CreateDamageImagesTransaction(string contNo, string itemRecId, byte[] imageBinary, OffHireQuantitiesFormStateDamage damage, string mobileActionId)
        {
            string description = damage.Description;
            // Each image is sent to the office as an off-hire document of the signature image
            // type, with the damage description as comments and the shared mobile id.
            return new Transaction(CommonData.Enums.TransactionType.Warehouse_UploadContractImage)
            {
                Binary = imageBinary,
                Parameters =
                {
                    {CommonData.Enums.ParameterType.Type, (int) ImageType.SignatureImage },
                    {CommonData.Enums.ParameterType.ContNo, contNo },
                    {CommonData.Enums.ParameterType.Comments, description },
                    {CommonData.Enums.ParameterType.MobileRecid, mobileActionId },
                    {CommonData.Enums.ParameterType.Direction, (int) DirectionType.ToOffice },
                    {CommonData.Enums.ParameterType.ItemRecid, itemRecId },
                    {CommonData.Enums.ParameterType.DocType, (int) DocType.Offhire }
                }
            };
        }

        private void CreateDamageImageAction(string contNo, string mobileRecId)
        {
            // The summary comes from the OHServiceConvertedToRepair resource, with the contract
            // number filled in.
            string summary = string.Format(Strings.OHServiceConvertedToRepair, contNo);

            // The action carries an empty signature byte array and the ServiceToRepair action
            // type. mobileRecId is what links it to the uploaded images.
            SignatureActionHelper.ContractSignatureDetails signatureDetails = new SignatureActionHelper.ContractSignatureDetails(
               new byte[] { },
               contNo,
               SignatureActionHelper.ContractSignatureDetails.ContractActionType.ServiceToRepair,
               string.Empty,
               summary,
               DateTime.Now,
               DateTime.Now,
               null,
               false,
               string.Empty,
               string.Empty,
               false, mobileRecId
               );

            SignatureActionHelper sah = new SignatureActionHelper(Session);

            sah.SaveSignatureMobileAction(signatureDetails);
        }

        public void AddDamage(string damage)
        {
            // Null or empty text shows a warning that names the damage field, and nothing is
            // added.
            if (string.IsNullOrEmpty(damage))
            {
                RaiseShowMessage(string.Format(textManager.EntityRequired(), textManager.Damage()));
                return;
            }
            Damage.Add(new OffHireQuantitiesFormStateDamage(damage));
            RaiseFormStateChanged();
        }

        public void AddDamageImage(string key, string filename)
        {
            // Only the first entry with a matching Key is updated. An unknown key changes nothing
            // and raises no event.
            var damage = Damage.FirstOrDefault(x => x.Key == key);
            if (damage != null)
            {
                damage.Filename = filename;
                RaiseFormStateChanged();
            }
        }
    }
}
