/*
 * Fetches service information and colour palettes from the server with session.ExecuteTransaction,
 * deserializes the JSON DataString into model lists and passes them to session.DBData.Flush. A
 * result is used only when it is non-null, reports Success and carries a DataString; otherwise
 * nothing is written. GetLinkedServiceInfo also fills TestFormState.ServiceInfoList. It reads from
 * the server when online and from the local ServiceInfo table when offline, and in both cases it
 * puts a blank "no service" entry first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    public class ServiceInfoHelper
    {
        private readonly IAppServices session;

        public ServiceInfoHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>
        /// Does nothing while offline. The TextSearchParameter is sent with no fields set, and the
        /// whole returned list is flushed.
        /// </summary>
        public void DownloadAllServiceInformation()
        {
            if (session.Online)
            {
                var parameters = new TextSearchParameter();
                var result = session.ExecuteTransaction(TransactionType.MobileGetAllServiceInfo, parameters);

                if (result != null && result.Success && result.DataString != null)
                {
                    var served = JsonConvert.DeserializeObject<List<ServiceInfo>>(result.DataString);
                    session.DBData.Flush(served);
                }
            }
        }

        /// <summary>
        /// The lookup key is the pair State.TestDefinitionCode and State.ItemNo. If the session is
        /// online but the call fails or returns no data, the method returns without changing
        /// State.ServiceInfoList.
        /// </summary>
        public void GetLinkedServiceInfo(TestFormState State)
        {
            //get the servie availble from our DB that are linked to the test we are testing
            if (session.Online)
            {
                var parameters = new GetLinkedServiceInfoParameters()
                {
                    TestCode = State.TestDefinitionCode,
                    ItemNumber = State.ItemNo
                };
                var result = session.ExecuteTransaction(TransactionType.GetLinkedServiceInfo, parameters);

                if (result != null && result.Success && result.DataString != null)
                {
                    // The blank entry has an empty ServiceCode and PerType None. It is inserted
                    // before Flush, so the flushed list contains it too.
                    var served = JsonConvert.DeserializeObject<List<ServiceInfo>>(result.DataString);
                    //No service - this should be the defult
                    served.Insert(0, new ServiceInfo
                    {
                        ServiceCode = string.Empty,
                        PerType = ServiceTypeEnums.PerType.None
                    });
                    State.ServiceInfoList = served;
                    session.DBData.Flush(served);
                    return;
                }
            }
            else
            {
                // Offline, the same code and item pair filters the stored ServiceInfo rows. With
                // no match, the list holds only the blank entry added next.
                var serviceInfo = session.DBData.GetTable<ServiceInfo>().Where(x => x.ItemNo == State.ItemNo && x.TestCode == State.TestDefinitionCode).ToList();
                serviceInfo.Insert(0, new ServiceInfo
                {
                    ServiceCode = string.Empty,
                    PerType = ServiceTypeEnums.PerType.None
                });
                State.ServiceInfoList = serviceInfo;
                return;
            }
        }

        public void GetColourPalette()
        {
            // Unlike the other two methods, this one does not check session.Online, and it sends
            // an empty string as its parameters.
            var result = session.ExecuteTransaction(TransactionType.GetColourPalette, string.Empty);

            if (result != null && result.Success && result.DataString != null)
            {
                var colourPallette = JsonConvert.DeserializeObject<List<ServiceColourPalette>>(result.DataString);
                session.DBData.Flush(colourPallette);
            }

        }
    }
}
