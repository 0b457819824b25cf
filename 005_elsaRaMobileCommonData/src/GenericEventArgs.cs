/*
 * Event arguments that carry one payload of any type.
 */
using System;

namespace elsaRa.Mobile.CommonData
{
    public class GenericEventArgs<T> : EventArgs
    {
        public GenericEventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; set; }
    }
}
