<%@ WebService Language="C#" Class="IxriDor.Stubs.YdInterface" %>
// Stand-in for the booking partner's service (which can't be had here): the four operations that
// SendToPrinotra calls. It checks what it receives, answers, and appends one line per accepted
// message (operation and XML) to App_Data/received.log.
using System;
using System.Globalization;
using System.IO;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace IxriDor.Stubs
{
    [WebService(Namespace = "http://JTYD/XmlWebServices/")]
    public class YdInterface : WebService
    {
        [WebMethod]
        public XmlNode AnlizQuantityUpload(XmlNode xmlNode)
        {
            return Status("AnlizQuantityUpload", xmlNode, "rmtype", "date", "quantity");
        }

        [WebMethod]
        public XmlNode TransUpload(XmlNode xmlNode)
        {
            return Status("TransUpload", xmlNode, "register", "cronum", "amount");
        }

        [WebMethod]
        public XmlNode SetMsgType(XmlNode xmlNode)
        {
            return Echo("SetMsgType", xmlNode);
        }

        [WebMethod]
        public XmlNode SetMsgFinish(XmlNode xmlNode)
        {
            return Echo("SetMsgFinish", xmlNode);
        }

        /// <summary>
        /// 200 when the message holds at least one Content and each has every field, with numbers
        /// where numbers belong (all but rmtype, date and cronum); else 400.
        /// </summary>
        XmlNode Status(string operation, XmlNode xmlNode, params string[] fields)
        {
            try
            {
                XmlNodeList contents = xmlNode.SelectNodes(".//*[local-name()='Content']");
                bool accepted = contents.Count > 0;
                foreach (XmlNode content in contents)
                    foreach (string field in fields)
                    {
                        XmlNode value = content.SelectSingleNode("*[local-name()='" + field + "']");
                        decimal number;
                        if (value == null || value.InnerText.Trim() == "") accepted = false;
                        else if (field != "rmtype" && field != "date" && field != "cronum" && !Decimal.TryParse(value.InnerText, NumberStyles.Number, CultureInfo.InvariantCulture, out number)) accepted = false;
                    }
                if (accepted) Log(operation, xmlNode);
                XmlDocument doc = new XmlDocument();
                XmlNode result = doc.AppendChild(doc.CreateElement("Result"));
                result.AppendChild(doc.CreateElement("Content")).AppendChild(doc.CreateElement("status")).InnerText = accepted ? "200" : "400";
                return result;
            }
            catch (Exception ex)
            {
                throw Fault(ex);
            }
        }

        /// <summary>
        /// Echoes each OrderInfoUpload received that has a register and a cronum as an OrderInfo.
        /// </summary>
        XmlNode Echo(string operation, XmlNode xmlNode)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlNode result = doc.AppendChild(doc.CreateElement("Result"));
                foreach (XmlNode order in xmlNode.SelectNodes(".//*[local-name()='OrderInfoUpload']"))
                {
                    XmlNode register = order.SelectSingleNode("*[local-name()='register']");
                    XmlNode cronum = order.SelectSingleNode("*[local-name()='cronum']");
                    if (register == null || cronum == null) continue;
                    XmlNode info = result.AppendChild(doc.CreateElement("OrderInfo"));
                    info.AppendChild(doc.CreateElement("register")).InnerText = register.InnerText;
                    info.AppendChild(doc.CreateElement("cronum")).InnerText = cronum.InnerText;
                }
                Log(operation, xmlNode);
                return result;
            }
            catch (Exception ex)
            {
                throw Fault(ex);
            }
        }

        void Log(string operation, XmlNode xmlNode)
        {
            lock (typeof(YdInterface))
                File.AppendAllText(Server.MapPath("~/App_Data/received.log"), operation + " " + xmlNode.OuterXml + Environment.NewLine);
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
