/*
 * Declares the removal of defects keyed by a test code and an item number.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IDefectHelper
{
    void DeleteOldDefects(string testCode, string itemNo);
}
