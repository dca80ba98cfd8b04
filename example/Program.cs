// The library's example: loads a data file (by default sample.dat beside the program), checks
// and scores it with intensive care and statistics, prints each stay and the statistics' totals,
// and writes the scored data file to the path given on the command line.
using System;
using System.IO;
using prirotec.LKF;

if (args.Length < 1)
{
    Console.WriteLine("usage: example <output file> [<data file>]");
    return 1;
}
string input = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "sample.dat");

using (var context = new ContextWithData())
{
    context.LoadFile(input);
    context.Modelljahr = 2024;
    context.PlausCheck();
    context.Scoring(true, true);

    foreach (var aufenthalt in context.Aufenthalte)
    {
        var result = aufenthalt.Result;
        Console.WriteLine("{0}: group {1}, points {2}", aufenthalt.AUFNR, result?.GRUPPE ?? "-", result?.GESAMT ?? 0);
        foreach (var issue in aufenthalt.Issues)
            Console.WriteLine("  {0} {1}", issue.ErrorCode, issue.ErrorText);
        var intensive = context.IntContext.GetIntAufenthalt(aufenthalt);
        if (intensive != null)
            foreach (var abteilung in intensive.Abteilungen)
                Console.WriteLine("  intensive care {0} {1}: score {2}", abteilung.ABTPOS, abteilung.ABTFC, abteilung.Score);
    }

    var ka = context.StatContext.KA;
    Console.WriteLine("stays {0}, bed days {1}, discharges {2}, one-day stays {3}", ka.AUFGES, ka.BTGES, ka.ENTGES, ka.ETPGES);

    context.WriteDataFile(args[0]);
    Console.WriteLine("written: {0}", args[0]);
}
return 0;
