/*
 * Relays hotel data from the lcinfo service client to the ydinfo service client: remaining room
 * counts, order status changes and transaction amounts. Each method takes XML from lcinfo, turns
 * it into a document with Function.ChangToDoc and loads it into a DataSet to check for content. It
 * then forwards the document to ydinfo and reads the "status" field of the reply. Results are 0
 * for success and -1 for failure. ResStatus calls TransUpdate for each order when type is 8, and
 * then records the change through bf.UpdateResPrinotra.
 */
using System;
using System.Web;
using System.Xml;
using System.Data;
using IxriDor.LCService;
using IxriDor.YDService;

namespace IxriDor
{
    public class SendToPrinotra
    {
        InterfaceForHotel lcinfo = new InterfaceForHotel();
        YdInterface ydinfo = new YdInterface();
        Business bf = new Business();
        public SendToPrinotra()
        {
            // Both service URLs are read from Dboper once, so each instance keeps the addresses
            // that were current when it was built.
            lcinfo.Url = Dboper.GetLcServiceUrl();
            ydinfo.Url = Dboper.GetYDServiceUrl();
        }

        /// <summary>
        /// 发送酒店剩余房间数据
        /// </summary>
        public int SendRmNum()
        {
            try
            {
                // The result stays -1 when dt has no rows or when no room type yields Content
                // rows. A status other than "200" sets -1 and stops the loop. A reply with no
                // tables leaves the result unchanged.
                int result = -1;
                string begindate = bf.GetRmBegindate();
                string enddate = bf.GetRmEnddate();
                DataTable dt = bf.GetRmtype();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Column 0 of each room-type row is sent as the type, together with the shared
                    // begin and end dates.
                    XmlDataDocument xmldoc = Function.ChangToDoc(lcinfo.AnlizQuantityUploadPar(begindate, enddate, dt.Rows[i][0].ToString()));
                    DataSet ds = new DataSet();
                    ds.ReadXml(new XmlNodeReader(xmldoc));
                    DataTable table = ds.Tables["Content"];
                    // A room type whose query returns no Content rows is skipped, and ydinfo is
                    // not called for it.
                    if (table != null && table.Rows.Count > 0)
                    {
                        xmldoc = Function.ChangToDoc(ydinfo.AnlizQuantityUpload(xmldoc));
                        DataSet dts = new DataSet();
                        dts.ReadXml(new XmlNodeReader(xmldoc));
                        if (dts.Tables.Count > 0)
                            if (dts.Tables["Content"].Rows[0]["status"].ToString().Trim() == "200")
                                result = 0;
                            else
                            {
                                result = -1;
                                break;
                            }
                    }
                }
                return result;
            }
            catch (System.Web.Services.Protocols.SoapException soapEx)
            {
                // The fault detail's "ExMessage" element, or the fault's own message without it.
                string msg = soapEx.Detail == null || soapEx.Detail["ExMessage"] == null ? soapEx.Message : soapEx.Detail["ExMessage"].InnerText;
                throw new Exception("Web Service:" + msg);
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception type and stack trace are not
                // carried into the new exception.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 发送订单状态更新
        /// </summary>
        public int ResStatus(int type)
        {
            try
            {
                int result = -1;
                XmlDataDocument xmldoc = Function.ChangToDoc(lcinfo.SetMsgType(type));
                // A copy of the hotel's message for reading; it needs an ASP.NET request and a
                // free file, and when it can't be written the status update still goes on.
                try
                {
                    xmldoc.Save(HttpContext.Current.Server.MapPath("test.xml"));
                }
                catch
                {
                }
                DataSet ds = new DataSet();
                ds.ReadXml(new XmlNodeReader(xmldoc));
                DataTable table = ds.Tables["OrderInfoUpload"];
                // When there are no OrderInfoUpload rows, nothing is sent and the call counts as
                // success (0).
                if (table != null && table.Rows.Count > 0)
                {
                    // Type 8 goes to SetMsgFinish; every other type goes to SetMsgType.
                    if (type == 8)
                        xmldoc = Function.ChangToDoc(ydinfo.SetMsgFinish(xmldoc));
                    else
                        xmldoc = Function.ChangToDoc(ydinfo.SetMsgType(xmldoc));
                    DataSet set = new DataSet();
                    set.ReadXml(new XmlNodeReader(xmldoc));
                    DataTable table2 = set.Tables["OrderInfo"];
                    // An empty or missing OrderInfo table leaves the result at -1.
                    if (table2 != null && table2.Rows.Count > 0)
                    {
                        for (int i = 0; i < table2.Rows.Count; i++)
                        {
                            int temp = 0;
                            // For type 8, each order's transaction amount is uploaded first with a
                            // null date. The local record is updated only if that upload returns
                            // 0.
                            if (type == 8)
                                temp = TransUpdate(null, Int32.Parse(table2.Rows[i]["register"].ToString()));
                            if (temp == 0)
                            {
                                // Orders are handled in table order, and the first failure stops
                                // the loop. For example, with three orders where the second fails,
                                // the first stays updated, the third is not touched, and -1 is
                                // returned.
                                temp = bf.UpdateResPrinotra(table2.Rows[i]["cronum"].ToString(), Int32.Parse(table2.Rows[i]["register"].ToString()), type);
                                if (temp == 0)
                                    result = 0;
                                else
                                {
                                    result = -1;
                                    break;
                                }
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }
                    }
                }
                else
                    result = 0;
                return result;
            }
            catch (System.Web.Services.Protocols.SoapException soapEx)
            {
                string msg = soapEx.Detail == null || soapEx.Detail["ExMessage"] == null ? soapEx.Message : soapEx.Detail["ExMessage"].InnerText;
                throw new Exception("Web Service:" + msg);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 交易金额更新
        /// </summary>
        public int TransUpdate(string date,int register)
        {
            try
            {
                int result = -1;
                // lcinfo's reply is passed to ydinfo as it is, with no check of its content. Note
                // that lcinfo takes register before date.
                XmlDataDocument xmldoc = Function.ChangToDoc(ydinfo.TransUpload(lcinfo.TransUpload( register, date)));
                DataSet set = new DataSet();
                set.ReadXml(new XmlNodeReader(xmldoc));
                // Returns 0 only when the first Content row's trimmed status is "200"; any other
                // reply leaves -1.
                if (set.Tables.Count > 0)
                    if (set.Tables["Content"].Rows[0]["status"].ToString().Trim() == "200")
                        result = 0;
                return result;
            }
            catch (System.Web.Services.Protocols.SoapException soapEx)
            {
                string msg = soapEx.Detail == null || soapEx.Detail["ExMessage"] == null ? soapEx.Message : soapEx.Detail["ExMessage"].InnerText;
                throw new Exception("Web Service:" + msg);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
