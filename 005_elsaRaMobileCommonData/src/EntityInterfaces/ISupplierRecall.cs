/*
 * Describes a supplier recall on an item. Level and Status are nullable decimals, so a null
 * compared with a recall level constant is false.
 */
using System;

namespace elsaRa.Mobile.CommonData.EntityInterfaces
{
    public interface ISupplierRecall
    {
        DateTime DateCompleted { get; set; }

        DateTime DateEntered { get; set; }

        string Description { get; set; }

        string HyperLink { get; set; }

        string ItemNo { get; set; }

        decimal? Level { get; set; }

        decimal? Status { get; set; }
    }
}
