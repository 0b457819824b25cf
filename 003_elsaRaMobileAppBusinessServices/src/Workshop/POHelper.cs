/*
 * Prepares and sends purchase-order requests for parts allocated to a job item. GetPOParts picks
 * the selected item's eligible allocations. GetPOReasonList supplies the reason captions, whose
 * index is passed back as the reason code. CreatePORequest turns the parts into a JSON body and
 * posts it to the CX purchase-order endpoint, using the session's base URL and key. For jobs
 * created on the device, it first asks the server for the job number through a transaction.
 * Outcomes come back as a CreatePORequestEnum, with ErrorMessage holding text for the caller.
 */
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models.PO;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.AppBusinessServices.ErrorManagement;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class POHelper
    {
        private IAppServices session;
        public POHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>
        /// Starts empty. CreatePORequest overwrites it on missing CX settings, empty responses and
        /// errors reported by the API. Other failures leave it unchanged.
        /// </summary>
        public string ErrorMessage { get; set; } = string.Empty;

        public enum CreatePORequestEnum
        {
            Success,
            CannotFindJobNo,
            IssueWithAPICall
        }

        /// <summary>
        /// Keeps allocations of the selected item that are requests or back orders, are not
        /// read-only, and still have CreatePORequest set. For example, a back-ordered allocation on
        /// the selected item qualifies, while the same allocation marked ReadOnly does not.
        /// </summary>
        public List<JobWizardFormStateAllocation> GetPOParts(JobWizardFormState state)
        {
            return state.Allocations
                    .Where(x => x.ParentRecId == state.SelectedItemRecId
                                && (x.AllocationType == WorksOrderAllocation.TypeEnum.Request
                                    || x.BackOrder)
                                && !x.ReadOnly
                                && x.CreatePORequest)
                    .ToList();
        }

        /// <summary>
        /// The list order fixes the reason codes: index 0 is routine maintenance, 1 customer damage
        /// and 2 unknown value or estimate, matching the switch in CreatePORequest.
        /// </summary>
        public List<string> GetPOReasonList(IWorkshopJobTextManager textManager)
        {
            return new List<string>()
            {
                textManager.RoutineMaintenance(),
                textManager.CustomerDamage(),
                textManager.UnknownValueEstimate()
            };
        }

        /// <summary>
        /// Checks the CX settings, resolves the job number if needed, builds the body and posts it.
        /// Success means the response body's status.message is an empty string; the HTTP status
        /// code is only logged.
        /// </summary>
        public CreatePORequestEnum CreatePORequest(List<JobWizardFormStateAllocation> parts, int poReason, string comment, bool branchManagerIsAway,
            string worksOrderRecId, string jobNo, bool createdInMobile, string currentlySelectedItemNumber)
        {
            if (string.IsNullOrWhiteSpace(session.CXBaseURL) || string.IsNullOrWhiteSpace(session.CXKey))
            {
                ErrorMessage = Strings.PleaseSetupCXDetailsInCorporate;
                return CreatePORequestEnum.IssueWithAPICall;
            }

            // A job made on the device is looked up by its works-order record ID. If that returns
            // nothing, the request stops before any HTTP call.
            if (createdInMobile)
            {
                jobNo = GetJobNoFromRecid(worksOrderRecId);
                if (string.IsNullOrWhiteSpace(jobNo))
                {
                    return CreatePORequestEnum.CannotFindJobNo;
                }
            }

            var poReasonString = string.Empty;

            // Maps the caption index to the API's reason text. Any other value leaves the reason
            // empty, and the request is still sent.
            switch (poReason)
            {
                case 1:
                    poReasonString = "customer_damage";
                break;

                case 0:
                    poReasonString = "routine_maintenance";
                    break;

                case 2:
                    poReasonString = "unknown_value/estimate";
                    break;
            }


            var content = BuildParameters(parts, poReasonString, comment, branchManagerIsAway, jobNo, currentlySelectedItemNumber);

            var client = new HttpClient();
            var httpContentInfo = new StringContent(content, Encoding.UTF8, "application/json");
            // The CX key is sent as the raw value of a header named authorisation.
            client.DefaultRequestHeaders.Add("authorisation", session.CXKey);

            try
            {
                var url = session.CXBaseURL + "/purchase-order-elsara/create";
                // Result blocks until the post and the body read finish, so this method runs
                // synchronously on the caller's thread.
                var response = client.PostAsync(url, httpContentInfo).Result;

                var resultContent = response?.Content.ReadAsStringAsync().Result;

                if (response == null)
                {
                    ErrorDatabaseWrapper.ManualLog("Error generating PO", "Exception: Null Response");
                    ErrorMessage = $"{"Error generating PO - Null Response"}";
                    return CreatePORequestEnum.IssueWithAPICall;
                }
                else if (string.IsNullOrWhiteSpace(resultContent))
                {
                    ErrorDatabaseWrapper.ManualLog("Error generating PO", "Exception: Null Response");
                    ErrorMessage = $"{"Error generating PO -Result Contents is null"}";
                    return CreatePORequestEnum.IssueWithAPICall;
                }

                var result = JsonConvert.DeserializeObject<CXCreatePOResult>(resultContent);

                // For reasons 0 and 1, the parts' CreatePORequest flags are cleared so GetPOParts
                // no longer offers them. For reason 2 they stay set and can be sent again.
                if(result.status.message == string.Empty)
                {
                    if(poReason == 0 || poReason == 1)
                    { 
                    foreach (var part in parts)
                    {
                        part.CreatePORequest = false;
                    }
                    }
                }
                else
                {
                    ErrorDatabaseWrapper.ManualLog("Error generating PO", $"Exception: {response.StatusCode}  {response.ReasonPhrase}  {response.RequestMessage?.RequestUri} {result.status.message}");
                    ErrorMessage = result.status.message;
                    return CreatePORequestEnum.IssueWithAPICall;
                }
            }
            catch (Exception e)
            {
                // Exceptions, including a body that fails to deserialize, are only logged, and
                // ErrorMessage is not changed here.
                ErrorDatabaseWrapper.ManualLog("Error generating PO", "Exception: " + e.ToString());
                return CreatePORequestEnum.IssueWithAPICall;
            }

            return CreatePORequestEnum.Success;
        }

        /// <summary>
        /// Returns the job number only when the session is online and GET_JOB_NUMBER_V2 succeeds
        /// with data. That data is itself a JSON string. Every other case gives an empty string.
        /// </summary>
        private string GetJobNoFromRecid(string recid)
        {
            if (session.Online)
            {
                var par = new GetJobNoFromRecidParameters()
                {
                    Recid = recid
                };

                if (session.Online)
                {
                    var result = session.ExecuteTransaction<GetJobNoFromRecidParameters>(TransactionType.GET_JOB_NUMBER_V2, par);

                    if (result.Success && !string.IsNullOrWhiteSpace(result.DataString))
                    {
                        return JsonConvert.DeserializeObject<string>(result.DataString);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Allocations of type Request become requestedParts, and all others, such as back orders,
        /// become purchaseOrderParts. For example, one request and two back-ordered parts give one
        /// requested entry and two purchase-order entries in the same body. The manager-away flag
        /// is sent as 1 or 0.
        /// </summary>
        private string BuildParameters(List<JobWizardFormStateAllocation> parts, string poReasonString, string comment, bool BranchManagerIsAway, string jobNo, string currentlySelectedItemNumber)
        {
            {
                var poRequest = new PORequest()
                {
                    user = session.UsernameForLogon,
                    branchCode = session.Depot,
                    purchaseOrderType = "work_order",
                    reasonForPurchaseOrder = poReasonString
                };

                var reqArray = new List<RequestedParts>();
                var poArray = new List<PurchaseOrderPart>();

                foreach (var part in parts)
                {
                    if (part.AllocationType == WorksOrderAllocation.TypeEnum.Request)
                    {
                        //add this to array of requests
                        reqArray.Add(BuildRequestedPart(part, jobNo, currentlySelectedItemNumber));
                    }
                    else
                    {
                        //add this to array of purchase orders
                        poArray.Add(BuildPurchaseOrderPart(part, jobNo, currentlySelectedItemNumber));
                    }
                }

                poRequest.purchaseOrderParts = poArray;
                poRequest.requestedParts = reqArray;
                poRequest.comment = comment;
                poRequest.branchManagerIsAway = BranchManagerIsAway ? 1 : 0;

                return JsonConvert.SerializeObject(poRequest);
            }
        }

        /// <summary>
        /// Request entries carry part numbers, supplier, reason, description and price from the
        /// allocation, plus the job number, the selected item number and NewRecId.
        /// </summary>
        private RequestedParts BuildRequestedPart(JobWizardFormStateAllocation part, string jobNo, string currentlySelectedItemNumber)
        {
            return new RequestedParts()
            {
                oemPartNumber = part.PartNumber,
                AfterMarketPartNumber = part.AfterMarketPartNumber,
                vendor = part.Supplier,
                reason = part.Reason,
                description = part.Description,
                price = part.Price,
                quantity = part.Quantity,
                workOrder = jobNo,
                itemno = currentlySelectedItemNumber,
                itemdesc = part.ItemDesc,
                RECID = part.NewRecId
            };
        }

        /// <summary>
        /// Purchase-order entries use the stock ItemNo in place of part numbers, and their notes
        /// are always empty.
        /// </summary>
        private PurchaseOrderPart BuildPurchaseOrderPart(JobWizardFormStateAllocation part, string jobNo, string currentlySelectedItemNumber)
        {
            return new PurchaseOrderPart()
            {
                itemID = part.ItemNo,
                vendorID = part.Supplier,
                qty = part.Quantity,
                workOrder = jobNo,
                itemno = currentlySelectedItemNumber,
                itemdesc = part.ItemDesc,
                RECID = part.NewRecId,
                notes = string.Empty,
                price = part.Price
            };
        }
    }
}
