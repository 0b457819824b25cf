/*
 * Checks NullReferenceChecker's guards: null throws NullReferenceException whose whole message is
 * the parameter name, and whitespace-only text throws ArgumentException.
 */
using System;
using elsaRa.Mobile.CommonData;
using Xunit;

namespace elsaRa.Mobile.Tests.CommonData
{
    /// <summary>
    /// The guards the controllers call on their inputs.
    /// </summary>
    public class NullReferenceCheckerTests
    {
        [Fact]
        public void NullThrowsNullReferenceNamingTheParameterAndAValueIsAssigned()
        {
            var ex = Assert.Throws<NullReferenceException>(() => NullReferenceChecker.CheckReferenceAndAssign<string>(null, "contNo", out _));
            Assert.Equal("contNo", ex.Message);

            // On success the out parameter receives the value that was passed in.
            NullReferenceChecker.CheckReferenceAndAssign("C100", "contNo", out var assigned);
            Assert.Equal("C100", assigned);
        }

        [Fact]
        public void WhitespaceTextIsRejectedAsEmpty()
        {
            // For null, CheckForEmptyString throws NullReferenceException rather than
            // ArgumentException.
            Assert.Throws<NullReferenceException>(() => NullReferenceChecker.CheckForEmptyString(null, "itemNo"));
            Assert.Throws<ArgumentException>(() => NullReferenceChecker.CheckForEmptyStringAndAssign("   ", "itemNo", out _));
        }
    }
}
