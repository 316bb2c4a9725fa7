// Sync server replacement: SOAP 1.1 document/literal/wrapped dispatch. Each call goes to the public
// method of the service class named by the SOAPAction header (or the body element). Its request
// and response are read and written with XmlSerializer over member mappings built from the method's
// parameters, as the client proxy builds them: request = every parameter, response = <Name>Result
// then the ref parameters, all in namespace http://www.quaterio.com/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace QuateRio.MobileServer
{
    internal sealed class SoapDispatcher
    {
        public const string Ns = "http://www.quaterio.com/";
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

        private sealed class Operation
        {
            public MethodInfo Method;
            public XmlSerializer Request;
            public XmlSerializer Response;
        }

        private readonly object service;
        private readonly Dictionary<string, Operation> operations = new Dictionary<string, Operation>();

        public SoapDispatcher(object service)
        {
            this.service = service;
        }

        private Operation Find(string name)
        {
            Operation op;
            if (operations.TryGetValue(name, out op))
            {
                return op;
            }

            // Any public instance method declared on the service class is callable, whereas ASMX
            // exposes only methods marked with WebMethod.
            MethodInfo method = service.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (method == null)
            {
                return null;
            }

            List<XmlReflectionMember> request = new List<XmlReflectionMember>();
            List<XmlReflectionMember> response = new List<XmlReflectionMember>();
            if (method.ReturnType != typeof(void))
            {
                XmlReflectionMember result = Member(name + "Result", method.ReturnType, method.ReturnTypeCustomAttributes);
                result.IsReturnValue = true;
                response.Add(result);
            }
            foreach (ParameterInfo p in method.GetParameters())
            {
                bool byRef = p.ParameterType.IsByRef;
                Type type = byRef ? p.ParameterType.GetElementType() : p.ParameterType;
                request.Add(Member(p.Name, type, p));
                if (byRef)
                {
                    response.Add(Member(p.Name, type, p));
                }
            }

            XmlReflectionImporter importer = new XmlReflectionImporter(Ns);
            XmlMapping[] mappings =
            {
                importer.ImportMembersMapping(name, Ns, request.ToArray(), true),
                importer.ImportMembersMapping(name + "Response", Ns, response.ToArray(), true)
            };
            // Mappings of the same member types would otherwise share a key.
            mappings[0].SetKey(name + ":Request");
            mappings[1].SetKey(name + ":Response");
            XmlSerializer[] serializers = XmlSerializer.FromMappings(mappings);
            op = new Operation { Method = method, Request = serializers[0], Response = serializers[1] };
            operations[name] = op;
            return op;
        }

        private static XmlReflectionMember Member(string name, Type type, ICustomAttributeProvider attributes)
        {
            return new XmlReflectionMember { MemberName = name, MemberType = type, XmlAttributes = new XmlAttributes(attributes) };
        }

        /// <summary>
        /// Answers one HTTP request: the SOAP response, or a SOAP fault with status 500.
        /// </summary>
        public void Handle(HttpListenerContext context)
        {
            byte[] body;
            int status = 200;
            try
            {
                // Any method other than POST gets a SOAP fault with status 500 here, whereas an
                // ASMX server answers GET with its help page, or with its service description for
                // ?wsdl.
                if (context.Request.HttpMethod != "POST")
                {
                    throw new InvalidOperationException("Only SOAP POST requests are served.");
                }
                body = Invoke(context.Request);
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                Console.Error.WriteLine("fault: " + ex);
                status = 500;
                // The text an ASMX server gives, which SyncError.FixSoapMessage strips again.
                string text = "System.Web.Services.Protocols.SoapException: Server was unable to process request. ---> "
                    + ex.GetType().FullName + ": " + ex.Message;
                body = Envelope(w =>
                {
                    w.WriteStartElement("Fault", SoapNs);
                    w.WriteElementString("faultcode", "soap:Server");
                    w.WriteElementString("faultstring", text);
                    w.WriteElementString("detail", "");
                    w.WriteEndElement();
                });
            }

            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        private byte[] Invoke(HttpListenerRequest request)
        {
            XmlReaderSettings settings = new XmlReaderSettings { CheckCharacters = false, DtdProcessing = DtdProcessing.Prohibit };
            using (XmlReader reader = XmlReader.Create(request.InputStream, settings))
            {
                reader.MoveToContent();
                reader.ReadStartElement("Envelope", SoapNs);
                reader.MoveToContent();
                // The SOAP Header is skipped unread, whereas ASMX can bind its elements to a
                // service's SoapHeader members.
                if (reader.LocalName == "Header" && reader.NamespaceURI == SoapNs)
                {
                    reader.Skip();
                    reader.MoveToContent();
                }
                reader.ReadStartElement("Body", SoapNs);
                reader.MoveToContent();

                string name = (request.Headers["SOAPAction"] ?? "").Trim('"', ' ');
                // Only the text after the last slash of SOAPAction picks the method, so any
                // namespace before it is accepted, whereas ASMX by default matches the whole
                // action URI.
                name = name.Length > 0 ? name.Substring(name.LastIndexOf('/') + 1) : reader.LocalName;
                Operation op = Find(name);
                if (op == null)
                {
                    throw new InvalidOperationException("Unknown web method " + name + ".");
                }

                object[] args = (object[])op.Request.Deserialize(reader);
                object result = op.Method.Invoke(service, args);

                List<object> outputs = new List<object>();
                if (op.Method.ReturnType != typeof(void))
                {
                    outputs.Add(result);
                }
                ParameterInfo[] parameters = op.Method.GetParameters();
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (parameters[i].ParameterType.IsByRef)
                    {
                        outputs.Add(args[i]);
                    }
                }
                return Envelope(w => op.Response.Serialize(w, outputs.ToArray()));
            }
        }

        private static byte[] Envelope(Action<XmlWriter> writeBody)
        {
            MemoryStream ms = new MemoryStream();
            // Without character checks, text such as the 0x1C field ends goes out as &#x1C;.
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), CheckCharacters = false };
            using (XmlWriter w = XmlWriter.Create(ms, settings))
            {
                w.WriteStartDocument();
                w.WriteStartElement("soap", "Envelope", SoapNs);
                w.WriteAttributeString("xmlns", "xsi", null, XmlSchema.InstanceNamespace);
                w.WriteAttributeString("xmlns", "xsd", null, XmlSchema.Namespace);
                w.WriteStartElement("Body", SoapNs);
                writeBody(w);
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndDocument();
            }
            return ms.ToArray();
        }
    }
}
