namespace elsaRa.Mobile.Core.Stock
{
    using elsaRa.Mobile.AppBusinessServices.Stock.Helpers;
    using elsaRa.Mobile.Core.OffHire.TextManagers;
    
    /// <summary>
    /// Class responsible for building the unconfirmed fuel parameter objects
    /// to be used by the unconfirmed fuel controller
    /// </summary>
    public static class UnconfirmedFuelParametersBuilder
    {
        /// <summary>
        /// Method to build the extra fuel type parameters.
        /// </summary>
        /// <param name="session">The session object.</param>
        /// <returns>A populated instance of the UnconfirmedFuelControllerParameters class.</returns>
        public static UnconfirmedFuelControllerParameters BuildExtraFuelTypeParameters(Session session)
        {
            // The session argument is not used. The parameters only take the off-hire text
            // manager.
            var parameters = new UnconfirmedFuelControllerParameters(new OffHireTextManager());

            return parameters;
        }
    }
}
