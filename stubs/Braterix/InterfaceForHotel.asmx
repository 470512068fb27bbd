<%@ WebService Language="C#" Class="IxriDor.Stubs.InterfaceForHotel" %>
// Stand-in for the hotel's interface service (which can't be had here): the three operations that
// SendToPrinotra calls, each computed from the hotel database through SqlClient.
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace IxriDor.Stubs
{
    [WebService(Namespace = "http://LORROVEL/XmlWebServices/")]
    public class InterfaceForHotel : WebService
    {
        /// <summary>
        /// Rooms of the type left free on each day from begindate to enddate: its quan less the
        /// orders staying that night. No Content for an unknown or deleted type.
        /// </summary>
        [WebMethod]
        public XmlNode AnlizQuantityUploadPar(string begindate, string enddate, string rmtype)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("QuantityUpload");
                doc.AppendChild(root);
                DateTime begin = DateTime.Parse(begindate);
                DateTime end = DateTime.Parse(enddate);
                DataTable type = Query("select quan from rmtype where code = @p0 and del = 0", rmtype);
                if (type.Rows.Count == 0) return root;
                DataTable orders = Query("select arr, dep from resydfang where rmtype = @p0 and arr <= @p1 and dep > @p2",
                    rmtype, end.ToString("yyyy-MM-dd"), begin.ToString("yyyy-MM-dd"));
                for (DateTime day = begin; day <= end; day = day.AddDays(1))
                {
                    int quantity = Convert.ToInt32(type.Rows[0][0]);
                    foreach (DataRow order in orders.Rows)
                        if ((DateTime)order["arr"] <= day && day < (DateTime)order["dep"]) quantity--;
                    Add(root, "Content", "rmtype", rmtype, "date", day.ToString("yyyy-MM-dd"), "quantity", quantity.ToString());
                }
                return root;
            }
            catch (Exception ex)
            {
                throw Fault(ex);
            }
        }

        /// <summary>
        /// The orders whose status is type and that the partner has not acknowledged for it.
        /// </summary>
        [WebMethod]
        public XmlNode SetMsgType(int type)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("OrderInfoUploads");
                doc.AppendChild(root);
                DataTable orders = Query("select register, cronum from resydfang where sta = @p0 and prinotra <> @p1 order by register", type, type);
                foreach (DataRow order in orders.Rows)
                    Add(root, "OrderInfoUpload", "type", type.ToString(), "register", order["register"].ToString(), "cronum", order["cronum"].ToString());
                return root;
            }
            catch (Exception ex)
            {
                throw Fault(ex);
            }
        }

        /// <summary>
        /// The order's transaction amount: its account rows, only those of date when one is given.
        /// No Content for an unknown register.
        /// </summary>
        [WebMethod]
        public XmlNode TransUpload(int register, string date)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("TransUpload");
                doc.AppendChild(root);
                DataTable order = Query("select cronum from resydfang where register = @p0", register);
                if (order.Rows.Count == 0) return root;
                DataTable amount = String.IsNullOrEmpty(date)
                    ? Query("select coalesce(sum(amount), 0) from account where register = @p0", register)
                    : Query("select coalesce(sum(amount), 0) from account where register = @p0 and date = @p1", register, DateTime.Parse(date).ToString("yyyy-MM-dd"));
                Add(root, "Content", "register", register.ToString(), "cronum", order.Rows[0][0].ToString(), "amount", amount.Rows[0][0].ToString());
                return root;
            }
            catch (Exception ex)
            {
                throw Fault(ex);
            }
        }

        static DataTable Query(string sql, params object[] values)
        {
            using (SqlConnection cn = new SqlConnection(ConfigurationManager.AppSettings["DB_ConnQt"]))
            {
                SqlCommand command = new SqlCommand(sql, cn);
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                DataTable dt = new DataTable();
                new SqlDataAdapter(command).Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// Appends an element holding one child element per name and value pair.
        /// </summary>
        static void Add(XmlElement parent, string name, params string[] fields)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            for (int i = 0; i < fields.Length; i += 2)
                element.AppendChild(parent.OwnerDocument.CreateElement(fields[i])).InnerText = fields[i + 1];
            parent.AppendChild(element);
        }

        /// <summary>
        /// The fault that SendToPrinotra reads: the message in an ExMessage element of the detail.
        /// </summary>
        SoapException Fault(Exception ex)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode detail = doc.CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
            detail.AppendChild(doc.CreateElement("ExMessage")).InnerText = ex.Message;
            return new SoapException(ex.Message, SoapException.ServerFaultCode, Context.Request.Url.ToString(), detail);
        }
    }
}
