/*
 * Turns an XML node or an XML string into an XmlDataDocument. Any failure is rethrown as a plain
 * Exception that keeps only the original message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;

namespace IxriDor
{
    public class Function
    {
        public Function()
        {
        }

        /// <summary>
        /// 将XmlNode转换成XmlDataDocument
        /// </summary>
        /// <param name="xmlNode">要转换的XmlNode</param>
        /// <returns>转换后的XmlDataDocumnet</returns>
        public static XmlDataDocument ChangToDoc(XmlNode xmlNode)
        {
            try
            {
                XmlDataDocument xmlDoc = new XmlDataDocument();
                // ImportNode with deep=true copies the node and its whole subtree into the new
                // document, so the source node stays in its own document.
                xmlDoc.AppendChild(xmlDoc.ImportNode(xmlNode,true));
                return xmlDoc;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
           
        }
        public static XmlDataDocument ChangToDoc(string xmlstr)
        {
            try
            {
                XmlDataDocument xmlDoc = new XmlDataDocument();
                // With no resolver, external resources that the text refers to are not fetched
                // while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlstr);
                return xmlDoc;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

    }
}
