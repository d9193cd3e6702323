/*
 * Checks NumericParser.Parse on id lists: commas and ranges expand, a bad expression gives
 * FormatException and a foreign symbol gives ArgumentException.
 */
using System;
using Xunit;

namespace Oblador.MViewer.Tests
{
    public class NumericParserTests
    {
        [Fact]
        public void ListsAndRangesAreExpanded()
        {
            // Spaces after commas are optional, and 10-12 includes both ends.
            Assert.Equal(new[] { 2, 4, 10, 11, 12 }, NumericParser.Parse("2, 4,10-12"));
        }

        [Theory]
        [InlineData("-5")]
        [InlineData("300")]
        public void BadExpressionsEndInFormatException(string ids)
        {
            // Only the start of the message is fixed.
            Assert.StartsWith(LangVisualizer.messageInadmissibleExpression, Assert.Throws<FormatException>(() => NumericParser.Parse(ids)).Message);
        }

        [Fact]
        public void OtherSymbolsEndInArgumentException()
        {
            Assert.Equal(LangVisualizer.messageInadmissibleSymbols, Assert.Throws<ArgumentException>(() => NumericParser.Parse("1, 2.5")).Message);
        }
    }
}
