/*
 * Shared off-hire item logic: meter reading setup, validation that yields a localised error
 * message, and display text for quantities and item types. All user-facing text comes from the
 * injected text manager. The first SetMeterReading call records the baseline reading that Validate
 * later compares against for office sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.Helpers
{
    public class OffHireItemHelper
    {
        private readonly IOffHireTextManager textManager;
        private IAppServices session;
        /// <summary>
        /// Upper limit for DaysUnavail: 9999 passes and 10000 fails.
        /// </summary>
        private const int MaxDaysUnAvail = 9999;

        public OffHireItemHelper(IOffHireTextManager textManager, IAppServices session)
        {
            this.textManager = textManager ?? throw new NullReferenceException(nameof(textManager));
            this.session = session ?? throw new NullReferenceException(nameof(session));
        }

        public void SetMeterReading(OffHireItem item, bool initialSet, double meter)
        {
            // Sale items never need a meter reading, and their meter values are left untouched.
            if (item.IsSale)
            {
                item.MandatoryMeterReading = false;
                return;
            }

            // The initial call sets the mandatory flag from the system option and the item's
            // Metered flag, and records the starting reading as the baseline.
            if (initialSet)
            {
                item.MandatoryMeterReading = session.MobileSystemOptions.MandatoryMeterReadings && item.Metered;
                item.Meter = meter;
                item.InitialMeterReading = meter;
            }
            else
            {
                item.Meter = meter;
            }
        }

        /// <summary>
        /// Returns the first blocking error, or an empty string when valid; it uses the session
        /// argument rather than the one given to the constructor.
        /// </summary>
        public string Validate(OffHireItem item, IAppServices session)
        {
            var errorMessage = string.Empty;

            //Check the input is not greater than the on site quantity
            if (item.Quantity > item.QuantityOnSite)
            {
                return textManager.QuantityMustBeLessThanOnsiteQuantity();
            }

            // With damage admin on, any damaged quantity needs at least one serialised damage, and
            // no single damage may exceed the damaged quantity.
            if (session.SystemOptions.DamageAdmin && item.QuantityDamaged > 0.0)
            {
                if (string.IsNullOrWhiteSpace(item.SerializedDamageAdminDamages))
                {
                    return textManager.MustEnterDamages();
                }
                var damages = JsonConvert.DeserializeObject<List<InsertDamageChargesParameters>>(item.SerializedDamageAdminDamages);

                if (damages?.Count == 0)
                {
                    return textManager.MustEnterDamages();
                }

                // Each damage is checked on its own, not summed: with 2 damaged, entries of 1 and
                // 2 pass, while a single entry of 3 fails.
                if (damages.Any(a => a.Quantity > (decimal) item.QuantityDamaged))
                {
                    return textManager.QuantityHigherThanDamagedQuantity();
                }
            }

            if (item.DaysUnavail > MaxDaysUnAvail)
            {
                return textManager.DaysUnavailableExceedsMaximumCharacters();
            }

            // Meter checks apply only to returned items with a mandatory reading, and their
            // message is prefixed with the item number.
            if (item.ItemsReturned)
            {
                if (item.MandatoryMeterReading)
                {
                    if (session.IsOffice && (item.Meter < item.InitialMeterReading))
                    {
                        errorMessage = PrepareMessage(item);
                        errorMessage += textManager.MeterReadingMustBeGreaterThanCurrentValue();
                    }

                    // Both meter checks reset the message before appending, so if both fail only
                    // the required-reading message is returned.
                    if (item.Meter < 0)
                    {
                        errorMessage = PrepareMessage(item);
                        errorMessage += string.Format(textManager.EntityRequired(), textManager.MeterReading());
                    }
                }
            }

            return errorMessage;
        }

        private string PrepareMessage(OffHireItem item)
        {
            return textManager.Item() + " " + item.ItemNo + System.Environment.NewLine;
        }

        /// <summary>
        /// Builds text such as 2/5 - 3 returned - 1 damaged from Quantity 2, QuantityOnSite 5,
        /// QuantityOK 3 and QuantityDamaged 1, with labels from the text manager; zero parts are
        /// left out.
        /// </summary>
        public string GetQuantityDetails(OffHireItem item)
        {
            var quantityDetails = string.Format("{0}/{1}", item.Quantity, item.QuantityOnSite);
            // The sold count is shown only when SalesItemsSold is set, and then the returned part
            // is shown even at zero.
            if (item.QuantityOK > 0.0 || item.SalesItemsSold)
            {
                if (item.SalesItemsSold)
                {
                    quantityDetails += $" - {item.QuantityOK} {textManager.Returned()}, {item.QuantitySold} {textManager.Sold()}";
                }
                else
                {
                    quantityDetails += $" - {item.QuantityOK} {textManager.Returned()}";
                }
            }
            if (item.QuantityDamaged > 0.0)
            {
                quantityDetails += $" - {item.QuantityDamaged} {textManager.Damaged()}";
            }
            if (item.QuantityLost > 0.0)
            {
                quantityDetails += $" - {item.QuantityLost} {textManager.Lost()}";
            }
            return quantityDetails;
        }

        public string GetTypeName(ContractItem.TypeEnum itemType)
        {
            string value;
            switch (itemType)
            {
                case ContractItem.TypeEnum.Hire:
                    value = textManager.Hire();
                    break;
                case ContractItem.TypeEnum.Extra:
                    value = textManager.XHire();
                    break;
                case ContractItem.TypeEnum.SubGroup:
                    value = textManager.Subgrp();
                    break;
                case ContractItem.TypeEnum.Sale:
                    value = textManager.Sale();
                    break;
                case ContractItem.TypeEnum.Document:
                    value = textManager.Document();
                    break;
                case ContractItem.TypeEnum.Text:
                    value = textManager.Text();
                    break;
                case ContractItem.TypeEnum.Crew:
                    value = textManager.Crew();
                    break;
                case ContractItem.TypeEnum.SaleSubGrp:
                    value = textManager.SaleSubGroup();
                    break;
                case ContractItem.TypeEnum.Stage:
                    value = textManager.Stage();
                    break;
                // Any value without a case gets the Unknown label.
                default:
                    value = textManager.Unknown();
                    break;
            }

            return value;
        }
    }
}
