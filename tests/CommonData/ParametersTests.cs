/*
 * Checks how Parameters, read by index or enumeration, turns each added value into text. It covers
 * decimals and doubles, booleans, DateTime as UTC or as a local date, enums, and objects
 * serialised to JSON.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using Newtonsoft.Json;
using Xunit;

namespace elsaRa.Mobile.Tests.CommonData
{
    /// <summary>
    /// How a transaction's parameters turn values into the text sent to the server.
    /// </summary>
    public class ParametersTests
    {
        [Fact]
        public void NumbersAreSentInInvariantCultureAndBooleansAsOneOrZero()
        {
            // Under German culture 1.5 would print as 1,5, so the expected 1.5 proves the
            // invariant format; finally restores the thread's culture for the tests that follow.
            var previous = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var parameters = new Parameters();
                parameters.Add(ParameterType.Quantity, 1.5m);
                parameters.Add(ParameterType.Meter, 2.25d);
                parameters.Add(ParameterType.Unique, true);
                parameters.Add(ParameterType.Metered, false);

                Assert.Equal(new[] { "1.5", "2.25", "1", "0" }, parameters.Select(p => p.Value).ToArray());
                // Entries keep the order they were added in, together with their type.
                Assert.Equal(ParameterType.Quantity, parameters[0].Type);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        [Fact]
        public void DatesAreSentAsUniversalTimeAndLocalDatesKeepOnlyTheDay()
        {
            // Local 14:30 on 5 March: Add converts it to UTC and formats it with the u pattern,
            // ending in Z, while AddAsLocal keeps only the date as yyyy-MM-dd.
            var local = new DateTime(2024, 3, 5, 14, 30, 0, DateTimeKind.Local);
            var parameters = new Parameters();

            parameters.Add(ParameterType.Date, local);
            parameters.AddAsLocal(ParameterType.Date, local);

            Assert.Equal(local.ToUniversalTime().ToString("u"), parameters[0].Value);
            Assert.EndsWith("Z", parameters[0].Value);
            Assert.Equal("2024-03-05", parameters[1].Value);
        }

        [Fact]
        public void EnumsAreSentAsTheirNumberAndObjectsAsOneJsonParameter()
        {
            var parameters = new Parameters();

            // The enum is sent as its numeric value, 10 for Consumable, not as its name.
            parameters.Add(ParameterType.Type, StockItemEnums.ItemType.Consumable);
            // AddJsonParam adds a single JSONParameter holding the JSON of the whole object, which
            // is read back here with Json.NET.
            parameters.AddJsonParam(new { ItemNo = "10101", Quantity = 2 });

            Assert.Equal("10", parameters[0].Value);
            Assert.Equal(ParameterType.JSONParameter, parameters[1].Type);
            var back = JsonConvert.DeserializeAnonymousType(parameters[1].Value, new { ItemNo = "", Quantity = 0 });
            Assert.Equal("10101", back.ItemNo);
            Assert.Equal(2, back.Quantity);
        }
    }
}
