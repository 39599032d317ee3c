using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SharpKom.Server
{
    // The offline cache: the bodies of the texts read, kept in a file between connections. A body
    // never changes, so a cached one is used again; statuses are always fetched anew.
    public partial class Server
    {
        /// <summary>Writes the cached bodies to the file.</summary>
        public void SaveOfflineCache(string fileName)
        {
            var c = cache;
            var settings = new XmlWriterSettings { Indent = true, CheckCharacters = false };
            using (var writer = XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartElement("OfflineCache");
                foreach (uint textNo in c.Texts.Numbers())
                {
                    string body = c.Texts.Peek(textNo).RawData;
                    if (body == null)
                        continue;
                    writer.WriteStartElement("Text");
                    writer.WriteAttributeString("no", textNo.ToString());
                    writer.WriteString(System.Convert.ToBase64String(ReceiveBuffer.defaultEncoding.GetBytes(body)));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>Puts the bodies of the file into the cache, so they are not fetched again; a missing file is no error.</summary>
        public void LoadOfflineCache(string fileName)
        {
            if (!File.Exists(fileName))
                return;
            var c = cache;
            var doc = new XmlDocument();
            doc.Load(fileName);
            foreach (XmlElement element in doc.DocumentElement.GetElementsByTagName("Text"))
            {
                var text = c.Texts.Get(uint.Parse(element.GetAttribute("no")));
                lock (c.Sync)
                    if (text.RawData == null)
                        text.RawData = ReceiveBuffer.defaultEncoding.GetString(System.Convert.FromBase64String(element.InnerText));
            }
        }
    }
}
