/*
 * Checks the lenient extension methods ConvertToDouble, DataSetToBool, DataSetToString and
 * MandatoryTestDefToBool on strings, decimals and DBNull.
 */
using System;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using Xunit;

namespace elsaRa.Mobile.Tests.CommonData
{
    /// <summary>
    /// The lenient text-to-number reading used for quantities and meter readings typed on the
    /// device and read from server data sets.
    /// </summary>
    public class DataTypeConversionsTests
    {
        [Fact]
        public void ConvertToDouble_ReadsACommaAsTheDecimalPointAndALeadingPointAsZeroPoint()
        {
            // A comma reads as the decimal point, and whitespace or DBNull read as 0.
            Assert.Equal(2.5, "2,5".ConvertToDouble());
            Assert.Equal(0.5, ".5".ConvertToDouble());
            Assert.Equal(0, "  ".ConvertToDouble());
            Assert.Equal(0, DBNull.Value.ConvertToDouble());
        }

        [Fact]
        public void ConvertToDouble_GivesZeroForTwoSeparatorsAndThrowsForText()
        {
            // A comma and a point together give 0 rather than 1234.5, while letters throw
            // ArgumentException.
            Assert.Equal(0, "1,234.5".ConvertToDouble());
            Assert.Throws<ArgumentException>(() => "abc".ConvertToDouble());
        }

        [Fact]
        public void DataSetValuesTreatDbNullAsEmpty()
        {
            Assert.False(DBNull.Value.DataSetToBool());
            Assert.True(1m.DataSetToBool());
            Assert.Equal(string.Empty, DBNull.Value.DataSetToString());
            // -1m and -1.0m are equal as numbers but differ in scale, and only -1m gives true, so
            // MandatoryTestDefToBool does not go by the numeric value alone.
            Assert.True((-1m).MandatoryTestDefToBool());
            Assert.False((-1.0m).MandatoryTestDefToBool());
        }
    }
}
