/*
 * Reads room-type codes and hotel dates from the database through Dboper, and runs one
 * status-update stored procedure. The date methods chain: GetRmEnddate starts from GetRmBegindate,
 * which starts from GetHotelDate, so one end-date call runs three queries.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace IxriDor
{
    public class Business
    {
        public Business()
        {
        }
        /// <summary>
        /// Only rows with del=0, sorted by code; Tables[0] is the query's single result set.
        /// </summary>
        public DataTable GetRmtype()
        {
            string str = "select code from rmtype where del=0 order by code";
            return Dboper.execQuery(str).Tables[0];
        }
        public string GetHotelDate()
        {
            string str = "select hoteldate from hotel";
            DataTable dt = Dboper.execQuery(str).Tables[0];
            // Only the first row is read, parsed and reformatted as yyyy-MM-dd; an empty hotel
            // table gives null.
            if (dt.Rows.Count > 0) return Convert.ToDateTime(dt.Rows[0][0].ToString()).ToString("yyyy-MM-dd");
            else return null;
        }
        public string GetRmBegindate()
        {
            string beginDate = GetHotelDate();
            string str = "select value from systeminfor where code='WEB_RmBeginDate'";
            DataTable dt = Dboper.execQuery(str).Tables[0];
            // A stored -1 (after trimming) keeps the hotel date; any other value is returned as
            // stored, without reformatting.
            if (dt.Rows.Count > 0 && dt.Rows[0][0].ToString().Trim() != "-1") beginDate = dt.Rows[0][0].ToString();
            return beginDate;
        }
        public string GetRmEnddate()
        {
            string enddate = GetRmBegindate();
            string str = "select value from systeminfor where code='WEB_DateNum'";
            DataTable dt = Dboper.execQuery(str).Tables[0];
            // Example: begin date D and a WEB_DateNum of 30 give D plus 30 days. With no setting
            // row, or a null or empty begin date, the begin date comes back unchanged.
            if (dt.Rows.Count > 0 && enddate!=null && enddate!="") enddate = Convert.ToDateTime(enddate).AddDays(Convert.ToInt32(dt.Rows[0][0].ToString())).ToString("yyyy-MM-dd");
            return enddate;
        }
        public int UpdateResPrinotra(string cronum, int register, int type)
        {
            int ret = -1;
            SP_Parameter[] sp_parameters = new SP_Parameter[3]{
                new SP_Parameter(type,"@mp_type",SqlDbType.TinyInt),
                new SP_Parameter(cronum,"@mp_cronum",SqlDbType.VarChar,30),
                new SP_Parameter(register,"@mp_Register",SqlDbType.Int)
            };
            // Returns the procedure's RETURN value; type is sent as TinyInt, so it must lie in 0
            // to 255.
            ret = Dboper.PreExecutePorcedureWithReturnValue("hy2005_Prinotra_p_resydfang_UpdateStatus", sp_parameters);
            return ret;
        }
    }
}
