// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// The "database": data.xml loaded into memory. Each entity is a list element under the root
// (<users>, later <bookings>, <orders>...) holding one element per row, the columns as attributes.
// Nothing is written back to the file; changes live as long as the process.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DbStandIn
{
    public class Store
    {
        /// <summary>Every procedure call runs under this lock; take it too when a test reads or changes rows while clients run.</summary>
        public object Sync { get; } = new object();

        /// <summary>The root element of data.xml.</summary>
        public XElement Root { get; }

        public Store(XElement root) { Root = root; }

        public static Store Load(string file) => new Store(XDocument.Load(file).Root);

        /// <summary>The list element with that name (e.g. "users"), created empty when data.xml has none.</summary>
        public XElement List(string list)
        {
            var e = Root.Element(list);
            if (e == null) Root.Add(e = new XElement(list));
            return e;
        }

        /// <summary>The rows of a list.</summary>
        public IEnumerable<XElement> Rows(string list) => List(list).Elements();

        /// <summary>First row of the list whose attribute equals the value (compared as text, ignoring case), or null.</summary>
        public XElement Find(string list, string attribute, object value)
        {
            if (value == null) return null;
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return Rows(list).FirstOrDefault(r => string.Equals((string)r.Attribute(attribute), text, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Appends a row to a list and returns it.</summary>
        public XElement Add(string list, XElement row)
        {
            List(list).Add(row);
            return row;
        }

        /// <summary>1 + the highest integer value of the attribute in the list (1 for an empty list).</summary>
        public int NextId(string list, string attribute = "id") =>
            Rows(list).Select(r => r.Int(attribute) ?? 0).DefaultIfEmpty(0).Max() + 1;
    }

    /// <summary>Typed reading and writing of row attributes.</summary>
    public static class RowExtensions
    {
        public static string Str(this XElement row, string attribute) => (string)row.Attribute(attribute);

        /// <summary>Integer attribute; null when missing or empty.</summary>
        public static int? Int(this XElement row, string attribute)
        {
            string s = row.Str(attribute);
            return string.IsNullOrEmpty(s) ? (int?)null : int.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>Integer attribute with 0 for missing or empty (flags).</summary>
        public static int Flag(this XElement row, string attribute) => row.Int(attribute) ?? 0;

        /// <summary>Date attribute (ISO 8601, e.g. 2024-05-17T08:00:00); null when missing or empty.</summary>
        public static DateTime? Date(this XElement row, string attribute)
        {
            string s = row.Str(attribute);
            return string.IsNullOrEmpty(s) ? (DateTime?)null : DateTime.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>Sets an attribute (dates as ISO 8601, null removes it).</summary>
        public static XElement Put(this XElement row, string attribute, object value)
        {
            if (value is DateTime d) value = d.ToString("s", CultureInfo.InvariantCulture);
            row.SetAttributeValue(attribute, value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture));
            return row;
        }
    }
}
