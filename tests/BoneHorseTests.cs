/*
 * Checks the display rows built from check data, the converter between hundredths and decimals,
 * ItemInfo read from a JSON file, and RegistrationObject parsing. The constructor sets the current
 * culture to en-US and Dispose puts back the saved one, because the expected currency and date
 * texts depend on culture. xUnit makes a new instance for every test, so the switch and the
 * restore bracket each test.
 */
using Alrizo.Objects;
using BoneHorseTest;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace Alrizo.Tests
{
    /// <summary>BoneHorseTest rows, Converter, ItemInfo and RegistrationObject (folder 001).</summary>
    public class BoneHorseTests : IDisposable
    {
        // currency and date texts follow the current culture
        private readonly CultureInfo _culture = CultureInfo.CurrentCulture;
        /// <summary>
        /// Runs before each test so that texts like $12,345.60 and 03:04:05PM come out in en-US
        /// form.
        /// </summary>
        public BoneHorseTests() { CultureInfo.CurrentCulture = new CultureInfo("en-US"); }
        /// <summary>
        /// Restores the culture that was current when the instance was made.
        /// </summary>
        public void Dispose() { CultureInfo.CurrentCulture = _culture; }

        [Fact]
        public void CheckFileGivesRows()
        {
            // Amounts are integer hundredths: total 2347 shows as $23.47 and amountDue 1347 as
            // $13.47. A quantity of 1.5 shows that quantities can be fractional.
            Check check = JsonObject.FromJson<Check>(@"{ ""order"": 1042, ""total"": 2347, ""amountDue"": 1347, ""items"": [
                { ""itemId"": ""101"", ""name"": ""Cheeseburger"", ""price"": 899, ""quantity"": 2, ""modifiers"": ""No Onions, Extra Pickles"" },
                { ""itemId"": ""205"", ""name"": ""Iced Tea"", ""price"": 250, ""quantity"": 1.5 } ] }");

            Assert.Equal("1042   $23.47         $13.47", new CheckInfo(check).ToString());
            // A null check still gives a row, with the text "Empty".
            Assert.Equal("Empty", new CheckInfo(null).ToString());
            // Each line amount is price times quantity: 899 × 2 = 1798 shows as $17.98, and 250 ×
            // 1.5 = 375 shows as $3.75.
            Assert.Equal(new[] { "2   Cheeseburger             $17.98", "1.5 Iced Tea                  $3.75" },
                check.Items.Select(i => new CheckItemInfo(i).ToString()));
            Assert.True(new CheckItemInfo(check.Items[0]).AllowSelection);
            // The comma-separated modifiers text gives one indented row per entry, without the
            // space that follows each comma.
            Assert.Equal(new[] { "    No Onions                      ", "    Extra Pickles                  " },
                check.Items[0].GetModifiers().Select(m => new CheckModifierInfo(m).ToString()));
        }

        [Theory]
        [InlineData("currency", "Total                        $23.47")]
        [InlineData("number", "Guests                            2")]
        [InlineData("text", "Table                            12")]
        [InlineData("datetime", "Opened        01/02/2020 03:04:05PM")]
        [InlineData("date", "Opened                   01/02/2020")]
        [InlineData("time", "Opened                   03:04:05PM")]
        [InlineData("line", "———————————————————————————————————")]
        [InlineData("modifier", "    No Ice                         ")]
        public void DecorationRowsHaveTextAndCannotBeSelected(string kind, string text)
        {
            DateTime opened = new DateTime(2020, 1, 2, 15, 4, 5);
            // Each kind chooses one constructor overload. On the DateTime overload the two flags
            // pick the parts: (true, true) gives date and time, (true, false) the date, and
            // (false, true) the time. On the amount overload, true prints 2347 as $23.47.
            CheckItemInfo row =
                kind == "currency" ? new CheckNameValueInfo("Total", 2347, true) :
                kind == "number" ? new CheckNameValueInfo("Guests", 2) :
                kind == "text" ? new CheckNameValueInfo("Table", "12") :
                kind == "datetime" ? new CheckNameValueInfo("Opened", opened, true, true) :
                kind == "date" ? new CheckNameValueInfo("Opened", opened, true, false) :
                kind == "time" ? new CheckNameValueInfo("Opened", opened, false, true) :
                kind == "line" ? new CheckLineInfo() :
                (CheckItemInfo)new CheckModifierInfo("No Ice");

            // Each row puts the name on the left and the value right-aligned within the same fixed
            // width; the line row is made of dashes only.
            Assert.Equal(text, row.ToString());
            // Decoration rows cannot be selected and have no check item behind them, unlike the
            // item rows built from a check.
            Assert.False(row.AllowSelection);
            Assert.Null(row.CheckItem);
            if (row is CheckNameValueInfo nameValue)
            {
                // Only the overload given both date and time flags sets IsDateTime; date-only and
                // time-only rows leave it false.
                Assert.Equal(kind == "datetime", nameValue.IsDateTime);
            }
        }

        [Theory]
        [InlineData("1.23", 123, "$1.23")]
        [InlineData("0", 0, "$0.00")]
        [InlineData("12345.6", 1234560, "$12,345.60")]
        public void ConverterGoesBothWays(string amount, int hundredths, string currency)
        {
            // Parsed with the invariant culture so that "12345.6" reads the same whatever the
            // current culture is.
            decimal value = decimal.Parse(amount, CultureInfo.InvariantCulture);
            // The conversions work in hundredths: 12345.6 becomes 1234560 and back, and
            // IntToCurrency then groups it as $12,345.60.
            Assert.Equal(hundredths, Converter.DecimalToInt(value));
            Assert.Equal(value, Converter.IntToDecimal(hundredths));
            Assert.Equal(currency, Converter.IntToCurrency(hundredths));
        }

        [Theory]
        [InlineData(@"{ ""itemId"": ""310"", ""quantity"": 2 }", true)]
        [InlineData("null", false)]
        [InlineData(null, false)]
        public void ItemInfoIsReadFromItsFile(string json, bool populated)
        {
            // The GUID gives each run a folder of its own. ToString is expected to be the file
            // name without its extension, "Lemonade".
            string dir = Path.Combine(Path.GetTempPath(), "BoneHorseTests-" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(dir, "Lemonade.json");
            Directory.CreateDirectory(dir);
            try
            {
                // For the null case no file is written, so the constructor meets a missing file.
                if (json == null)
                {
                    // a missing file is not caught
                    Assert.Throws<FileNotFoundException>(() => new ItemInfo(file));
                    return;
                }
                // The JSON text "null" gives an ItemInfo that is not populated, with a null
                // ToString and a null Item.
                File.WriteAllText(file, json);
                ItemInfo info = new ItemInfo(file);

                Assert.Equal(populated, info.IsPopulated);
                Assert.Equal(populated ? "Lemonade" : null, info.ToString());
                Assert.Equal(populated ? "310" : null, info.Item?.ItemId);
                // A quantity of 2 in the JSON reads as the decimal 2; an absent Item counts as 0.
                Assert.Equal(populated ? 2m : 0m, info.Item?.Quantity ?? 0m);
            }
            finally
            {
                // Removes the folder and its file even when an assertion throws.
                Directory.Delete(dir, true);
            }
        }

        [Theory]
        [InlineData(@"{ ""product"": ""agent"", ""guid"": ""s3cret"", ""storeId"": ""77"" }", true)]
        [InlineData(@"{ ""guid"": ""s3cret"", ""storeId"": ""77"" }", false)]
        [InlineData(@"{ ""product"": ""agent"", ""storeId"": ""77"" }", false)]
        [InlineData(@"{ ""product"": ""agent"", ""guid"": ""s3cret"" }", false)]
        public void RegistrationObjectNeedsAllThreeFields(string json, bool complete)
        {
            // Leaving out any one of product, guid or storeId makes FromJson throw a
            // JsonSerializationException, so all three are required.
            if (!complete)
            {
                Assert.Throws<JsonSerializationException>(() => RegistrationObject.FromJson(json));
                return;
            }
            RegistrationObject ro = RegistrationObject.FromJson(json);

            // The guid field is read into Secret.
            Assert.Equal("s3cret", ro.Secret);
            // Writing with ToJson(false) and reading the result back keeps StoreId.
            Assert.Equal(ro.StoreId, RegistrationObject.FromJson(ro.ToJson(false)).StoreId);
            // ToSecureString prints only Product and Store, indented with tabs, and leaves out the
            // guid. CRLF is turned into LF so the expectation holds whatever newline the output
            // uses.
            Assert.Equal("{\n\t\"Product\":\"agent\",\n\t\"Store\":\"77\"\n}\n", ro.ToSecureString().Replace("\r\n", "\n"));
        }
    }
}
