/*
 * Off-hire search screen whose document type comes from the launching intent. The type selects the
 * controller's search and also has a display-name lookup.
 */
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core.Search.Helpers;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    [Activity(Label = "@string/OffhireSearch", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    class OffhireSearchActivity : AdvancedSearchBase
    {
        public const string DocumentTypeKey = "DocumentType";

        /// <summary>
        /// Read from the intent on each access; a missing DocumentType extra gives 0 cast to
        /// OffhireTypeEnum.
        /// </summary>
        private OffhireTypeEnum DocumentType
        {
            get
            {
                return (OffhireTypeEnum)Intent.GetIntExtra(DocumentTypeKey, 0);
            }
        }

        protected override AdvancedSearchControllerBase GetController()
        {
            // The same session is passed to both the controller and its helper.
            return new OffhireSearchController((IAppServices)Session, DocumentType, new OffHireSearchHelper(Session));
        }

        /// <summary>
        /// Maps Consumables, Equipment and Vehicle to their string resources; any other value gives
        /// an empty string.
        /// </summary>
        private string GetDocumentTypeName()
        {
            string name = string.Empty;

            switch (DocumentType)
            {
                case OffhireTypeEnum.Consumables:
                    name = Resources.GetString(Resource.String.Consumables);
                    break;

                case OffhireTypeEnum.Equipment:
                    name = Resources.GetString(Resource.String.Equipment);
                    break;

                case OffhireTypeEnum.Vehicle:
                    name = Resources.GetString(Resource.String.Vehicle);
                    break;
            }

            return name;
        }
    }
}
