/*
 * Maps each DataTable row to a new object by reflection. A separate static helper returns a
 * document's outer XML, or an empty string for a null document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// 按列名与可写公共属性名对应，把 DataTable 的每一行转成一个 T
    /// </summary>
    public class ConvertHelper<T> where T : new()
    {
        public List<T> ConvertToList(DataTable table)
        {
            // A null table gives null, not an empty list. A table with no rows gives an empty
            // list.
            if (table == null) return null;
            List<T> list = new List<T>();
            PropertyInfo[] props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (DataRow row in table.Rows)
            {
                T item = new T();
                foreach (PropertyInfo p in props)
                {
                    // Properties with no matching column, and read-only properties, keep the value
                    // that new T() gave them. A DBNull cell is skipped in the same way.
                    if (!p.CanWrite || !table.Columns.Contains(p.Name)) continue;
                    object value = row[p.Name];
                    if (value == DBNull.Value) continue;
                    // Nullable types are unwrapped first, so an int? property receives
                    // Convert.ChangeType(value, int). An enum property is set from the column's
                    // integer value; for example, 2 becomes the member whose value is 2.
                    Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    p.SetValue(item, type.IsEnum ? Enum.ToObject(type, Convert.ToInt32(value)) : Convert.ChangeType(value, type), null);
                }
                list.Add(item);
            }
            return list;
        }
    }
}

namespace Common.Encryption
{
    public static class ConvertHelper
    {
        public static string ConvertXmlToString(System.Xml.XmlDocument doc)
        {
            return doc == null ? string.Empty : doc.OuterXml;
        }
    }
}
