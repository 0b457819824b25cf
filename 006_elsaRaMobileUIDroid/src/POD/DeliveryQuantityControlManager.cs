/*
 * Enables the plus, minus and save buttons of delivery quantity editors, where session options can
 * allow totals that differ from the quantity to assign.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using elsaRa.Mobile.UI.Droid.Support.QuantityControl;
using Android.Widget;

namespace elsaRa.Mobile.UI.Droid.POD
{
	public class DeliveryQuantityControlManager : QuantityControlManager
	{
		private Core.Session session;
		

		public DeliveryQuantityControlManager(List<NumberEditorControlArray> items, double quantityToAssign, Button btnSave, Core.Session session)
		:
			base(items, quantityToAssign, btnSave)
		{
			if (null == session)
				throw new NullReferenceException("session");

			this.session = session;

		}

		protected override void EnableSave(double assigned)
		{
			if (session.MobileSystemOptions.UpdateDeliveredQuantities || session.MobileSystemOptions.OverDeliverItems)
			{
				btnSave.Enabled = true;		// no need to be equal qty
			}
			else
			{
				// Without either option, save needs an exact total: with 5 to assign, a total of 4
				// or 6 leaves it disabled.
				btnSave.Enabled = (assigned == quantityToAssign);
			}
		}


		public override void EnableQuantityControls()
		{
			var assigned = items.Sum(a => a.Quantity);
			// This is true while the summed quantity is below the quantity to assign. For example,
			// 3 to assign with quantities 2 and 1 gives false, which disables every plus button
			// unless OverDeliverItems is set.
			var atMaxAssigned = (assigned < quantityToAssign);
			foreach (var arr in items)
			{
				if (session.MobileSystemOptions.OverDeliverItems)
				{
					arr.BtnPlus.Enabled = true;
					arr.BtnMinus.Enabled = (arr.Quantity > 0);
				}
				else
				{
					arr.BtnPlus.Enabled = (atMaxAssigned);
				arr.BtnMinus.Enabled = (arr.Quantity > 0);
				}
			}
			EnableSave(assigned);
		}
	}
}
