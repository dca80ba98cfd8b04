/*
 * Scores the Data fixture and reads the result objects. These are intensive-care results per stay,
 * statistics rows for the whole context, the K, G, B and L lines split out of the input, and the
 * data, error and CSV files the context writes. The two Scoring flags choose which result object
 * is built, and the other stays null. Expected values come from the fixture's dates and fields.
 * One test rewrites two admission dates to move stays into the previous year.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using prirotec.c;
using prirotec.LKF;
using Xunit;

namespace prirotec.Tests
{
    public class ResultTests
    {
        [Fact]
        public void IntensiveCareResultsAreGroupedByStay()
        {
            using (var context = Data.Load())
            {
                // The first flag builds IntContext only, so StatContext stays null.
                context.Scoring(true, false);
                Assert.Null(context.StatContext);
                var intensive = context.IntContext.GetIntAufenthalt(context.GetAufenthalt(0));
                var abteilung = Assert.Single(intensive.Abteilungen);
                Assert.Equal("IN01", abteilung.ABTFC);
                Assert.Equal(73 + 5 * 3, abteilung.Score);
                // The department is found by its X02 number 001, and the lookup returns the same
                // object.
                Assert.Same(abteilung, intensive.GetIntAbteilung("001"));
                // Stay 1002 has no intensive-care department and gets no entry.
                Assert.Null(context.IntContext.GetIntAufenthalt(context.GetAufenthalt(1)));
            }
        }

        [Fact]
        public void StatisticsRowsAreComputedFromTheStays()
        {
            using (var context = Data.Load())
            {
                context.Scoring(false, true);
                Assert.Null(context.IntContext);
                var ka = context.StatContext.KA;
                // BTGES 8 matches stay 1001's days from 20240110 to 20240118.
                Assert.Equal(new[] { 8, 4, 3, 1, 2 }, new[] { ka.BTGES, ka.AUFGES, ka.ENTGES, ka.VERSTGES, ka.ETPGES });
                Assert.Equal(new[] { 0, 1, 0 }, new[] { ka.VVVGES, ka.AJVGES, ka.GPPATGES });
                Assert.Equal(new[] { 1, 0, 0, 1 }, new[] { ka.ambChemo, ka.ambPsych, ka.ambZAE, ka.ambTKL });
                var altersgruppen = context.StatContext.Altersgruppen;
                Assert.Equal(new[] { "0-17", "18-44", "45-64", "65-79", "80+" }, altersgruppen.Select(a => a.Name));
                // Group 3 (65-79) holds 1001, born 1950, with its 8 days.
                Assert.Equal(new[] { 1, 1, 8 }, new[] { altersgruppen[0].Male, altersgruppen[0].Female, altersgruppen[3].Belagstage });
                Assert.Equal(2, context.StatContext.Bundeslaender.Single(b => b.Name == "1").CountAufenthalte);
                // The keys come back in alphabetic order rather than the input order IN01, CH01,
                // GY01.
                Assert.Equal(new[] { "CH01", "GY01", "IN01" }, context.StatContext.Abteilungen.Keys);
                // IN01 runs from 20240110 to 20240113 in the first X02 line of 1001, giving 3
                // days.
                Assert.Equal(3, context.StatContext.Abteilungen["IN01"].BT);
                Assert.NotNull(context.CD.NeoPaed());
            }
            using (var context = new ContextForStat())
            {
                // 1001 admitted in 2023 and discharged in 2024; 1003 admitted in 2023 and not discharged.
                context.AddBuffer(Encoding.UTF8.GetBytes(Data.Text.Replace("20240110", "20231220").Replace("20240301", "20231201")));
                // Replace also rewrites the IN01 start in the X02 line of 1001, which the IN01 row
                // checked below reflects.
                context.Abrechnungsjahr = 2024;
                context.Scoring(false, true);
                var ka = context.StatContext.KA;
                Assert.Equal(new[] { 2, 2, 1, 1 }, new[] { ka.AUFGES, ka.VVVGES, ka.AJVGES, ka.GPPATGES });
                var intensive = context.StatContext.Abteilungen["IN01"];
                Assert.Equal(new[] { 1, 0 }, new[] { intensive.VVV, intensive.GPPAT });
            }
        }

        [Fact]
        public void ARegionShowsItsOwnOutpatientCount()
        {
            using (var context = Data.Load())
            {
                context.Scoring(false, true);
                // Region 8 holds the outpatient stay 1002, while region 1 holds 1001 and 1004 and
                // has no outpatient stay.
                Assert.Equal(1, context.StatContext.Bundeslaender.Single(b => b.Name == "8").CountAmbulant);
                Assert.Equal(0, context.StatContext.Bundeslaender.Single(b => b.Name == "1").CountAmbulant);
            }
        }

        [Fact]
        public void AdditionalLinesAreSortedByTypeAndNumber()
        {
            using (var context = Data.Load())
            {
                var lines = context.GetKALines();
                Assert.Equal(new[] { "K01|K901|2024" }, lines.PrefixLines);
                // Field 3 of K03|K901|2024|4 is the 4.
                Assert.Equal("4", lines.KASKORE.K03.First[3]);
                // The two K08 lines keep their input order.
                Assert.Equal(new[] { "IN01", "CH01" }, lines.KASKORE.K08.K08Lines.Select(l => l[2]));
                Assert.Equal(new[] { "K03|K901|2024|4", "K08|K901|IN01|3", "K08|K901|CH01|5", "G01|K901", "B01|K901", "L01|K901", "ZZ" }, lines.SuffixLines);
                Assert.Equal(new[] { 1, 1, 1 }, new[] { lines.GG.LineCount, lines.Bericht.LineCount, lines.Stamm.LineCount });
                // ZZ matches none of the named groups and lands in Other.
                Assert.Equal("ZZ", Assert.Single(lines.Other.All).Line);
            }
        }

        [Fact]
        public void WritesTheDataAsReadWithTheResults()
        {
            var input = Path.GetTempFileName();
            var output = Path.GetTempFileName();
            File.WriteAllText(input, Data.Text);
            using (var context = new ContextWithData())
            {
                context.LoadFile(input);
                context.WriteDataFile(output);
                // Before scoring, the written file equals the input line for line.
                Assert.Equal(File.ReadAllLines(input), File.ReadAllLines(output));

                context.Modelljahr = 2024;
                context.Scoring();
                // Scoring adds an X05 result line for 1001 and changes the last X05 field of 1002
                // from 1500 to 2000, which counts as that stay's one difference.
                Assert.Contains("X05|K901|1001||20240110|MELAA|AA010|1000|1600|0|0|0|2400|0|0|5000", context.Lines);
                context.WriteFile(LKFContextFileType.Data, output);
                Assert.Contains("X05|K901|1002||20240205|MELHB|HB110|2000|0|0|0|0|0|0|0|2000", File.ReadAllLines(output));
                Assert.Equal(1, context.GetAufenthalt(1).C.Differences);
                Assert.True(context.GetAufenthalt(1).C.TK);

                using (var stream = new MemoryStream())
                {
                    // The writer is disposed before ToArray so that its buffered text is flushed;
                    // ToArray still works on the closed MemoryStream.
                    using (var writer = new StreamWriter(stream))
                    {
                        context.WriteFile(LKFContextFileType.Errors, writer);
                    }
                    var errors = Encoding.UTF8.GetString(stream.ToArray()).Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
                    Assert.Equal(new[] { "WX001", "HX001", "EX001", "EX002", "WX001" }, errors.Select(e => e.Split('|')[1]));
                }
                context.WriteCSVFile(new[] { (int)LKFAufenthaltScorField.AUFNR, (int)LKFAufenthaltScorField.Gruppe, (int)LKFAufenthaltScorField.SCGES }, output);
                // The CSV uses semicolons and the chosen field order, and stay 1004 has no group
                // and no score, leaving empty fields.
                Assert.Equal(new[] { "1001;MELAA;5000", "1002;MELHB;2000", "1003;HDGJ18;0", "1004;;" }, File.ReadAllLines(output));
            }
        }
    }
}
