/*
 * Holds two plain integer status constants, 1 and 9, and a step type enum numbered 0 to 4 in
 * declaration order.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class JrnStepEnums
    {
        public const int ConfirmedStatus = 1;
        public const int Cancelled = 9;

        public enum JrnStepType
        {
            PUP = 0,
            DOF = 1,
            DEL = 2,
            COL = 3,
            MIS = 4
        }
    }
}
