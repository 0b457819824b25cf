/*
 * SQLite-mapped record of a recent item: a kind, a target string, a title and a description,
 * stamped with the local time when the object is built.
 */
using System;
using SQLite;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class RecentItem : ModelBase
  {
    public enum TypeEnum
    {
      HireContract,
      SalesOrder,
      StockItem,
      Delivery,
      Collection,
      Exchange,
      WorksOrder,
      // The same kinds under the names the recent items screen and its texts use.
      Hire = HireContract,
      Contract = HireContract,
      Sale = SalesOrder,
      Stock = StockItem,
      StockOfHire = StockItem,
      WorkshopJob = WorksOrder,
      WorkshopWizard = WorksOrder
    }

    public TypeEnum Type { get; set; }

    [Collation("nocase")] public string Target { get; set; }

    [Collation("nocase")] public string Title { get; set; }

    [Collation("nocase")] public string Description { get; set; }

    public DateTime CreationDate { get; set; }

    public RecentItem()
    {
      // The four-argument constructor chains here, so every instance gets this local-time stamp.
      CreationDate = DateTime.Now;
    }

    public RecentItem(TypeEnum type, string target, string title, string description) : this()
    {
      Type = type;
      Target = target;
      Title = title;
      Description = description;
    }
  }
}
