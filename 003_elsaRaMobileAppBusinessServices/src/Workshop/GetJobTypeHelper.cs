/*
 * Loads workshop job types online. It runs the GetWorkshopJobTypes transaction through the session
 * and turns the JSON in the result into WorkshopJobType objects that keep only the type and name.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public static class GetJobTypeHelper
    {
        public static List<WorkshopJobType> GetJobTypesOnLine(IAppServices session)
        {
            // ExcludeBOM is the only search parameter that is set.
            var parameters = new WorkshopJobTypeSearchParameters() { ExcludeBOM = true };
            var result = session.ExecuteTransaction(TransactionType.GetWorkshopJobTypes, parameters);
            // An unsuccessful result throws a plain Exception, so the caller gets no list at all
            // rather than an empty one.
            if (!result.Success)
            {
                throw new Exception("Failed to get job types");
            }

            // The rows keep the order of the JSON array, and each one is copied into a new
            // WorkshopJobType.
            return JsonConvert.DeserializeObject<List<CommonData.TransactionClasses.ResultDTos.WorkshopJobTypeSearchResult>>(result.DataString)
                .Select(a => new WorkshopJobType() { Type = a.Type, Name = a.Name }).ToList();
        }


    }
}
