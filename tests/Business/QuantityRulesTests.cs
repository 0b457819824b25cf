/*
 * Drives two steppers. QuantityController takes an optional maximum, a change callback and a start
 * quantity. CrossHireItemQuantityController takes an item, a record, the ordered quantity, the
 * quantity delivered before, the quantity delivered this session, and a callback receiving the
 * record id, a quantity change and a save flag. The tests check the quantities and button states
 * after each call.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.CrossHire;
using elsaRa.Mobile.AppBusinessServices.UiSupport;
using Xunit;

namespace elsaRa.Mobile.Tests.Business
{
    /// <summary>
    /// The quantity steppers behind the allocation, off-hire and cross hire quantity screens.
    /// </summary>
    public class QuantityRulesTests
    {
        [Fact]
        public void Stepper_IncrementClampsAFractionalQuantityToTheMaximumAndThenDisablesIncrement()
        {
            var notified = 0;
            // Maximum 5 with a start of 4.5: a full step would give 5.5, so the increment stops at
            // 5.
            var controller = new QuantityController(5m, () => notified++, 4.5m);

            controller.IncrementQty();

            Assert.Equal(5m, controller.Qty);
            Assert.True(controller.DisableBtnIncrement());
            // At the maximum, a further increment leaves the quantity unchanged.
            controller.IncrementQty();
            Assert.Equal(5m, controller.Qty);
            // At least two notifications over the two increments; the exact count is not fixed.
            Assert.True(notified >= 2);
        }

        [Fact]
        public void Stepper_WithoutMaximumKeepsIncrementEnabled()
        {
            // A null maximum means no upper limit: 100 steps to 101 and the increment button stays
            // enabled.
            var controller = new QuantityController(null, () => { }, 100m);

            controller.IncrementQty();

            Assert.Equal(101m, controller.Qty);
            Assert.False(controller.DisableBtnIncrement());
        }

        [Fact]
        public void Stepper_DecrementNeverGoesBelowZero()
        {
            // 0.5 minus a step of 1 would be -0.5, so the quantity is held at 0 and decrement is
            // disabled.
            var controller = new QuantityController(10m, () => { }, 0.5m);

            controller.DecrementQty();
            Assert.Equal(0m, controller.Qty);
            Assert.True(controller.DisableBtnDecrement());

            controller.DecrementQty();
            Assert.Equal(0m, controller.Qty);
        }

        [Fact]
        public void CrossHireQuantity_StopsAtWhatRemainsAndSavesTheEnteredQuantity()
        {
            var results = new List<(string recId, decimal change, bool save)>();
            // 10 ordered, 6 delivered before and 2 this session: 2 remain.
            var controller = new CrossHireItemQuantityController("ITEM1", "REC1", 10m, 6m, 2m, (r, q, s) => results.Add((r, q, s)));

            // Remaining is 10 - 6 - 2 = 2, and the quantity delivered starts from 0.
            Assert.Equal(2m, controller.QuantityRemaining);
            // Three increments against 2 remaining: the third is refused, leaving 2 delivered and
            // increase disabled.
            controller.Increment();
            controller.Increment();
            controller.Increment();
            Assert.Equal(2m, controller.QuantityDelivered);
            Assert.False(controller.AllowIncrease);
            Assert.True(controller.AllowSave);

            // Save passes the callback the record id, the entered 2 and save set to true.
            controller.Save();

            Assert.Equal(("REC1", 2m, true), results[0]);
        }

        [Fact]
        public void CrossHireQuantity_ResetGivesBackTheSessionQuantity()
        {
            var results = new List<(string recId, decimal change, bool save)>();
            var controller = new CrossHireItemQuantityController("ITEM1", "REC1", 10m, 4m, 2m, (r, q, s) => results.Add((r, q, s)));

            // Reset reports minus the session quantity, -2, with save false, and remaining returns
            // to 10 - 4 = 6.
            controller.ResetQuantities();

            Assert.Equal(("REC1", -2m, false), results[0]);
            Assert.Equal(6m, controller.QuantityRemaining);
        }

        [Fact]
        public void CrossHireQuantity_RejectsABlankItemOrRecord()
        {
            // Blank or empty ids give ArgumentException, and a null callback gives
            // ArgumentNullException.
            Assert.Throws<ArgumentException>(() => new CrossHireItemQuantityController(" ", "REC1", 1m, 0m, 0m, (r, q, s) => { }));
            Assert.Throws<ArgumentException>(() => new CrossHireItemQuantityController("ITEM1", "", 1m, 0m, 0m, (r, q, s) => { }));
            Assert.Throws<ArgumentNullException>(() => new CrossHireItemQuantityController("ITEM1", "REC1", 1m, 0m, 0m, null));
        }
    }
}
