/*
 * Loads XAML from an XDocument, XmlReader, string or Stream into an object graph. Each public
 * overload wraps its source in a XAML reader parsed against the WPF schema context; the XDocument
 * overload reaches it through the XmlReader overload. The private LoadXaml then uses Convert to
 * copy every node into a XamlObjectWriter and returns the writer's root object.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xaml;
using System.Xml;
using System.Xml.Linq;

namespace VALDETEC.Toolkit.Decoder
{
    public static class XamlUtil
    {
        private static void Convert(XamlReader reader, XamlWriter writer)
        {
            // Disposes the XAML reader once all nodes are copied, or when an exception propagates.
            using (reader)
            {
                while (reader.Read())
                {
                    try
                    {
                        writer.WriteNode(reader);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.Message);
                        // Rethrows after tracing, so the message is logged and the caller still
                        // sees the failure.
                        throw;
                    }
                }
            }
        }

        private static object LoadXaml(XamlReader reader)
        {
            using (XamlObjectWriter objectWriter = new XamlObjectWriter(reader.SchemaContext))
            {
                Convert(reader, objectWriter);
                return objectWriter.Result;
            }
        }

        private static XamlSchemaContext CreateContext()
        {
            return System.Windows.Markup.XamlReader.GetWpfSchemaContext();
        }

        public static object LoadXaml(XDocument document)
        {
            try
            {
                return LoadXaml(document.CreateReader());
            }
            catch (Exception)
            {
                // Any failure, including malformed XAML, yields null here, while the other
                // overloads let exceptions escape.
                return null;
            }
        }

        public static object LoadXaml(XmlReader reader)
        {
            // The caller's reader is disposed here, so it cannot be reused afterwards.
            using (reader)
            {
                return LoadXaml(new XamlXmlReader(reader, CreateContext()));
            }
        }

        public static object LoadXaml(String xml)
        {
            using (TextReader stringReader = new StringReader(xml))
            {
                return LoadXaml(new XamlXmlReader(stringReader, CreateContext()));
            }
        }

        public static object LoadXaml(Stream stream)
        {
            // The caller's stream is disposed here, so it cannot be reused afterwards.
            using (stream)
            {
                return LoadXaml(new XamlXmlReader(stream, CreateContext()));
            }
        }
    }
}
