/*
 * These xUnit tests fix the exact SQL fragment strings that UsSQLCharTools builds for search
 * conditions, and the output of the character filters and string extensions. Each fragment starts
 * with its joiner, " AND " by default or " OR ", and wraps the column name in square brackets
 * (backticks for MySQL). Empty input gives an empty string unless forceCreate is set.
 */
using System.Collections.Generic;
using Xunit;

namespace RallaNex.BrateBex.Tests
{
    public class SqlToolsTests
    {
        /// <summary>
        /// Equal and the comparison operators put the value in quotes after the symbol. Like wraps
        /// it in % signs and adds a trailing space. In splits "a,b" at the comma and quotes each
        /// part.
        /// </summary>
        [Theory]
        [InlineData(UsSQLCharOType.Equal, "v", " AND [K]='v'")]
        [InlineData(UsSQLCharOType.Like, "v", " AND [K] LIKE '%v%' ")]
        [InlineData(UsSQLCharOType.In, "a,b", " AND [K] IN ('a','b')")]
        [InlineData(UsSQLCharOType.NotEqual, "v", " AND [K]!='v'")]
        [InlineData(UsSQLCharOType.Greater, "v", " AND [K]>'v'")]
        [InlineData(UsSQLCharOType.GreaterEqual, "v", " AND [K]>='v'")]
        [InlineData(UsSQLCharOType.Less, "v", " AND [K]<'v'")]
        [InlineData(UsSQLCharOType.LessEqual, "v", " AND [K]<='v'")]
        public void SearchJoinBuildsEachOperator(UsSQLCharOType type, string value, string sql)
        {
            Assert.Equal(sql, UsSQLCharTools.UsSQLSearchJoin("K", value, type));
        }

        [Fact]
        public void SearchJoinJoinsWithOrFiltersBadCharactersAndSkipsEmptyValues()
        {
            Assert.Equal(" OR [K]='v'", UsSQLCharTools.UsSQLSearchJoin("K", "v", LType: UsSQLCharLType.Or));
            // The default filtering strips quote, %, ;, _, brackets and comma, so "v'%;_[],"
            // reduces to "v".
            Assert.Equal(" AND [K]='v'", UsSQLCharTools.UsSQLSearchJoin("K", "v'%;_[],"));
            // With filtering off, the value goes in exactly as given, quote included.
            Assert.Equal(" AND [K]='v''", UsSQLCharTools.UsSQLSearchJoin("K", "v'", isReplaceBadChar: false));
            // An empty column name or an empty value gives no clause.
            Assert.Equal("", UsSQLCharTools.UsSQLSearchJoin("", "v"));
            Assert.Equal("", UsSQLCharTools.UsSQLSearchJoin("K", ""));
            // A value that becomes empty after filtering also gives no clause.
            Assert.Equal("", UsSQLCharTools.UsSQLSearchJoin("K", "'%"));
            // forceCreate emits the clause even for an empty value.
            Assert.Equal(" AND [K]=''", UsSQLCharTools.UsSQLSearchJoin("K", "", forceCreate: true));
        }

        [Fact]
        public void SkyDidTurnsAValueWithAtIntoIn()
        {
            // A value containing '@' becomes an IN list split at commas, and a plain value becomes
            // an equality test.
            Assert.Equal(" AND [K] IN ('a@1','b@2')", UsSQLCharTools.UsSQLSearchJoinSkyDID("K", "a@1,b@2"));
            Assert.Equal(" AND [K]='a1'", UsSQLCharTools.UsSQLSearchJoinSkyDID("K", "a1"));
            Assert.Equal("", UsSQLCharTools.UsSQLSearchJoinSkyDID("K", ""));
        }

        [Theory]
        [InlineData(UsSQLDateFormat.F112, " AND ([T] BETWEEN CONVERT (DATETIME, '20240101',112) AND CONVERT (DATETIME, '20240201',112) )")]
        [InlineData(UsSQLDateFormat.F23, " AND ([T] BETWEEN CONVERT (DATETIME, '2024-01-01') AND CONVERT (DATETIME, '2024-02-01') )")]
        [InlineData(UsSQLDateFormat.F12, " AND ([T] BETWEEN CONVERT (DATETIME, '2024-01-01',12) AND CONVERT (DATETIME, '2024-02-01',12) )")]
        [InlineData(UsSQLDateFormat.F8, " AND ([T] BETWEEN CONVERT (DATETIME, '2024-01-01',8) AND CONVERT (DATETIME, '2024-02-01',8) )")]
        public void DateRangeConvertsBothEndsForSqlServer(UsSQLDateFormat format, string sql)
        {
            // The two dates are split at "至". F23 adds no style number to CONVERT, while the other
            // formats append theirs. F112 also drops the dashes, for example 2024-01-01 becomes
            // 20240101.
            Assert.Equal(sql, UsSQLCharTools.UsSQLSearchJoin_Date("T", "2024-01-01至2024-02-01", format));
        }

