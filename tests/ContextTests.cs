/*
 * Runs one engine context against the Data fixture and checks the results. The tests cover
 * engine-wide settings, context properties read back as numbered context values, the import of
 * stays and their child lines, plausibility checking and scoring with their issue counts, the
 * error lists, and X06 lines that accept named issues. Most tests load the fixture through
 * Data.Load, which adds the text buffer before it sets Modelljahr. The expected counts and codes
 * follow from the four fixture stays 1001 to 1004, so editing Data.Text changes these assertions.
 */
using System.Linq;
using System.Text;
using prirotec.c;
using prirotec.LKF;
using prirotec.LKF.errors;
using Xunit;

namespace prirotec.Tests
{
    public class ContextTests
    {
        [Fact]
        public void TheEngineAnswersAndKeepsTheDataPath()
        {
            Assert.NotEmpty(Controller.Version);
            // DataPath is held by the engine for the whole process, not per context, which is why
            // Data.cs turns off parallel test runs.
            Controller.DataPath = "/tmp/lkf-daten";
            Assert.Equal("/tmp/lkf-daten", Controller.DataPath);
            // The other tests score with Modelljahr 2024, so 2024 must lie within the supported
            // bounds.
            Assert.InRange(2024u, Controller.ModelljahrMinimum, Controller.ModelljahrMaximum);
        }

        [Fact]
        public void ContextSettingsReachTheEngine()
        {
            using (var context = new ContextWithData())
            {
                context.ContextFlags = ContextFlag.QuickScore | ContextFlag.UTF8;
                // Only QuickScore reads back of the two flags set, so UTF8 is not kept in
                // ContextFlags.
                Assert.Equal(ContextFlag.QuickScore, context.ContextFlags);
                // Each setter is checked through the engine's numbered context values: 10 for the
                // flags, 11 for Modelljahr, and 12 to 14 for the billing year and period.
                Assert.Equal(0x40, context.CD.GetContextValue(10));
                context.Modelljahr = 2024;
                Assert.Equal(2024, context.CD.GetContextValue(11));
                // The metadata's year 2023 overrides the Modelljahr set just before. It stays in
                // place after the metadata object is disposed at the end of this block.
                using (var metaData = new LKFMetaData(2023))
                {
                    context.SetMetaData(metaData);
                }
                Assert.Equal(2023, context.Modelljahr);
                Assert.Equal(2023, context.CD.GetContextValue(11));
                context.Abrechnungsjahr = 2024;
                Assert.Equal(2024, context.Abrechnungsjahr);
                Assert.Equal(2024, context.CD.GetContextValue(12));
                // The period call sets the year to 2025, replacing the Abrechnungsjahr 2024 set
                // above. The expected 'Q' widens to its char code so that it compares with the int
                // values.
                context.SetAbrechnungsPeriode(2025, 2, 1, LKFContextPeriode.Quartal, 0);
                Assert.Equal(new[] { 2025, 'Q', 2 }, new[] { 12, 13, 14 }.Select(id => context.CD.GetContextValue(id)));
            }
        }

        [Fact]
        public void ScoringWithoutASupportedModelYearFailsWithAnErrorText()
        {
            // Data.Load(0) leaves Modelljahr at 0, outside the supported range.
            using (var context = Data.Load(0))
            {
                // A negative return whose error text names the year marks the failure, and context
                // value 2 stays 0 after both failed runs.
                Assert.True(context.Scoring(out string error) < 0);
                Assert.Contains("Modelljahr 0", error);
                context.Modelljahr = 2030;
                Assert.True(context.Scoring(out error) < 0);
                Assert.Contains("Modelljahr 2030", error);
                Assert.Equal(0, context.CD.GetContextValue(2));
                context.Modelljahr = 2024;
                // With a supported year, the same context scores, returns 3 and gives no error
                // text. This is the same number that context value 2 reads after scoring in
                // ChecksAndScoresEveryStayAndCountsTheIssues.
                Assert.Equal(3, context.Scoring(out error));
                Assert.Null(error);
            }
        }

