/*
 * Unit tests for the client core that run without a server: card number storage, configuration
 * read at start and merged from a server message, printer parsing from URLs, optional byte reads
 * and localization. Each test starts the app through TestEnvironment.StartApp and works on the
 * storage or configuration it returns. The tests expect the first argument to set the port in
 * ServerIppUri and the second to set the login mode.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using QuaveRen.Client.Core;
using QuaveRen.Client.Core.Configuration.Models;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Models;
using QuaveRen.Client.Core.Runtime.Binary;
using QuaveRen.Client.Core.Runtime.Printers;
using QuaveRen.Client.Core.Runtime.Printers.Exceptions;
using QuaveRen.Client.Localization;
using Xunit;

namespace QuaveRen.Client.Tests
{
    public class CoreTests
    {
        [Fact]
        public void CardNumbersAreAddedListedAndRemoved()
        {
            var storage = TestEnvironment.StartApp().CardNumberStorage;
            storage.AddCardNumber("1111");
            storage.AddCardNumber("2222");
            storage.AddCardNumber("1111");
            // Adding 1111 a second time lists it only once, in first-added order. Only four-digit
            // numbers are compared, so numbers of other lengths already in the storage don't
            // change the result.
            Assert.Equal(new[] { "1111", "2222" }, storage.GetAllCardNumbers().Where(n => n.Length == 4));

            storage.RemoveCardNumber("1111");
            Assert.DoesNotContain("1111", storage.GetAllCardNumbers());
            Assert.Contains("2222", storage.GetAllCardNumbers());
        }

        [Fact]
        public void SingleCardNumberIsReplacedByTheLastOne()
        {
            var storage = TestEnvironment.StartApp().CardNumberStorage;
            // The second call replaces the first rather than adding to it.
            storage.SetSingleCardNumber("3333");
            storage.SetSingleCardNumber("4444");
            Assert.Equal("4444", storage.GetSingleCardNumber());
        }

        [Fact]
        public void ConfigurationIsReadAndGivesPrintersForTheLprPort()
        {
            var config = TestEnvironment.StartApp(4711, "UsernameAndPassword").Configuration;
            // Port 4711 appears in the URI on 127.0.0.1. SingleTemporary and LPR port 16515 are
            // the values expected when the start doesn't set them.
            Assert.Equal("http://127.0.0.1:4711", config.ServerIppUri);
            Assert.Equal(LoginMode.UsernameAndPassword, config.LoginMode);
            Assert.Equal(CardNumberMode.SingleTemporary, config.CardNumberMode);
            Assert.Equal(16515, config.LprServerConfig.Port);

            config.Printers.Add(new PrinterConfiguration { QueueName = "Office", Driver = "Generic", Description = "Office printer" });
            var printer = config.GetPrintersForLprPort(1600).Single();
            Assert.True(printer.IsSame(Printer.ByUrlString("lpd://localhost:1600/Office")));
            Assert.Equal("Generic", printer.Driver);
        }

        [Fact]
        public void RemoteConfigurationOverridesOnlyWhatItHolds()
        {
            var config = TestEnvironment.StartApp(4712).Configuration;
            // The message holds only CardNumberMode and Printers. These replace the local values,
            // including the whole printer list, while LoginMode and ServerIppUri keep what the
            // start wrote.
            config.Update(new ClientConfigMessage
            {
                ConfigText = @"{ ""CardNumberMode"": ""MutiplePermanent"", ""Printers"": [ { ""QueueName"": ""Remote"" } ] }"
            });

            Assert.Equal(CardNumberMode.MutiplePermanent, config.CardNumberMode);
            Assert.Equal("Remote", config.Printers.Single().QueueName);
            Assert.Equal(LoginMode.KeyNumber, config.LoginMode);
            Assert.Equal("http://127.0.0.1:4712", config.ServerIppUri);
        }

        [Fact]
        public void MissingConfigurationFailsTheStartNamingThePath()
        {
            TestEnvironment.StartApp();
            // Once the file is gone from the working directory, the second Start must fail, and
            // its message must name the missing file.
            System.IO.File.Delete("config.json");
            var error = Assert.ThrowsAny<QuaveRen.Client.Core.Exceptions.QuaveRenClientException>(
                () => App.Current.Start(null));
            Assert.Contains("config.json", error.Message);
        }

        [Fact]
        public void RequiredPrinterWithoutDriverSourceFailsTheStart()
        {
            // A printer with a driver name but nothing to install it from fails the start with the
            // driver exception.
            Assert.Throws<QuaveRenClientPrinterDriverException>(() => TestEnvironment.StartApp(
                printers: @"[ { ""QueueName"": ""QuaveRen"", ""Driver"": ""Generic PostScript Printer"" } ]"));
        }

        [Theory]
        [InlineData("lpd://localhost:1515/QuaveRen", "lpd", 1515)]
        [InlineData("ipp://printhost/printers/Office", "ipp", 631)]
        public void PrinterIsParsedFromUrl(string url, string protocol, int port)
        {
            var printer = Printer.ByUrlString(url);
            // Same holds because one protocol object is shared per type name. The ipp URL gives no
            // port and gets 631, and the queue is the last path segment.
            Assert.Same(PrinterProtocol.ByTypeName(protocol), printer.Protocol);
            Assert.Equal(port, printer.Port);
            Assert.Equal(url.Split('/').Last(), printer.QueueName);
        }

        [Fact]
        public void OptionalByteIsNullOnlyAtTheEndOfTheStream()
        {
            // The stream holds one zero byte: the first read returns 0, not null, and only the
            // read at the end returns null.
            var stream = new BinaryStream(new MemoryStream(new byte[] { 0 }), Endianness.BigEndian);
            Assert.Equal((byte)0, stream.ReadOptionalByte());
            Assert.Null(stream.ReadOptionalByte());
        }

        [Theory]
        [InlineData("de", "No print jobs", "Keine Druckaufträge")]
        [InlineData("de", "Unknown text", "Unknown text")]
        [InlineData("en", "Cancel", "Cancel")]
        public void LocalizerTranslatesForItsCulture(string culture, string text, string expected)
        {
            // Unknown German texts pass through unchanged.
            Localizer.Culture = CultureInfo.GetCultureInfo(culture);
            Assert.Equal(expected, Localizer.Localize(text));
        }
    }
}
