/*
 * Names an image file and a Delete flag. Both are set in the constructor and can still be changed
 * afterwards.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class LoadImageEventArgs : EventArgs
    {
        public LoadImageEventArgs(string filename, bool delete)
        {
            Filename = filename;
            Delete = delete;
        }

        public string Filename { get; set; }
        public bool Delete { get; set; }
    }
}
