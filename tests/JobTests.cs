using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using IxriDor;
using Xunit;

namespace IxriDor.Tests
{
    /// <summary>
    /// The jobs of SendToPrinotra over HTTP, against the program that ./run test starts.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Climbs four folders from the test output folder to reach the log kept by the partner
        /// service.
        /// </summary>
        static readonly string PartnerLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/Jtyd/YdWebService/App_Data/received.log");

        public JobTests()
        {
            Dboper.NonQueryOperation("delete from hotel; delete from systeminfor; delete from rmtype; delete from resydfang; delete from account;"
                + "insert into hotel values ('2026-12-01'); insert into systeminfor values ('WEB_RmBeginDate', '-1'), ('WEB_DateNum', '2')");
            File.Delete(PartnerLog);
        }

        static string Get(string query)
        {
            try
            {
                return new WebClient().DownloadString("http://127.0.0.1:8080/Send.ashx?" + query);
            }
            catch (WebException ex)
            {
                // WebClient throws on any status other than success, so the status and body are
                // returned as "HTTP <code> <body>" instead.
                return "HTTP " + (int)((HttpWebResponse)ex.Response).StatusCode + " " + new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
            }
        }

        static string[] Received()
        {
            return File.Exists(PartnerLog) ? File.ReadAllLines(PartnerLog) : new string[0];
        }

        static string Prinotra(int register)
        {
            return Dboper.ExecuteScalar("select prinotra from resydfang where register = " + register).ToString();
        }

        [Fact]
        public void RmNumSendsAvailabilityOfEachRoomType()
        {
            // With no room types there is nothing to send, and the job answers -1.
            Assert.Equal("-1", Get("job=RmNum"));
            // TWIN has del = 1 and is left out. The KING booking from 12-01 to 12-03 takes the
            // nights of 12-01 and 12-02, so KING shows 4 - 1 = 3 on those days and 4 on 12-03.
            Dboper.NonQueryOperation("insert into rmtype values ('KING', 4, 0), ('SUITE', 2, 0), ('TWIN', 6, 1);"
                + "insert into resydfang values (1, 'C1', 'KING', '2026-12-01', '2026-12-03', 1, 0)");
            Assert.Equal("0", Get("job=RmNum"));
            string[] received = Received();
            Assert.Equal(2, received.Length);
            Assert.StartsWith("AnlizQuantityUpload ", received[0]);
            Assert.Contains("<rmtype>KING</rmtype><date>2026-12-01</date><quantity>3</quantity></Content>"
                + "<Content><rmtype>KING</rmtype><date>2026-12-02</date><quantity>3</quantity></Content>"
                + "<Content><rmtype>KING</rmtype><date>2026-12-03</date><quantity>4</quantity>", received[0]);
            Assert.Contains("<rmtype>SUITE</rmtype><date>2026-12-03</date><quantity>2</quantity>", received[1]);
        }

        [Fact]
        public void ResStatusMarksTheOrdersThePartnerEchoes()
        {
            // Orders 1 and 2 have sta 3 and are not yet marked 3, so they are sent and marked.
            // Order 3 has another sta and is untouched. Order 4 is already marked 3 and is not
            // sent again.
            Dboper.NonQueryOperation("insert into resydfang(register, cronum, sta, prinotra) values (1, 'C1', 3, 0), (2, 'C2', 3, 1), (3, 'C3', 1, 0), (4, 'C4', 3, 3)");
            Assert.Equal("0", Get("job=ResStatus&type=3"));
            Assert.Equal("3", Prinotra(1));
            Assert.Equal("3", Prinotra(2));
            Assert.Equal("0", Prinotra(3));
            string[] received = Received();
            Assert.Single(received);
            Assert.StartsWith("SetMsgType ", received[0]);
            Assert.DoesNotContain("C4", received[0]);
            // A second run finds nothing left to send, still answers 0, and adds no log line.
            Assert.Equal("0", Get("job=ResStatus&type=3"));
            Assert.Single(Received());
            // Raising the connection limit lets all 8 requests run at once. This checks that 20
            // rounds of concurrent runs each still answer 0.
            ServicePointManager.DefaultConnectionLimit = 8;
            string[] answers = new string[8];
            for (int round = 0; round < 20; round++)
            {
                Parallel.For(0, answers.Length, i => answers[i] = Get("job=ResStatus&type=3"));
                Assert.All(answers, answer => Assert.Equal("0", answer));
            }
        }

        [Fact]
        public void ResStatusEightSendsTheAmountThenMarksTheOrder()
        {
            // The amount is the sum of the order's account rows: 100.50 + 20 = 120.50.
            Dboper.NonQueryOperation("insert into resydfang(register, cronum, sta, prinotra) values (5, 'C5', 8, 3);"
                + "insert into account values (5, '2026-12-01', 100.50), (5, '2026-12-02', 20)");
            Assert.Equal("0", Get("job=ResStatus&type=8"));
            Assert.Equal("8", Prinotra(5));
            string[] received = Received();
            Assert.Equal(2, received.Length);
            Assert.StartsWith("SetMsgFinish ", received[0]);
            Assert.Contains("<register>5</register><cronum>C5</cronum><amount>120.50</amount>", received[1]);
        }

        [Fact]
        public void TransUpdateSendsTheAmountOfAKnownOrder()
        {
            Dboper.NonQueryOperation("insert into resydfang(register, cronum, sta) values (6, 'C6', 1); insert into account values (6, '2026-12-01', 10), (6, '2026-12-02', 5.25)");
            // With a date, only that day's account row counts, so the amount is 5.25 rather than
            // 15.25.
            Assert.Equal("0", Get("job=TransUpdate&register=6&date=2026-12-02"));
            Assert.Contains("<amount>5.25</amount>", Received()[0]);
            // An unknown register with no date answers -1 and sends nothing, so the log keeps its
            // one line.
            Assert.Equal("-1", Get("job=TransUpdate&register=99"));
            Assert.Single(Received());
            // A date that cannot be read gives a response containing "Web Service:" instead of a
            // number.
            Assert.Contains("Web Service:", Get("job=TransUpdate&register=6&date=not-a-date"));
            Assert.StartsWith("HTTP 400", Get("job=Nothing"));
        }
    }
}
