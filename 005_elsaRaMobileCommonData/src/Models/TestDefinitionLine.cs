/*
 * One line of a test definition as a device table row: its name, default result and comments, the
 * kind of result it takes, the images it needs and the extended settings. The two result option
 * lists are not columns; each is kept as JSON text in its serialized string, so code that loads or
 * saves a row must convert between the list and that text.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class TestDefinitionLine : ModelBase
    {
        public int TestId { get; set; }

        /// <summary>
        /// SQLite compares and sorts this column without regard to the case of ASCII letters, as it
        /// does DefaultResult and Comments, so a lookup by name matches whatever the casing.
        /// </summary>
        [Collation("nocase")]
        public string Name { get; set; }

        [Collation("nocase")]
        public string DefaultResult { get; set; }

        [Collation("nocase")]
        public string Comments { get; set; }

        public ResultTypeEnum ResultType { get; set; }

        public int RequiredImageCount { get; set; }

        public int ResultNo { get; set; }

        public bool MandatoryResult { get; set; }

        public string ExtendedDescription { get; set; }
        public string ExtendedTestDefRecId { get; set; }
        public string ExtendedTestType { get; set; }
        public string ExtendedResultType { get; set; }
        public string ExtendedFailResult { get; set; }
        public string ExtendedCostCode { get; set; }
        public bool ExtendedAllowNoValue { get; set; }
        public bool ExtendedForcePhoto { get; set; }
        public bool ExtendedDoNotAffectResult { get; set; }
        public string ExtendedTestResNotes { get; set; }

        /// <summary>
        /// Stored as JSON in ExtendedSerializedResultOptions; the list itself is not a column.
        /// </summary>
        [Ignore]
        public List<string> ExtendedResultOptions { get; set; }
        /// <summary>
        /// Holds the JSON text of ExtendedResultOptions. That list has no initializer, so it stays
        /// null until something fills it, unlike CustomResultOptions.
        /// </summary>
        public string ExtendedSerializedResultOptions { get; set; }
        public int ExtendedResultOptionIndex { get; set; }

        /// <summary>
        /// Stored as JSON in CustomSerializedResultOptions; the list itself is not a column.
        /// CustomResultOptionIndex is the option picked.
        /// </summary>
        [Ignore]
        public List<LineCustomResult> CustomResultOptions { get; set; } = new List<LineCustomResult>();
        /// <summary>
        /// CustomResultOptions starts as an empty list on every new instance, including one made
        /// for a row read from the table, and it stays empty until this text is parsed into it.
        /// </summary>
        public string CustomSerializedResultOptions { get; set; }
        public int CustomResultOptionIndex { get; set; }

        /// <summary>
        /// A value saved as a number reads back by position (Alpha is 0, Multiple is 11), so
        /// inserting or reordering members changes what stored values mean.
        /// </summary>
        public enum ResultTypeEnum
        {
            Alpha,
            Numeric,
            Numeric2dp,
            Numeric3dp,
            NoResults,
            PassFail,
            Text,
            NumericAndText,
            Number,
            Date,
            Range,
            Multiple
        }
    }
}
