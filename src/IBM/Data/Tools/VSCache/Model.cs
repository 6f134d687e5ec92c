using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.VSCache
{
    /// <summary>
    /// The provider's cache of the objects that a server's catalog does not describe, such as the
    /// definitions of the DADX web services deployed from the IDE. Each connection (server and
    /// database) has one XML file in CacheFolder; in it, each object is an element named after its
    /// kind (the provider's VSCacheElementStr) with a name attribute, and kept as it was stored.
    /// </summary>
    public class Model
    {
        private const string RootName = "VSCACHE";
        private static readonly object fileLock = new object();
        private static string cacheFolder;

        private Model()
        {
        }

        /// <summary>The cache, shared by all connections.</summary>
        public static Model createMaster()
        {
            return new Model();
        }

        /// <summary>The folder of the cache files; by default IBM\VSCache in the user's local application data.</summary>
        public static string CacheFolder
        {
            get
            {
                if (cacheFolder == null)
                    cacheFolder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IBM"), "VSCache");
                return cacheFolder;
            }
            set { cacheFolder = value; }
        }

        /// <summary>The stored XML of the object of the provider's kind and that name; null when none is stored.</summary>
        public string GetVSSpecialServerObject(VSDbProviderObjectBase provider, string name)
        {
            lock (fileLock)
            {
                XmlDocument cache = Load(provider.VsConnectionInst);
                XmlElement element = Find(cache, provider.VSCacheElementStr, name);
                return element == null ? null : element.OuterXml;
            }
        }

        /// <summary>
        /// Stores the object's XML, whose root element carries the object's name in a name
        /// attribute, under the provider's kind; an object of that name is replaced. Gives the
        /// stored XML, or null when the XML has no name.
        /// </summary>
        public string SetVSSpecialServerObjects(VSDbProviderObjectBase provider, string xml)
        {
            XmlDocument objectDoc = new XmlDocument();
            objectDoc.XmlResolver = null;
            objectDoc.LoadXml(xml);
            XmlAttribute nameAttribute = objectDoc.DocumentElement.Attributes["name"];
            if (nameAttribute == null || nameAttribute.Value.Trim().Length == 0)
                return null;
            lock (fileLock)
            {
                XmlDocument cache = Load(provider.VsConnectionInst);
                XmlElement old = Find(cache, provider.VSCacheElementStr, nameAttribute.Value);
                if (old != null)
                    cache.DocumentElement.RemoveChild(old);
                XmlElement stored = cache.CreateElement(provider.VSCacheElementStr);
                foreach (XmlAttribute attribute in objectDoc.DocumentElement.Attributes)
                    stored.SetAttribute(attribute.Name, attribute.Value);
                stored.InnerXml = objectDoc.DocumentElement.InnerXml;
                cache.DocumentElement.AppendChild(stored);
                Save(provider.VsConnectionInst, cache);
                return stored.OuterXml;
            }
        }

        /// <summary>Forgets the object of the provider's kind and that name; true when there was one.</summary>
        public bool RemoveVSSpecialObject(VSDbProviderObjectBase provider, string name)
        {
            lock (fileLock)
            {
                XmlDocument cache = Load(provider.VsConnectionInst);
                XmlElement element = Find(cache, provider.VSCacheElementStr, name);
                if (element == null)
                    return false;
                cache.DocumentElement.RemoveChild(element);
                Save(provider.VsConnectionInst, cache);
                return true;
            }
        }

        private static XmlElement Find(XmlDocument cache, string kind, string name)
        {
            foreach (XmlNode node in cache.DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.Name == kind && element.GetAttribute("name") == name)
                    return element;
            }
            return null;
        }

        private static string FileOf(VSConnection connection)
        {
            string key = connection.DbConnectionInst.DataSource + "/" + connection.DbConnectionInst.Database;
            byte[] hash;
            using (SHA1 sha = SHA1.Create())
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key.ToUpperInvariant()));
            StringBuilder fileName = new StringBuilder();
            foreach (byte b in hash)
                fileName.Append(b.ToString("x2"));
            return Path.Combine(CacheFolder, fileName.ToString() + ".xml");
        }

        private static XmlDocument Load(VSConnection connection)
        {
            XmlDocument cache = new XmlDocument();
            cache.XmlResolver = null;
            string file = FileOf(connection);
            if (File.Exists(file))
                cache.Load(file);
            else
                cache.AppendChild(cache.CreateElement(RootName));
            return cache;
        }

        private static void Save(VSConnection connection, XmlDocument cache)
        {
            Directory.CreateDirectory(CacheFolder);
            cache.Save(FileOf(connection));
        }
    }
}
