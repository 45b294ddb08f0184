// Stand-in for the Windows per-user settings store. Mono's LocalFileSettingsProvider does not save
// string collections and blanks settings it did not load, so the host hands the add-in's settings
// to this provider: one XML file, SEQUENCEMAKER_SETTINGS or ~/.local/share/SequenceMaker/user.xml.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ExcelHost
{
    public class SettingsStore : SettingsProvider, IApplicationSettingsProvider
    {
        public static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("SEQUENCEMAKER_SETTINGS")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SequenceMaker", "user.xml");
            }
        }

        /// <summary>Puts the add-in's settings (SequenceMaker.Properties.Settings) in this store.</summary>
        public static void Install(Type settingsType)
        {
            var settings = (ApplicationSettingsBase)settingsType.GetProperty("Default").GetValue(null);
            var store = new SettingsStore();
            store.Initialize("SettingsStore", new NameValueCollection());
            if (settings.Providers["SettingsStore"] == null) settings.Providers.Add(store);
            foreach (SettingsProperty property in settings.Properties) property.Provider = settings.Providers["SettingsStore"];
            settings.Reload();
        }

        public override string ApplicationName { get; set; }

        // Mono's Reset saves the values in memory after asking the store to reset; that save is skipped.
        private bool resetting;

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            XElement saved = File.Exists(FilePath) ? XElement.Load(FilePath) : new XElement("settings");
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                var value = new SettingsPropertyValue(property);
                XElement element = saved.Elements("setting").FirstOrDefault(e => (string)e.Attribute("name") == property.Name);
                string text = element != null ? element.Value : property.DefaultValue as string;
                if (text != null) value.PropertyValue = Parse(text, property.PropertyType);
                value.IsDirty = false;
                values.Add(value);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            if (resetting)
            {
                resetting = false;
                return;
            }
            var root = new XElement("settings");
            // Every value is written, application-scoped ones too, whereas
            // LocalFileSettingsProvider saves only user-scoped settings.
            foreach (SettingsPropertyValue value in collection)
            {
                root.Add(new XElement("setting", new XAttribute("name", value.Name), Format(value.PropertyValue)));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            root.Save(FilePath);
        }

        private static object Parse(string text, Type type)
        {
            if (type == typeof(StringCollection))
            {
                using (var reader = new StringReader(text)) return new XmlSerializer(typeof(StringCollection)).Deserialize(reader);
            }
            return type == typeof(string) ? text : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string Format(object value)
        {
            if (value is StringCollection)
            {
                using (var writer = new StringWriter())
                {
                    new XmlSerializer(typeof(StringCollection)).Serialize(writer, value);
                    return writer.ToString();
                }
            }
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Always null here, where LocalFileSettingsProvider looks up the value saved by an earlier
        /// version of the program.
        /// </summary>
        public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property) { return null; }

        public void Reset(SettingsContext context)
        {
            File.Delete(FilePath);
            resetting = true;
        }

        /// <summary>
        /// Empty, so nothing is carried over from an earlier version, unlike
        /// LocalFileSettingsProvider's Upgrade.
        /// </summary>
        public void Upgrade(SettingsContext context, SettingsPropertyCollection properties) { }
    }
}
