/*
 * Checks the POD controller's rules with no shell or server. A hand-built Session supplies office
 * product settings and signature templates, and each controller starts in the PODLoaded state with
 * POD 5001 on contract C1001. The tests call the commit, signature text and quantity methods
 * directly and read the messages raised through ShowMessage. The over-the-counter controller uses
 * the same session.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.Core.POD;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.POD
{
    /// <summary>
    /// The rules proof of delivery, collection and exchange rest on, through the screens'
    /// controller: what must be filled in before a POD is sent, the signature text, and how item
    /// quantities step.
    /// </summary>
    public class PODRulesTests
    {
        /// <summary>
        /// Shared by every controller built here. The delivery template's %ACCTNAME% and %ACCTNO%
        /// markers are filled from the contract, while the collection text has no markers and comes
        /// back as written.
        /// </summary>
        private readonly Session session = new Session("1")
        {
            AppSettings = new AppSettings { ProductType = MobileOptions.ElsaRaProductVersionEnum.Office },
            MobileSystemOptions = new MobileSystemOptions
            {
                DeliverySignatureText = "Received by %ACCTNAME% (%ACCTNO%)",
                CollectionSignatureText = "Collected",
            },
            SystemOptions = new SystemOptions(),
            Userlicence = new UserLicence { Username = "SMITH" },
        };

        /// <summary>
        /// Builds a controller already past loading, so commit checks run against a loaded POD and
        /// contract. Null is passed as the third constructor argument, and messages are appended to
        /// the caller's list in the order they are raised.
        /// </summary>
        private PODController Controller(ProofOfDel.ProofOfDelType type, List<ShowMessageEventArgs> messages)
        {
            var controller = new PODController(session, type, null)
            {
                State = new PODFormState
                {
                    State = PODFormState.StateEnum.PODLoaded,
                    ProofOfDel = new ProofOfDel { DocNo = 5001, ContNo = "C1001" },
                    Contract = new Contract { ContNo = "C1001", Acct = "ACME01", AcctName = "Acme Builders" },
                },
            };
            controller.ShowMessage += (s, e) => messages.Add(e);
            return controller;
        }

        [Fact]
        public void Commit_RefusesWithoutPrintedNameThenWithoutSignature()
        {
            var messages = new List<ShowMessageEventArgs>();
            var controller = Controller(ProofOfDel.ProofOfDelType.Delivery, messages);

            // Each refused commit raises one message, so messages[0] is the printed-name refusal
            // and messages[1] is the signature refusal that follows once a name is set.
            Assert.False(controller.CommitProofOfDel());
            Assert.Contains("Printed Name", messages[0].Message);

            controller.State.PrintedName = "Ann Acme";
            Assert.False(controller.CommitProofOfDel());
            Assert.Contains("Signature", messages[1].Message);
            Assert.Equal(ShowMessageEventArgsBase.MessageType.Error, messages[1].Type);
        }

        [Fact]
        public void Commit_RefusesWhileAnItemTestHasNoResult()
        {
            var messages = new List<ShowMessageEventArgs>();
            var controller = Controller(ProofOfDel.ProofOfDelType.Delivery, messages);
            controller.State.PrintedName = "Ann Acme";
            // The item's PAT test has no result yet, and the commit stops on it before the
            // signature is checked, so only one message is raised.
            controller.State.Items.Add(new PODFormStateItem { ItemNo = "ITEM100", TestCode = "PAT", TestStatus = "0" });

            Assert.False(controller.CommitProofOfDel());
            Assert.Single(messages);
            Assert.DoesNotContain("Signature", messages[0].Message);
        }

        [Fact]
        public void SignatureText_FollowsThePodTypeAndNamesTheAccount()
        {
            var messages = new List<ShowMessageEventArgs>();

            // The delivery template's two markers become the contract's account name and account
            // number.
            Assert.Equal("Received by Acme Builders (ACME01)", Controller(ProofOfDel.ProofOfDelType.Delivery, messages).GetSignatureText());
            Assert.Equal("Collected", Controller(ProofOfDel.ProofOfDelType.Collection, messages).GetSignatureText());
            // Exchange has no signature template in these options, so its signature text is empty.
            Assert.Equal(string.Empty, Controller(ProofOfDel.ProofOfDelType.Exchange, messages).GetSignatureText());
        }

        [Fact]
        public void Quantities_ToggleWrapsToZeroAndOverDeliveryAddsUpPerItem()
        {
            var controller = Controller(ProofOfDel.ProofOfDelType.Delivery, new List<ShowMessageEventArgs>());
            var line = new PODFormStateItem { ItemNo = "ITEM200", OriginalQuantity = 2, DeliveredQuantity = 2 };
            controller.State.Items.Add(line);
            controller.State.Items.Add(new PODFormStateItem { ItemNo = "ITEM200", OriginalQuantity = 1, DeliveredQuantity = 3 });

            // The line's original quantity is 2: toggling from the full 2 wraps to 0, and the next
            // toggle steps to 1.
            controller.ToggleItemQuantity(line.Key);
            Assert.Equal(0, line.DeliveredQuantity);
            controller.ToggleItemQuantity(line.Key);
            Assert.Equal(1, line.DeliveredQuantity);

            // Over-delivery is summed across lines of the same item. The second ITEM200 line
            // delivers 3 against 1, which is 2 over, and the first line (now 1 of 2) adds nothing.
            // An item with no lines gives 0.
            Assert.Equal(2, controller.GetAmountAlreadyOverDelivered("ITEM200"));
            Assert.Equal(0, controller.GetAmountAlreadyOverDelivered("ITEM100"));
        }

        [Fact]
        public void OverTheCounter_SaveWithoutSignatureKeepsTheRequest()
        {
            var controller = new OverTheCounterController(session);
            var messages = new List<ShowMessageEventArgs>();
            controller.ShowMessage += (s, e) => messages.Add(e);
            // Reset prepares State before the request's type and target are set on it.
            controller.Reset();
            controller.State.MessageType = PushMessage.MessageTypeEnum.ContractSignature;
            controller.State.MessageTarget = "C1001";

            // Saving with no signature drawn must raise the signature message and leave the
            // request's type and target in place for another try.
            controller.SaveSignature();

            Assert.Contains("Signature", messages[0].Message);
            Assert.Equal("C1001", controller.State.MessageTarget);
            Assert.Equal(PushMessage.MessageTypeEnum.ContractSignature, controller.State.MessageType);
        }
    }
}