        [Fact]
        public void ForceCreateWithAnEmptyDateGivesTheDefaultRange()
        {
            // An empty date with forceCreate falls back to the range 1980-01-01 to 2100-12-31.
            Assert.Equal(" AND ([T] BETWEEN CONVERT (DATETIME, '1980-01-01') AND CONVERT (DATETIME, '2100-12-31') )",
                UsSQLCharTools.UsSQLSearchJoin_Date("T", "", UsSQLDateFormat.F23, forceCreate: true));
            // Leaving out the format gives the 112 style, so F112 is the default.
            Assert.Equal(" AND ([T] BETWEEN CONVERT (DATETIME, '19800101',112) AND CONVERT (DATETIME, '21001231',112) )",
                UsSQLCharTools.UsSQLSearchJoin_Date("T", "", forceCreate: true));
            Assert.Equal("", UsSQLCharTools.UsSQLSearchJoin_Date("T", ""));
        }

        [Fact]
        public void DateRangeForMySqlAndForValuesThatAreNoRange()
        {
            // The MySQL form uses backticks and bare yyyyMMdd literals without CONVERT.
            Assert.Equal(" OR (`T` BETWEEN '20240101' AND '20240201' )",
                UsSQLCharTools.UsSQLSearchJoin_Date_MySQL("T", "2024-01-01至2024-02-01", LType: UsSQLCharLType.Or));
            // A single date without the separator is not treated as a range and yields nothing.
            Assert.Equal("", UsSQLCharTools.UsSQLSearchJoin_Date("T", "2024-01-01"));
            Assert.Equal("", UsSQLCharTools.UsSQLSearchJoin_Date("", "2024-01-01至2024-02-01"));
        }

        [Fact]
        public void ScoreComparesWithTheNamedOperator()
        {
            // Both lowercase "gt" and uppercase "LEQ" are accepted as operator names. The value
            // stays unquoted unless isString is true.
            Assert.Equal(" AND ([S]>5 )", UsSQLCharTools.UsSQLSearchJoin_Score("S", "5", "gt"));
            Assert.Equal(" OR ([S]<='5' )", UsSQLCharTools.UsSQLSearchJoin_Score("S", "5", "LEQ", UsSQLCharLType.Or, isString: true));
            // An empty operator name or an empty value yields nothing.
            Assert.Equal("", UsSQLCharTools.UsSQLSearchJoin_Score("S", "5", ""));
            Assert.Equal("", UsSQLCharTools.UsSQLSearchJoin_Score("S", "", ">"));
        }

        [Fact]
        public void MulLikeJoinsEveryColumn()
        {
            // The value is filtered first ("x%" becomes "x"), then each column gets a LIKE test,
            // joined by OR inside parentheses.
            Assert.Equal(" AND ( [a] LIKE '%x%'  OR  [b] LIKE '%x%' ) ",
                UsSQLCharTools.UsSQLSearchJoin_MulLike(new List<string> { "a", "b" }, "x%"));
            Assert.Equal("", UsSQLCharTools.UsSQLSearchJoin_MulLike(new List<string>(), "x"));
            // A value that filters to empty gives no clause, even when columns are given.
            Assert.Equal("", UsSQLCharTools.UsSQLSearchJoin_MulLike(new List<string> { "a" }, "%"));
        }

        [Fact]
        public void CharacterFiltersRemoveWhatEachNames()
        {
            // UsSearchBadChar trims the ends and removes %, brackets, _, both quote forms, ; and
            // comma.
            Assert.Equal("ab", UsSQLCharMethod.UsSearchBadChar(" a%[]_‘';,b "));
            // Passing true keeps commas, which an IN list needs.
            Assert.Equal("a,b", UsSQLCharMethod.UsSearchBadChar("a,b'", true));
            // The Basic filter keeps ; and comma but drops the backtick and quote.
            Assert.Equal("a;,b", UsSQLCharMethod.UsSearchBadCharBasic("a;,`b'"));
            Assert.Equal("a;b", UsSQLCharMethod.UsSearchBadCharHTML("a;^b'"));
            // HTMLV2 turns <, >, % and [ into entities and drops the quote.
            Assert.Equal("&lt;b&gt;&#x25;&#x5B;x", UsSQLCharMethod.UsSearchBadCharHTMLV2("<b>%[x'"));
            // The test expects "<'" back unchanged, so the encoding above does not apply to every
            // input.
            Assert.Equal("<'", UsSQLCharMethod.UsSearchBadCharHTMLV2("<'"));
            // A null input gives an empty string rather than null.
            Assert.Equal("", UsSQLCharMethod.UsSearchBadChar(null));
        }

        [Fact]
        public void SearchBadExtensionsFilterAndConvert()
        {
            Assert.Equal("ab", "a,'b".UsSQLSearchBadCharV2());
            Assert.Equal("a,b", "a,'b".UsSQLSearchBadCharV2_In());
            Assert.Equal("ab", "a^b".UsSearchBadCharHTML());
            Assert.Equal("12", "12".UsExtParaToInt());
            // A value that is not an integer becomes "0".
            Assert.Equal("0", "12x".UsExtParaToInt());
            Assert.Equal("1.5", "1.5".UsExtParaToToSingle());
            // The parsed date comes back as month-first text with a midnight time.
            Assert.Equal("01/02/2024 00:00:00", "2024-01-02".UsExtParaToDateTime());
        }
    }
}
