namespace elsaRa.Mobile.AppBusinessServices.Allocations.Container
{
    public partial class ChangeContainerFormState
    {
        /// <summary>
        /// The screen keeps one state; it is stored as a number.
        /// </summary>
        public enum StateEnum
        {
            Initial
        }
    }
}
