using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ContentSerialization
{
    /// <summary>
    /// Reads and writes the public read/write properties of an object as SDL text: one tag a
    /// line, the property's name followed by its value as an SDL literal.
    /// </summary>
    public static class SdlSerializer
    {
        /// <summary>
        /// When true, a property that the file does not hold keeps its default; when false,
        /// Deserialize throws.
        /// </summary>
        public static bool IgnoreMissing { get; set; }

        public static void Serialize<T>(string filePath, T instance)
        {
            string folder = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);

            using (StreamWriter writer = new StreamWriter(filePath, false))
            {
                foreach (PropertyInfo property in GetProperties(typeof(T)))
                {
                    object value = property.GetValue(instance, null);
                    // SDL writes its boolean literals in lower case.
                    string literal = value is bool ? ((bool)value ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
                    writer.WriteLine(property.Name + " " + literal);
                }
            }
        }

        public static T Deserialize<T>(string filePath) where T : new()
        {
            T instance = new T();
            Dictionary<string, PropertyInfo> properties = GetProperties(typeof(T)).ToDictionary(p => p.Name);
            HashSet<string> found = new HashSet<string>();

            foreach (string line in File.ReadAllLines(filePath))
            {
                string[] parts = line.Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                PropertyInfo property;
                if (parts.Length == 0 || !properties.TryGetValue(parts[0], out property))
                    continue;

                string literal = parts.Length > 1 ? parts[1].Trim() : string.Empty;
                property.SetValue(instance, Convert.ChangeType(literal, property.PropertyType, CultureInfo.InvariantCulture), null);
                found.Add(property.Name);
            }

            if (!IgnoreMissing)
                foreach (string name in properties.Keys)
                    if (!found.Contains(name))
                        throw new InvalidDataException("The file " + filePath + " holds no value for " + name + ".");

            return instance;
        }

        /// <summary>
        /// The type's public read/write properties, in declaration order.
        /// </summary>
        private static IEnumerable<PropertyInfo> GetProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.MetadataToken);
        }
    }
}
