/*
 * Creates a PackageGroupHandler for a given package group controller. The session, contract
 * helper, package group helper and text manager are injected once through the constructor and
 * shared by every handler it creates.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Packages
{
    public class PackageGroupHandlerFactory
    {
        private readonly IAppServices session;
        private readonly IContractHelper contractHelper;
        private readonly IPackageGroupHelper packageGroupHelper;
        private readonly IHirePackingTextManager textManager;

        public PackageGroupHandlerFactory(
            IAppServices session,
            IContractHelper contractHelper,
            IPackageGroupHelper packageGroupHelper,
            IHirePackingTextManager textManager)
        {
            this.session = session;
            this.contractHelper = contractHelper;
            this.packageGroupHelper = packageGroupHelper;
            this.textManager = textManager;
        }

        /// <summary>
        /// Nothing is cached, so each call returns a new handler bound to the controller passed in,
        /// while the injected services are shared.
        /// </summary>
        public PackageGroupHandler GetPackageGroupHandler(IPackageGroup controller)
        {
            return new PackageGroupHandler(session, controller, contractHelper, packageGroupHelper, textManager);

        }
    }
}
