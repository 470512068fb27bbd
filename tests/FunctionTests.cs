/*
 * Checks that ChangToDoc builds an XmlDataDocument both from XML text and from a node of another
 * document, copying the node into a new document rather than reusing its owner. It also checks
 * that text that is not well formed throws exactly System.Exception.
 */
using System;
using System.Xml;
using IxriDor;
using Xunit;

namespace IxriDor.Tests
{
    public class FunctionTests
    {
        [Fact]
        public void ChangToDocMakesDocumentFromTextAndNodeAndRejectsMalformedText()
        {
            XmlDataDocument fromText = Function.ChangToDoc("<Result><Content><status>200</status></Content></Result>");
            Assert.Equal("Result", fromText.DocumentElement.Name);
            XmlDocument other = new XmlDocument();
            other.LoadXml("<QuantityUpload><Content><rmtype>DR</rmtype></Content></QuantityUpload>");
            XmlDataDocument fromNode = Function.ChangToDoc(other.DocumentElement);
            Assert.Equal("QuantityUpload", fromNode.DocumentElement.Name);
            Assert.Equal("DR", fromNode.SelectSingleNode("/QuantityUpload/Content/rmtype").InnerText);
            Assert.NotSame(other, fromNode.DocumentElement.OwnerDocument);
            // Content is never closed, so the text is not well formed.
            Assert.Throws<Exception>(() => Function.ChangToDoc("<Result><Content></Result>"));
        }
    }
}
