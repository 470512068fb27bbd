/*
 * Two SOAP client classes send requests to two remote web services and return each reply as an
 * XmlNode. Each class takes its service address from its own app setting and falls back to a fixed
 * local address when that setting is absent. Every operation comes in three forms: a blocking call
 * built on Invoke, and a Begin/End pair built on BeginInvoke and EndInvoke, where End must receive
 * the IAsyncResult that the matching Begin returned. The second class offers each of its four
 * operations twice: once taking an XmlNode and once taking the XML as a string.
 */
namespace IxriDor.LCService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="InterfaceForHotelSoap", Namespace="http://LORROVEL/XmlWebServices/")]
    public class InterfaceForHotel : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public InterfaceForHotel() {
            // Read on every construction, so each new instance uses the current app setting. The
            // key is this class's full name, and it is separate from the LCServiceUrl key that
            // Dboper reads.
            string urlSetting = System.Configuration.ConfigurationSettings.AppSettings["IxriDor.LCService.InterfaceForHotel"];
            if ((urlSetting != null)) {
                // Appending an empty string yields the same text.
                this.Url = urlSetting + "";
            }
            else {
                // Used only when the key is absent. A present but empty value is still taken as
                // the address.
                this.Url = "http://localhost/Braterix/InterfaceForHotel.asmx";
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://LORROVEL/XmlWebServices/AnlizQuantityUploadPar", RequestNamespace="http://LORROVEL/XmlWebServices/", ResponseNamespace="http://LORROVEL/XmlWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode AnlizQuantityUploadPar(string begindate, string enddate, string rmtype) {
            // Invoke finds this method's SOAP settings by the name given here, so the string must
            // match the method name. Arguments go in parameter order and become child elements of
            // the request's wrapper element.
            object[] results = this.Invoke("AnlizQuantityUploadPar", new object[] {
                        begindate,
                        enddate,
                        rmtype});
            // The first result slot holds the operation's return value. The call blocks until the
            // reply arrives, and a SOAP fault from the service is thrown as an exception.
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAnlizQuantityUploadPar(string begindate, string enddate, string rmtype, System.AsyncCallback callback, object asyncState) {
            // Returns at once. The callback, if given, runs when the reply has arrived, and
            // asyncState is handed back through the IAsyncResult.
            return this.BeginInvoke("AnlizQuantityUploadPar", new object[] {
                        begindate,
                        enddate,
                        rmtype}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndAnlizQuantityUploadPar(System.IAsyncResult asyncResult) {
            // Blocks until the call started by BeginAnlizQuantityUploadPar finishes, and rethrows
            // any error from that call.
            object[] results = this.EndInvoke(asyncResult);
            // A reply with no result element yields null here, because casting null to XmlNode
            // does not throw.
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://LORROVEL/XmlWebServices/TransUpload", RequestNamespace="http://LORROVEL/XmlWebServices/", ResponseNamespace="http://LORROVEL/XmlWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode TransUpload(int register, string date) {
            // date is sent exactly as given as text; no date formatting or check happens on this
            // side.
            object[] results = this.Invoke("TransUpload", new object[] {
                        register,
                        date});
            // Same single-slot result as the other operations: results[0] cast to XmlNode.
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginTransUpload(int register, string date, System.AsyncCallback callback, object asyncState) {
            // Argument order matches TransUpload. The callback and state are passed beside the
            // argument array, not inside it.
            return this.BeginInvoke("TransUpload", new object[] {
                        register,
                        date}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndTransUpload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Must receive the IAsyncResult from BeginTransUpload; it waits if that call has not
            // finished yet.
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://LORROVEL/XmlWebServices/SetMsgType", RequestNamespace="http://LORROVEL/XmlWebServices/", ResponseNamespace="http://LORROVEL/XmlWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode SetMsgType(int type) {
            // This service's SetMsgType takes an integer code, unlike the XmlNode and string forms
            // on the second class.
            object[] results = this.Invoke("SetMsgType", new object[] {
                        type});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSetMsgType(int type, System.AsyncCallback callback, object asyncState) {
            // Same async pattern as BeginTransUpload, with type as the only argument.
            return this.BeginInvoke("SetMsgType", new object[] {
                        type}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndSetMsgType(System.IAsyncResult asyncResult) {
            // Collects the reply of BeginSetMsgType and rethrows its failure, if there was one.
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
    }
}

namespace IxriDor.YDService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="YdInterfaceSoap", Namespace="http://JTYD/XmlWebServices/")]
    public class YdInterface : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public YdInterface() {
            // Same lookup rule as the first class, but under this class's own key, so the two
            // service addresses are configured separately.
            string urlSetting = System.Configuration.ConfigurationSettings.AppSettings["IxriDor.YDService.YdInterface"];
            if ((urlSetting != null)) {
                this.Url = urlSetting + "";
            }
            else {
                // Fallback used when the key is missing from the app settings.
                this.Url = "http://localhost/Jtyd/YdWebService/YdInterface.asmx";
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://JTYD/XmlWebServices/SetMsgType", RequestNamespace="http://JTYD/XmlWebServices/", ResponseNamespace="http://JTYD/XmlWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode SetMsgType(System.Xml.XmlNode xmlNode) {
            // The XmlNode is sent as literal XML inside the request element, not as escaped text.
            object[] results = this.Invoke("SetMsgType", new object[] {
                        xmlNode});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSetMsgType(System.Xml.XmlNode xmlNode, System.AsyncCallback callback, object asyncState) {
            // Pass the IAsyncResult returned here to EndSetMsgType to collect the reply.
            return this.BeginInvoke("SetMsgType", new object[] {
                        xmlNode}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndSetMsgType(System.IAsyncResult asyncResult) {
            // Calling this before the operation completes blocks the calling thread until it does.
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://JTYD/XmlWebServices/SetMsgTypeStr", RequestNamespace="http://JTYD/XmlWebServices/", ResponseNamespace="http://JTYD/XmlWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode SetMsgTypeStr(string xmlstr) {
            // The Str form sends the same kind of XML as a string parameter, so its markup travels
            // escaped as element text rather than as nested elements.
            object[] results = this.Invoke("SetMsgTypeStr", new object[] {
                        xmlstr});
            // The reply is still an XmlNode, even though the request was a string.
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSetMsgTypeStr(string xmlstr, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetMsgTypeStr", new object[] {
                        xmlstr}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndSetMsgTypeStr(System.IAsyncResult asyncResult) {
            // Blocks if SetMsgTypeStr has not yet finished, and rethrows its failure.
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://JTYD/XmlWebServices/SetMsgFinish", RequestNamespace="http://JTYD/XmlWebServices/", ResponseNamespace="http://JTYD/XmlWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode SetMsgFinish(System.Xml.XmlNode xmlNode) {
            // Same XmlNode-in, XmlNode-out shape as SetMsgType, under the SetMsgFinish operation
            // name.
            object[] results = this.Invoke("SetMsgFinish", new object[] {
                        xmlNode});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSetMsgFinish(System.Xml.XmlNode xmlNode, System.AsyncCallback callback, object asyncState) {
            // Starts SetMsgFinish without waiting; EndSetMsgFinish collects the result.
            return this.BeginInvoke("SetMsgFinish", new object[] {
                        xmlNode}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndSetMsgFinish(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://JTYD/XmlWebServices/SetMsgFinishStr", RequestNamespace="http://JTYD/XmlWebServices/", ResponseNamespace="http://JTYD/XmlWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode SetMsgFinishStr(string xmlstr) {
            // String form of SetMsgFinish. The text is escaped in transit, like the other Str
            // methods.
            object[] results = this.Invoke("SetMsgFinishStr", new object[] {
                        xmlstr});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSetMsgFinishStr(string xmlstr, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetMsgFinishStr", new object[] {
                        xmlstr}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndSetMsgFinishStr(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://JTYD/XmlWebServices/AnlizQuantityUpload", RequestNamespace="http://JTYD/XmlWebServices/", ResponseNamespace="http://JTYD/XmlWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode AnlizQuantityUpload(System.Xml.XmlNode xmlNode) {
            // Unlike the first class's AnlizQuantityUploadPar, which sends three separate strings,
            // this operation receives all its input in one XmlNode.
            object[] results = this.Invoke("AnlizQuantityUpload", new object[] {
                        xmlNode});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAnlizQuantityUpload(System.Xml.XmlNode xmlNode, System.AsyncCallback callback, object asyncState) {
            // The callback runs on completion; EndAnlizQuantityUpload must then be called with the
            // same IAsyncResult to get the reply or its error.
            return this.BeginInvoke("AnlizQuantityUpload", new object[] {
                        xmlNode}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndAnlizQuantityUpload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://JTYD/XmlWebServices/AnlizQuantityUploadStr", RequestNamespace="http://JTYD/XmlWebServices/", ResponseNamespace="http://JTYD/XmlWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode AnlizQuantityUploadStr(string xmlstr) {
            // String form of AnlizQuantityUpload.
            object[] results = this.Invoke("AnlizQuantityUploadStr", new object[] {
                        xmlstr});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAnlizQuantityUploadStr(string xmlstr, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AnlizQuantityUploadStr", new object[] {
                        xmlstr}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndAnlizQuantityUploadStr(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://JTYD/XmlWebServices/TransUpload", RequestNamespace="http://JTYD/XmlWebServices/", ResponseNamespace="http://JTYD/XmlWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode TransUpload(System.Xml.XmlNode xmlNode) {
            // Takes a single XmlNode, whereas the first class's TransUpload sends register and
            // date as separate values.
            object[] results = this.Invoke("TransUpload", new object[] {
                        xmlNode});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginTransUpload(System.Xml.XmlNode xmlNode, System.AsyncCallback callback, object asyncState) {
            // Starts TransUpload without waiting; collect the reply with EndTransUpload.
            return this.BeginInvoke("TransUpload", new object[] {
                        xmlNode}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndTransUpload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://JTYD/XmlWebServices/TransUploadStr", RequestNamespace="http://JTYD/XmlWebServices/", ResponseNamespace="http://JTYD/XmlWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode TransUploadStr(string xmlstr) {
            // String form of TransUpload.
            object[] results = this.Invoke("TransUploadStr", new object[] {
                        xmlstr});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginTransUploadStr(string xmlstr, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("TransUploadStr", new object[] {
                        xmlstr}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndTransUploadStr(System.IAsyncResult asyncResult) {
            // Like every End method in both classes, returns results[0] cast to XmlNode.
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
    }
}
