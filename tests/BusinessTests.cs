/*
 * Seeds tables with raw SQL through Dboper, then checks what Business reads and writes: room
 * types, the hotel and room dates, and marking of orders. The assembly attribute turns off
 * parallel runs for every test class, since they all empty and refill the same shared tables.
 */
using System.Data;
using IxriDor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxriDor.Tests
{
    public class BusinessTests
    {
        Business bf = new Business();

        [Fact]
        public void RoomTypesLeaveOutDeletedOnes()
        {
            // XR has del = 1 and must be left out. DR before SR shows the rows come back ordered
            // by code, not by insert order.
            Dboper.NonQueryOperation("delete from rmtype; insert into rmtype(code, quan, del) values ('SR', 5, 0), ('DR', 3, 0), ('XR', 2, 1)");
            DataTable dt = bf.GetRmtype();
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("DR", dt.Rows[0][0].ToString());
            Assert.Equal("SR", dt.Rows[1][0].ToString());
        }

        [Fact]
        public void DatesFollowHotelDateAndSettings()
        {
            Dboper.NonQueryOperation("delete from hotel; delete from systeminfor");
            Assert.Null(bf.GetHotelDate());
            Dboper.NonQueryOperation("insert into hotel values ('2026-12-01')");
            Assert.Equal("2026-12-01", bf.GetHotelDate());
            // With no WEB_DateNum row the end date equals the hotel date.
            Assert.Equal("2026-12-01", bf.GetRmEnddate());
            Dboper.NonQueryOperation("insert into systeminfor values ('WEB_RmBeginDate', '-1'), ('WEB_DateNum', '30')");
            // A begin date of -1 means the hotel date, and 30 days from 2026-12-01 gives
            // 2026-12-31.
            Assert.Equal("2026-12-01", bf.GetRmBegindate());
            Assert.Equal("2026-12-31", bf.GetRmEnddate());
            Dboper.NonQueryOperation("update systeminfor set value = '2027-01-10' where code = 'WEB_RmBeginDate'");
            // An explicit begin date replaces the hotel date, and the end moves with it to
            // 2027-01-10 plus 30 days.
            Assert.Equal("2027-01-10", bf.GetRmBegindate());
            Assert.Equal("2027-02-09", bf.GetRmEnddate());
        }

        [Fact]
        public void UpdateResPrinotraMarksTheOrderOrAnswersOne()
        {
            Dboper.NonQueryOperation("delete from resydfang; insert into resydfang(register, cronum, sta) values (7, 'C7', 3), (8, 'C8', 3)");
            Assert.Equal(0, bf.UpdateResPrinotra("C7", 7, 3));
            // A cronum with no matching order answers 1 and changes nothing, so register 8 keeps
            // prinotra 0.
            Assert.Equal(1, bf.UpdateResPrinotra("C9", 7, 3));
            DataTable dt = Dboper.execQuery("select register, prinotra from resydfang order by register").Tables[0];
            Assert.Equal("3", dt.Rows[0]["prinotra"].ToString());
            Assert.Equal("0", dt.Rows[1]["prinotra"].ToString());
        }
    }
}