        [Fact]
        public void LoadsEachX01WithItsChildLinesAsOneStay()
        {
            using (var context = Data.Load())
            {
                Assert.Equal(4u, context.AufenthaltCount);
                // Data.Text ends with a line break, so Split yields one empty trailing entry,
                // which the minus 1 removes, leaving 23 lines.
                Assert.Equal(Data.Text.Split('\n').Length - 1, context.CD.LastImportLineCount);
                Assert.Equal(0, context.CD.LastImportErrorCount);
                // The 8 additional lines are K01, K03, the two K08 lines, G01, B01, L01 and ZZ,
                // none of which belongs to a stay.
                Assert.Equal(8u, context.CD.AdditionalLines);
                var aufenthalt = context.GetAufenthalt(0);
                // Stay 1001 has two X02 lines, one X03, one X04 and one X06, giving these counts
                // in that order.
                Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { aufenthalt.AbteilungCount, aufenthalt.DiagnoseCount, aufenthalt.LeistungCount, aufenthalt.AkWarnCount });
                // Before scoring, GESAMT holds 1500, the last field of stay 1002's X05 line as
                // read in.
                Assert.Equal(1500, context.GetAufenthalt(1).Result.GESAMT);
                Assert.Equal(new[] { "1001", "1002", "1003", "1004" }, context.Aufenthalte.Select(a => a.AUFNR));
                // Index 4 is one past the last stay and yields null.
                Assert.Null(context.CD.GetAufenthalt(4));
            }
        }

        [Fact]
        public void AChildLineBeforeAnyStayIsAnImportError()
        {
            using (var context = new ContextWithData())
            {
                // The leading X03 has no X01 to attach to and is the one import error, yet it
                // still counts among the three lines read. The later X03 attaches to stay 2.
                var buffer = Encoding.ASCII.GetBytes("X03|K901|1||20240101|A00|H\r\nX01|K901|2||20240101\r\nX03|K901|2||20240101|A01|H\r\n");
                context.AddBuffer(buffer);
                Assert.Equal(3, context.CD.LastImportLineCount);
                Assert.Equal(buffer.Length, context.CD.LastImportCharCount);
                Assert.Equal(1, context.CD.LastImportErrorCount);
                Assert.Equal("A01", Assert.Single(context.Aufenthalte).GetDiagnose(0).DIAG);
            }
        }

        [Fact]
        public void ChecksAndScoresEveryStayAndCountsTheIssues()
        {
            using (var context = Data.Load())
            {
                Assert.Equal(1, context.PlausCheck(out string error));
                Assert.Contains("1 ", error);
                context.Scoring();
                // After scoring, two errors and two warnings stay open. The one info is accepted:
                // it is HX001 of stay 1003, which that stay's own X06 names.
                Assert.Equal(new uint[] { 2, 2, 0 }, new[] { context.ErrorCount, context.WarningCount, context.InfoCount });
                Assert.Equal(new uint[] { 0, 0, 1 }, new[] { context.AcceptedErrorCount, context.AcceptedWarningCount, context.AcceptedInfoCount });
                // Both errors belong to stay 1004, so only one stay has errors, while the two
                // warnings fall on two stays.
                Assert.Equal(1u, context.CD.AufenthaltErrorCount);
                Assert.Equal(2u, context.CD.AufenthaltWarningCount);
                Assert.Equal(3, context.CD.GetContextValue(2));
                // 7000 is the sum 5000 + 2000 + 0 of the SCGES values that
                // WritesTheDataAsReadWithTheResults reads back for stays 1001 to 1003.
                Assert.Equal(7000, context.CD.GetContextScoringValue(1));
                Assert.Equal(new[] { "0", "0", "2", "4" }, context.Aufenthalte.Select(a => a.C.PlausFlag));
            }
        }

        [Fact]
        public void TheAcceptAllFlagsAcceptEveryErrorAndWarning()
        {
            using (var context = Data.Load())
            {
                // Flags is an int, so the enum combination is cast. With both flags set, every
                // error and warning moves to the accepted counts.
                context.Flags = (int)(LKFContextFlags._AcceptAllErrors | LKFContextFlags._AcceptAllWarnings);
                Assert.Equal(0, context.PlausCheck(out _));
                Assert.Equal(0u, context.ErrorCount);
                Assert.Equal(new uint[] { 2, 2 }, new[] { context.AcceptedErrorCount, context.AcceptedWarningCount });
                // Stay 1004 reads 4 in the default run but reads 0 once its errors are accepted.
                Assert.Equal("0", context.GetAufenthalt(3).C.PlausFlag);
            }
        }

