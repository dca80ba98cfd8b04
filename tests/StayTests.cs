/*
 * Tests for building, editing, checking, scoring and copying one stay. Most tests start from
 * Data.Stay(), a four-line stay whose key fields are K901, 1234 and 20240110. Some run the
 * plausibility check and scoring together through Execute, with or without a Context, and then
 * read issues, the X05 result line and the C summary. Data.Load and ContextWithData are disposed
 * through using blocks.
 */
using System.Linq;
using prirotec.LKF;
using Xunit;

namespace prirotec.Tests
{
    public class StayTests
    {
        [Fact]
        public void BuildsAStayFromTemplatesWithItsKeyInEveryLine()
        {
            var aufenthalt = Data.Stay();
            Assert.Equal(new[] {
                "X01|K901|1234||20240110|1200|S|19500312||M|AT|AT|1020|90101|A|P||||E|20240118|1200|11|J",
                "X02|K901|1234||20240110|001|IN01|20240110",
                "X03|K901|1234||20240110|I21.0|H|D",
                "X04|K901|1234||20240110|AA010||J|1|20240111|1200||K900" }, aufenthalt.Lines);

            // The added diagnosis gets index 1 because the template diagnosis is already at 0, so
            // index 2 is empty.
            var nebendiagnose = aufenthalt.AddDiagnose(new Diagnose("E11.9", false));
            Assert.Same(nebendiagnose, aufenthalt.GetDiagnose(1));
            Assert.Null(aufenthalt.GetDiagnose(2));
            Assert.True(aufenthalt.DeleteDiagnose(0));
            // After index 0 is deleted, the remaining diagnosis moves to index 0, so index 1 is
            // now out of range and the delete returns false.
            Assert.False(aufenthalt.DeleteDiagnose(1));
            Assert.Equal("E11.9", aufenthalt.GetDiagnose(0).DIAG);

            var akwarn = aufenthalt.AddAkWarn();
            akwarn.ErrorCode = "WI001";
            aufenthalt.AddAkWarn(akwarn);
            // The instance returned by AddAkWarn() shows the later ErrorCode change in its line
            // but has empty key fields. Adding the same instance again appends a second X06 line
            // that carries the stay's key.
            Assert.Equal(new[] { "X06||||||WI001", "X06|K901|1234||20240110||WI001" }, aufenthalt.Lines.Skip(4));
            // Department positions are three-digit and count from one, so a second department gets
            // 002.
            Assert.Equal("002", aufenthalt.AddAbteilung(new Abteilung("CH01", "20240112")).ABTPOS);

            var eingelesen = new Aufenthalt("X01|K901|1234|B|20240101|1200");
            eingelesen.AddDiagnose(new Diagnose("E11.9", false));
            // A stay parsed from a line keeps its fourth key field, here B, in every line it adds.
            // A diagnosis built with false is written with Z, where the template's diagnosis
            // carries H.
            Assert.Equal("X03|K901|1234|B|20240101|E11.9|Z|D", eingelesen.Lines.Last());
        }

        [Fact]
        public void ALineIsRebuiltWithItsOwnFieldsOnly()
        {
            Assert.Equal("X01|K901|1234|B|20240101|1200|S", new Aufenthalt("X01|K901|1234|B|20240101|1200|S").Line.Line);
            // The line always starts with X01 whatever the input record type is, and none of an
            // X02 line's fields appear in it.
            Assert.Equal("X01", new Aufenthalt("X02|K901|1234").Line.Line);
        }

