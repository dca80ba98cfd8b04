using System.Text;
using prirotec.LKF;
using Xunit;

// The engine keeps the data path and the memory callback for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace prirotec.Tests
{
    /// <summary>
    /// Four stays: 1001 with an intensive-care department and a service, 1002 an outpatient
    /// same-day stay with an X05 that came in, 1003 with no department and no discharge (its info
    /// accepted by an X06), 1004 with no date and no main diagnosis; and additional lines.
    /// </summary>
    internal static class Data
    {
        internal const string Text =
@"K01|K901|2024
X01|K901|1001||20240110|0800|S|19500312||M|AT|AT|1020|90101|A|P||||E|20240118|1000|11|J
X02|K901|1001||20240110|001|IN01|20240110|0800||20240113|0900
X02|K901|1001||20240110|002|CH01|20240113|0900||20240118|1000
X03|K901|1001||20240110|I21.0|H|D
X04|K901|1001||20240110|AA010||J|1|20240111|1000
X06|K901|1001||20240110||WX001|
X01|K901|1002||20240205|0700|A|19740101||W|AT|AT|8010|60101|A|P||||E|20240205|1600|11|J
X02|K901|1002||20240205|001|GY01|20240205|0700||20240205|1600
X03|K901|1002||20240205|C50.9|H|D
X04|K901|1002||20240205|HB110||J|2|20240205|0900
X05|K901|1002||20240205|MELHB|HB110|2000|0|0|0|0|0|0|0|1500
X01|K901|1003||20240301|1400|S|20100505||W|AT|AT|6020|70101|A|P|||||||11|J
X03|K901|1003||20240301|J18.9|H|D
X06|K901|1003||20240301||HX001|noch stationaer
X01|K901|1004||2024XX01|1400|S|19700101||M|AT|AT|1100|90101|A|P||||T|20240305||11|J
K03|K901|2024|4
K08|K901|IN01|3
K08|K901|CH01|5
G01|K901
B01|K901
L01|K901
ZZ
";

        internal static ContextWithData Load(int modelljahr = 2024)
        {
            var context = new ContextWithData();
            context.AddBuffer(Encoding.UTF8.GetBytes(Text));
            context.Modelljahr = modelljahr;
            return context;
        }

        /// <summary>
        /// A stay built from the detached templates: admitted 20240110, discharged 20240118, one
        /// intensive-care department, one main diagnosis, one service.
        /// </summary>
        internal static Aufenthalt Stay()
        {
            var aufenthalt = new Aufenthalt("20240110", "19500312", "M", "20240118");
            aufenthalt.AddAbteilung(new Abteilung("IN01", ""));
            aufenthalt.AddDiagnose(new Diagnose("I21.0", true));
            aufenthalt.AddLeistung(new Leistung("AA010", "20240111", ""));
            return aufenthalt;
        }
    }
}
