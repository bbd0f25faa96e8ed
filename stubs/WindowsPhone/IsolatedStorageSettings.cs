// Stand-in for the phone's runtime: the application's settings, kept in .NET's own isolated
// store (one file of serialized entries) and read back at the next start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Linq;
using System.Xml.Linq;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings sApplicationSettings;
        private Dictionary<string, object> mValues = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (sApplicationSettings == null)
                {
                    sApplicationSettings = new IsolatedStorageSettings();
                    sApplicationSettings.Load();
                }
                return sApplicationSettings;
            }
        }

        /// <summary>
        /// Emulator: a new process starts, so the settings are read from the store again.
        /// </summary>
        public static void Unload()
        {
            sApplicationSettings = null;
        }

        public object this[string key]
        {
            get { return mValues[key]; }
            set { mValues[key] = value; }
        }

        public bool Contains(string key)
        {
            return mValues.ContainsKey(key);
        }

        /// <summary>
        /// The entries reach the store only when Save is called here, while the phone also saves
        /// ApplicationSettings by itself when the app closes normally, so values set without Save
        /// are lost here after Unload.
        /// </summary>
        public void Save()
        {
            XElement root = new XElement("Settings");
            foreach (KeyValuePair<string, object> entry in mValues)
            {
                XDocument value = new XDocument();
                using (XmlWriter writer = value.CreateWriter())
                {
                    new DataContractSerializer(entry.Value.GetType()).WriteObject(writer, entry.Value);
                }
                root.Add(new XElement("Entry", new XAttribute("Key", entry.Key),
                    new XAttribute("Type", entry.Value.GetType().AssemblyQualifiedName), value.Root));
            }
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.CreateFile(FileName))
            {
                root.Save(stream);
            }
        }

        private void Load()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName)) return;
                using (Stream stream = store.OpenFile(FileName, FileMode.Open))
                {
                    foreach (XElement entry in XElement.Load(stream).Elements("Entry"))
                    {
                        Type type = Type.GetType((string)entry.Attribute("Type"));
                        using (XmlReader reader = entry.Elements().First().CreateReader())
                        {
                            mValues[(string)entry.Attribute("Key")] = new DataContractSerializer(type).ReadObject(reader);
                        }
                    }
                }
            }
        }
    }
}
