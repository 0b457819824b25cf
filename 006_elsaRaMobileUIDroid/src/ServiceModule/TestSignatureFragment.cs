using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
    /// <summary>
    /// Signature tab of a test, shown when the options ask for a signature: the signer's name and
    /// notes go into the state, and Save saves the test.
    /// </summary>
    class TestSignatureFragment : Fragment
    {
        /// <summary>
        /// The tab keeps the tag it had as the off-hire signature tab.
        /// </summary>
        public const string FragmentTag = "OffHireSignatureFragment";

        private TestController controller;

        private EditText txtCustomerName;
        private EditText txtSignatureNotes;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.test_signature, container, false);
            txtCustomerName = view.FindViewById<EditText>(Resource.Id.txtCustomerName);
            txtSignatureNotes = view.FindViewById<EditText>(Resource.Id.txtSignatureNotes);
            view.FindViewById<Button>(Resource.Id.btnSave).Click += btnSave_Click;
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            (Activity as IFragmentActivity)?.InitializeFragment(this);
        }

        public void Init(TestController controller)
        {
            this.controller = controller;
            txtCustomerName.Text = controller.State.CustomerName;
            txtSignatureNotes.Text = controller.State.SignatureNotes;
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            controller.State.CustomerName = txtCustomerName.Text;
            controller.State.SignatureNotes = txtSignatureNotes.Text;
            if (controller.SaveTest())
            {
                controller.CompleteActivity(false);
            }
        }
    }
}
