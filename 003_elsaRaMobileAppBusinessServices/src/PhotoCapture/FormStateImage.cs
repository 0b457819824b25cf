/*
 * Stores an image record (filename, item key and memo) as a SQLite-mapped model on top of
 * ModelBase, with each text column compared case-insensitively. It satisfies IFormStateImage and
 * forwards the IModelBase Id and Key members to the inherited properties.
 */
namespace elsaRa.Mobile.AppBusinessServices.PhotoCapture
{
    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.CommonData.Models;
    using SQLite;

    /// <summary>
    /// FormStateImage model.
    /// </summary>
    public class FormStateImage : ModelBase, IFormStateImage
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="FormStateImage"/> class.
        /// </summary>
        public FormStateImage()
        {
            // Text columns start empty rather than null.
            this.Filename = string.Empty;
            this.ItemKey = string.Empty;
            this.Memo = string.Empty;
        }

        /// <inheritdoc/>
        [Collation("nocase")]
        public string Filename { get; set; }

        /// <inheritdoc/>
        [Collation("nocase")]
        public string ItemKey { get; set; }

        /// <inheritdoc/>
        [Collation("nocase")]
        public string Memo { get; set; }

        /// <summary>
        /// Explicit members read and write the inherited Id and Key, so the interface and the class
        /// share one value.
        /// </summary>
        int IModelBase.Id
        {
            get => this.Id;
            set => this.Id = value;
        }

        string IModelBase.Key
        {
            get => this.Key;
            set => this.Key = value;
        }
    }
}