        [Fact]
        public void ErrorListsHoldTheIssuesThatTheFlagsSelect()
        {
            using (var context = Data.Load())
            {
                context.PlausCheck();
                // With a list selector and a field set, each entry yields values by field. The
                // first entry is EX001 of stay 1004, whose long field value is its malformed date.
                var errors = context.GetErrors(ContextErrorList.AllErrors, ContextErrorList.Standard);
                Assert.Equal(new[] { "EX001", "EX002" }, errors.Errors.Select(e => e.GetValueForErrorField(ContextErrorField.code)));
                Assert.Equal("1004", errors.Errors.First().GetValueForErrorField(ContextErrorField.aufnr));
                // GetValueForErrorField also takes the field as an int.
                Assert.Equal("2024XX01", errors.Errors.First().GetValueForErrorField((int)ContextErrorField.feldLang));
                Assert.Equal(2, context.GetErrors(ContextErrorList.AllWarnings).ErrorCount);
                // GetErrorStrings joins the chosen fields with a pipe, here the stay number and
                // code of the single info.
                Assert.Equal(new[] { "1003|HX001" }, context.GetErrorStrings(ContextErrorList.AllInfos, new[] { ContextErrorField.aufnr, ContextErrorField.code }).Errors);
                // All holds 5 entries: two errors, two warnings and one info, counting the
                // accepted info.
                Assert.Equal(5, context.GetErrorStrings(ContextErrorList.All, new[] { (int)ContextErrorField.code }).ErrorCount);

                // The detached stay from Data.Stay is copied into the context and checked. The
                // context then lists two entries under warningMBDS and one WI001 under
                // warningIntScor.
                Data.Stay().CopyTo(context).PlausCheck();
                Assert.Equal(2, context.GetErrors(ContextErrorFlags.warningMBDS, ContextErrorList.Standard).ErrorCount);
                // With a field array, each entry is a string array in field order, so index 0 is
                // the code.
                Assert.Equal("WI001", Assert.Single(context.GetErrors(ContextErrorFlags.warningIntScor, new[] { ContextErrorField.code }).Errors)[0]);
            }
        }

        [Fact]
        public void RawErrorsKeepTheirValues()
        {
            using (var context = Data.Load())
            {
                context.PlausCheck();
                // Selecting by flag alone gives raw errors. Index 1 is the code, ToString gives
                // the pipe-separated line, and GetValueForErrorField returns null for such
                // entries.
                var error = context.GetErrors(ContextErrorFlags.errorMBDS).Errors.First();
                Assert.Equal("EX001", error[1]);
                Assert.StartsWith("X01|EX001|K901|1004|2024XX01|", error.ToString());
                Assert.Null(error.GetValueForErrorField(ContextErrorField.code));
            }
        }

        [Fact]
        public void AnX06AcceptsTheIssueThatItNames()
        {
            using (var context = Data.Load())
            {
                context.PlausCheck();
                // AkWarnResult gathers the X06 lines: stays 0 and 2 (1001 and 1003) carry one
                // each. Only the HX001 line of 1003 hits an issue, so the WX001 line of 1001 is
                // the single line with no hit.
                var result = new AkWarnResult(context.CD);
                Assert.Equal(new uint[] { 0, 2 }, result.Aufenthalte.Select(a => a.Index));
                Assert.Equal(new uint[] { 0, 1 }, result.AllLines.Select(l => l.HitCount));
                Assert.Equal("X06|K901|1001||20240110||WX001|", Assert.Single(result.NoHitLines).Line);
            }
        }

        [Fact]
        public void AnX06WithAnotherValueAcceptsNothing()
        {
            using (var context = Data.Load())
            {
                var aufenthalt = context.GetAufenthalt(3);
                // This X06 names EX001 with the value 20240101, which differs from the flagged
                // 2024XX01, so it accepts nothing.
                aufenthalt.AddAkWarn("X06|K901|1004||2024XX01|20240101|EX001|");
                aufenthalt.PlausCheck(context);
                Assert.Equal(0u, aufenthalt.C.GetAkWarn(0).HitCount);
                Assert.Equal(0u, context.AcceptedErrorCount);
                // Once its value matches the flagged 2024XX01, the second X06 hits and moves one
                // error to the accepted count, while PlausFlag still reads 4.
                aufenthalt.AddAkWarn("X06|K901|1004||2024XX01|2024XX01|EX001|");
                aufenthalt.PlausCheck();
                Assert.Equal(1u, aufenthalt.C.GetAkWarn(1).HitCount);
                Assert.Equal(1u, context.AcceptedErrorCount);
                Assert.Equal("4", aufenthalt.C.PlausFlag);
            }
        }
    }
}
