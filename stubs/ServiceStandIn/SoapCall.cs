// Stand-in for the SOAP 1.1 plumbing of the vendor's WCF (.svc) and asmx services: reads one
// request envelope (the SOAPAction header names the operation) and writes the answer envelope,
// {Operation}Response/{Operation}Result in the request's namespace, or a SOAP fault.

using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace ServiceStandIn
{
    public sealed class SoapCall
    {
        private const string EnvelopeNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        private Action<XmlWriter> _WriteBody;
        private string _FaultMessage;

        /// <summary>The operation name: the last segment of the SOAPAction.</summary>
        public string Operation { get; private set; }

        /// <summary>The operation's wrapper element, the first child of soap:Body.</summary>
        public XmlElement Wrapper { get; private set; }

        #region Reading

        public static SoapCall Read(HttpListenerRequest request)
        {
            var document = new XmlDocument { XmlResolver = null };
            document.Load(request.InputStream);
            XmlElement body = FirstElement(document.DocumentElement, "Body");

            var call = new SoapCall { Wrapper = body == null ? null : FirstElement(body, null) };
            string action = (request.Headers["SOAPAction"] ?? string.Empty).Trim().Trim('"');
            call.Operation = action.Length > 0 ? action.Substring(action.LastIndexOf('/') + 1) : call.Wrapper?.LocalName;
            return call;
        }

        /// <summary>The wrapper's child element with this local name, or null.</summary>
        public XmlElement Parameter(string name)
        {
            return Wrapper == null ? null : FirstElement(Wrapper, name);
        }

        /// <summary>A string parameter; null when missing or nil.</summary>
        public string Text(string name)
        {
            XmlElement element = Parameter(name);
            bool isNil = element != null && element.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") == "true";
            return element == null || isNil ? null : element.InnerText;
        }

        /// <summary>A data contract parameter; null when missing.</summary>
        public T Read<T>(string name) where T : class
        {
            XmlElement element = Parameter(name);
            if (element == null)
            {
                return null;
            }
            var serializer = new DataContractSerializer(typeof(T), element.LocalName, element.NamespaceURI);
            using (var reader = new XmlNodeReader(element))
            {
                return (T)serializer.ReadObject(reader);
            }
        }

        private static XmlElement FirstElement(XmlNode parent, string localName)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement && (localName == null || node.LocalName == localName))
                {
                    return (XmlElement)node;
                }
            }
            return null;
        }

        #endregion

        #region Answers

        /// <summary>Answers with a data contract, as a WCF service does (null is written as nil).</summary>
        public void ReplyDataContract<T>(T result)
        {
            var serializer = new DataContractSerializer(typeof(T), Operation + "Result", Wrapper.NamespaceURI);
            _WriteBody = writer => serializer.WriteObject(writer, result);
        }

        /// <summary>Answers with plain child elements (name, value, name, value...), as an asmx service does; null values are left out.</summary>
        public void ReplyFields(params string[] namesAndValues)
        {
            string ns = Wrapper.NamespaceURI;
            _WriteBody = writer =>
            {
                writer.WriteStartElement(Operation + "Result", ns);
                for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
                {
                    if (namesAndValues[i + 1] != null)
                    {
                        writer.WriteElementString(namesAndValues[i], ns, namesAndValues[i + 1]);
                    }
                }
                writer.WriteEndElement();
            };
        }

        /// <summary>Answers with a SOAP 1.1 fault (HTTP 500).</summary>
        public void Fault(string message)
        {
            _FaultMessage = message;
        }

        public int Send(HttpListenerResponse response)
        {
            if (Wrapper == null || (_WriteBody == null && _FaultMessage == null))
            {
                Fault("The stand-in does not answer " + Operation + ".");
            }

            var buffer = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(buffer, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartElement("s", "Envelope", EnvelopeNamespace);
                writer.WriteStartElement("s", "Body", EnvelopeNamespace);
                if (_FaultMessage != null)
                {
                    writer.WriteStartElement("s", "Fault", EnvelopeNamespace);
                    writer.WriteElementString("faultcode", "s:Client");
                    writer.WriteElementString("faultstring", _FaultMessage);
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteStartElement(Operation + "Response", Wrapper.NamespaceURI);
                    _WriteBody(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            response.StatusCode = _FaultMessage != null ? 500 : 200;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = buffer.Length;
            response.OutputStream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
            return response.StatusCode;
        }

        #endregion
    }
}
