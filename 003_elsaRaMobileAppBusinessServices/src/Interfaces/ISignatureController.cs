/*
 * Declares a signature controller over a state type that must carry customer and employee
 * signature bytes, notes and a customer name. It adds a form-state event and a signature text.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface ISignatureControllerState
{
    byte[] CustomerSignature { get; set; }
    byte[] EmployeeSignature { get; set; }
    string SignatureNotes { get; set; }
    string CustomerName { get; set; }
}

public interface ISignatureController<TState>
    where TState : ISignatureControllerState
{
    TState State { get; }

    event EventHandler FormStateChanged;

    string GetSignatureText();
}
