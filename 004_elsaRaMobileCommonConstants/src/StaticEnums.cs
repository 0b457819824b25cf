/*
 * Nests a cost method enumeration inside an otherwise empty class.
 */
namespace elsaRa.Mobile.Common.Constants
{
    public class StaticEnums
    {
        public StaticEnums()
        {

        }

        public enum CostMethod
        {
            None = 0,

            /// <summary>
            /// Numeric values differ from declaration order, and 2 is unassigned.
            /// </summary>
            Standard = 3,
            FIFO = 1,
            Average = 4,
        }
    }
}
