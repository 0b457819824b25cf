/*
 * One damage code with name, record id and group membership.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class DamageCodeResult
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string Recid { get; set; }
        public bool InGroup { get; set; }
    }
}
