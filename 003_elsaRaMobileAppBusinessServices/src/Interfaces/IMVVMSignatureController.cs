/*
 * Declares settable signature notes, name, customer signature bytes and two visibility flags. It
 * also declares operations that set the visibility, reset and save the signature.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IMVVMSignatureController
{
    string SignatureNotes { get; set; }
    string SignatureName { get; set; }
    bool CustomerSignatureImageVisible { get; set; }
    bool CustomerSignatureButtonVisible { get; set; }
    byte[] CustomerSignature { get; set; }
    void SetSignatureControlVisibility();
    void Reset();
    void SaveSignature();
}