        [Fact]
        public void ChecksAndScoresOneStayThroughTheContext()
        {
            var context = new Context { Modelljahr = 2024 };
            var aufenthalt = Data.Stay();
            aufenthalt.GetAbteilung(0).AUFNRFUCO = "2001";
            context.Execute(aufenthalt);

            var warning = Assert.Single(aufenthalt.Issues);
            Assert.Equal(warning.ErrorCode, Assert.Single(aufenthalt.Warnings).ErrorCode);
            Assert.Empty(aufenthalt.Errors);
            Assert.Empty(aufenthalt.Infos);
            Assert.Equal("WI001", warning.ErrorCode);
            Assert.Equal(ErrorFacility.Int, warning.ErrorFacility);
            Assert.Equal("IN01", warning.ABTFC);
            Assert.Equal("X02", warning.Satzart);
            Assert.Equal(new[] { "001", "2001" }, new[] { warning.ChildIdent, warning.FucoAufNr });
            Assert.True(warning.Akzeptierbar);
            Assert.NotEmpty(warning.Massnahme);

            // The three nonzero point fields add up to the total: 1000 + 1600 + 6400 = 9000. LP
            // below is 1000 + 1600 = 2600.
            Assert.Equal("X05|K901|1234||20240110|MELAA|AA010|1000|1600|0|0|0|6400|0|0|9000", aufenthalt.ResultLine.Line);
            Assert.Equal("MELAA", aufenthalt.Result.GRUPPE);
            Assert.Equal(6400, aufenthalt.Result.INTZU);
            var abteilung = aufenthalt.GetAbteilung(0);
            Assert.Equal(2600, abteilung.Scoring.LP);
            Assert.Equal(6400, abteilung.Scoring.KP);
            Assert.Equal(8, abteilung.ABTBD);
            var leistung = aufenthalt.GetLeistung(0);
            Assert.Equal("MELAA", leistung.MELLDFGruppe);
            Assert.Equal("AA010", leistung.MELLDFKnoten);
            Assert.Equal("J", leistung.MELLDFRelevant);
            Assert.Equal(1000, leistung.MELLDFPunkte);
            Assert.Equal("001", leistung.MELPOS);

            var c = aufenthalt.C;
            Assert.Equal("2", c.PlausFlag);
            Assert.Equal("K901", c.KANR);
            Assert.Equal("AA010", c.KNOTEN);
            Assert.Equal("9000", c.GesamtPunkte);
            Assert.False(c.TK);
            // 73 follows from birth date 19500312 and admission 20240110, because the birthday has
            // not come yet in that year.
            Assert.Equal(new[] { 8, 73, 1, 10 }, new[] { c.GESBD, c.Alter, c.BDU, c.BDO });
            // 5.5 is the mean of BDU 1 and BDO 10.
            Assert.Equal(5.5, c.BDMW);
            Assert.Equal(new uint[] { 1, 0, 1, 1, 1 }, new[] { c.HDiagCount, c.ZDiagCount, c.MELCount, c.IntensivCount, c.SubgruppeCount });
            Assert.Equal("IN01", c.GetSubgruppe(0).KNOTEN);
            Assert.Equal(9000, c.GetSubgruppe(0).Punkte);
            Assert.Equal((sbyte)'H', c.FirstMeldeDiag.TypeId);
            Assert.Null(c.FirstMeldeDiag.NextMeldeDiag);
            Assert.False(c.IsOptimizable);
            Assert.Equal(0, c.Differences);
            // Five is the four template lines plus the X05 result line.
            Assert.Equal(5, c.OutputLineCount);
            Assert.Null(c.GetAbteilung(1));
            c.Select = true;
            Assert.True(c.Select);
        }

