/*
 * Saves the damage list as the base fragment does, except that
 * DamageRegistrationImageHelper.RemoveDamageImageParameters is applied to the controller's list
 * before it is serialised into the result under NewDamagesKey.
 */
using Android.App;
using Android.Content;
using Android.OS;
using elsaRa.Mobile.AppBusinessServices.OffHire.DamageAdmin;
using elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OffHire.DamageAdmin
{
    internal class OffHireDamageAdminDamageListFragment : DamageAdminDamageListFragment
    {
        protected override void SaveDamages()
        {
            // Runs on controller.State.Damages itself rather than a copy, before serialisation and
            // before Reset.
            DamageRegistrationImageHelper.RemoveDamageImageParameters(this.controller.State.Damages);

            var serializedDamages = JsonConvert.SerializeObject(controller.State.Damages);
            var data = new Intent();
            data.PutExtra(NewDamagesKey, serializedDamages);

            //returns results
            Activity.SetResult(Result.Ok, data);

            //resets controller 
            controller.Reset();
            Activity.Finish();
        }
    }
}
