/*
 * Describes a yes/no question about a package group: its text, whether it concerns adding items or
 * breaking the group, and one action per answer.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class PackageGroupQuestionEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public MessageTypeEnum MessageType { get; set; }
        public Action ActionYes { get; set; }
        public Action ActionNo { get; set; }

        public enum MessageTypeEnum
        {
            AddItems,
            BreakGroup
        }
    }
}