        [Fact]
        public void OtherDataGiveOtherResultsAlsoWithoutAContext()
        {
            var context = new Context { Modelljahr = 2024 };
            var aufenthalt = new Aufenthalt("20240301", "20000101", "W", "20240304");
            aufenthalt.AddAbteilung(new Abteilung("CH01", ""));
            aufenthalt.AddDiagnose(new Diagnose("J18.9", true));
            // PlausCheck and Scoring can run separately, and here they run without Execute. A main
            // diagnosis (true) with no services gives a clean check with flag 0.
            aufenthalt.PlausCheck(context);
            Assert.Empty(aufenthalt.Issues);
            Assert.Equal("0", aufenthalt.C.PlausFlag);
            aufenthalt.Scoring();
            Assert.Equal("HDGJ18", aufenthalt.Result.GRUPPE);
            Assert.Equal(600, aufenthalt.Result.GESAMT);

            aufenthalt.AddLeistung(new Leistung("AB020", "20240302", ""));
            aufenthalt.AddLeistung(new Leistung("AB030", "20240302", "")).MELANZ = "3";
            // Execute() with no context runs the check and scoring again, so the two added
            // services move the group from HDGJ18 to MELAB.
            aufenthalt.Execute();
            Assert.Equal("MELAB", aufenthalt.Result.GRUPPE);
            Assert.Equal(4600, aufenthalt.Result.GESAMT);
            Assert.True(aufenthalt.C.IsOptimizable);
            Assert.Equal("N", aufenthalt.GetLeistung(1).MELLDFRelevant);
        }

        [Fact]
        public void AStayWithNoMainDiagnosisHasAnErrorAndNoResult()
        {
            var context = new Context { Modelljahr = 2024 };
            var aufenthalt = new Aufenthalt("20240301", "20000101", "W", "20240304");
            aufenthalt.AddAbteilung(new Abteilung("CH01", ""));
            aufenthalt.AddDiagnose(new Diagnose("J18.9", false));
            // The only diagnosis is built with false, so the stay has no main diagnosis. It gets
            // error EX002, flag 4 and no result or subgroups.
            aufenthalt.Execute(context);
            Assert.Equal("EX002", Assert.Single(aufenthalt.Errors).ErrorCode);
            Assert.Equal("4", aufenthalt.C.PlausFlag);
            Assert.Null(aufenthalt.Result);
            Assert.Equal(0u, aufenthalt.C.SubgruppeCount);
            Assert.Null(aufenthalt.C.FirstMeldeDiag);
        }

        [Fact]
        public void AnEditedStayIsSyncedWithItsNewKeyAndScoredAgain()
        {
            var context = new Context { Modelljahr = 2024 };
            var aufenthalt = Data.Stay();
            aufenthalt.Execute(context);
            Assert.Equal(9000, aufenthalt.Result.GESAMT);

            aufenthalt.AUFNR = "999";
            aufenthalt.ENTDAT = "20240113";
            aufenthalt.Execute(context);
            Assert.All(aufenthalt.Lines, line => Assert.Equal("999", line.Split('|')[2]));
            // A discharge on 20240113 gives 1000 + 600 + 2400 = 4000. The second field changes
            // with the new key, from 1234 to 999.
            Assert.Equal("X05|K901|999||20240110|MELAA|AA010|1000|600|0|0|0|2400|0|0|4000", aufenthalt.ResultLine.Line);
            Assert.Equal(4000, aufenthalt.Result.GESAMT);

            aufenthalt.GebDat = "x";
            aufenthalt.Execute(context);
            // After GebDat is set to x, running Execute again leaves no result line, so the
            // earlier result does not survive a failed run.
            Assert.Null(aufenthalt.ResultLine);
        }

        [Fact]
        public void CopiesAStayIntoAnotherContext()
        {
            using (var source = Data.Load())
            using (var target = new ContextWithData())
            {
                var aufenthalt = source.GetAufenthalt(0);
                // AddCopy returns the copy, and it has the same lines as the stay in the source
                // context.
                var copy = target.AddCopy(aufenthalt);
                Assert.Equal(aufenthalt.Lines, copy.Lines);
                Data.Stay().CopyTo(target);
                // The target lists both copies in the order they were added.
                Assert.Equal(new[] { "1001", "1234" }, target.Aufenthalte.Select(a => a.AUFNR));
                // The source's first stay still reports one AkWarn after it has been copied.
                Assert.Equal(1u, source.GetAufenthalt(0).C.AkWarnCount);
            }
        }
    }
}
