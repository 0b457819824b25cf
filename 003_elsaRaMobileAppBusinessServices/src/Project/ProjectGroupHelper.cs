namespace elsaRa.Mobile.AppBusinessServices.Project
{
    using System;
    using elsaRa.Mobile.CommonData.Models;
    using static elsaRa.Mobile.CommonData.Models.ProjectGroup;

    /// <summary>
    /// Project group helper.
    /// </summary>
    public class ProjectGroupHelper
    {
        /// <summary>
        /// The text helper
        /// </summary>
        private readonly IProjectGroupTextManager textHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectGroupHelper"/> class.
        /// </summary>
        /// <param name="textHelper">A project group text helper.</param>
        public ProjectGroupHelper(IProjectGroupTextManager textHelper)
        {
            // A text helper is required because every known type name comes from it.
            this.textHelper = textHelper ?? throw new NullReferenceException(nameof(textHelper));
        }

        /// <summary>
        /// Gets the name of the type of project group.
        /// </summary>
        /// <param name="type">The project group type.</param>
        /// <returns>The name of the type of project group.</returns>
        public string GetTypeName(ProjectGroupTypeEnum type)
        {
            // Types not listed below return an empty string rather than throwing.
            var typeName = string.Empty;

            switch (type)
            {
                case ProjectGroupTypeEnum.Estimate:
                    typeName = this.textHelper.HireEstimate();
                    break;

                case ProjectGroupTypeEnum.Contract:
                    typeName = this.textHelper.HireContract();
                    break;

                case ProjectGroupTypeEnum.SalesEstimate:
                    typeName = this.textHelper.SalesEstimate();
                    break;

                case ProjectGroupTypeEnum.SalesOrder:
                    typeName = this.textHelper.SalesOrder();
                    break;

                default:
                    break;
            }

            return typeName;
        }
    }
}
