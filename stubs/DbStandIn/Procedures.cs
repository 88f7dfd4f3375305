// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// The stored procedures: every public static method `void spName(Call c)` of the partial class
// Procedures (in any file) is registered under its method name. Add a procedure by adding such a
// method, e.g. in a new file Procedures.Bookings.cs.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace DbStandIn
{
    public static partial class Procedures
    {
        /// <summary>Procedure name (case-insensitive) -> implementation. Tests may add or replace entries.</summary>
        public static readonly Dictionary<string, Action<Call>> Registry = typeof(Procedures)
            .GetMethods(BindingFlags.Public | BindingFlags.Static)
            .Where(m => m.ReturnType == typeof(void) && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(Call))
            .ToDictionary(m => m.Name, m => (Action<Call>)Delegate.CreateDelegate(typeof(Action<Call>), m), StringComparer.OrdinalIgnoreCase);

        /// <summary>An element for @XMLResult, or null (left out) when the value is null; dates as yyyy-MM-ddTHH:mm:ss.</summary>
        static XElement E(string name, object value) =>
            value == null ? null : new XElement(name, value is DateTime d ? d.ToString("s", CultureInfo.InvariantCulture) : value);

        /// <summary>The caller's user row; null (status 2 set) when @Personalnummer is unknown.</summary>
        static XElement User(Call c)
        {
            XElement user = c.Store.Find("users", "persnr", c.Int("@Personalnummer"));
            if (user == null) c.Status(2, "Personalnummer unbekannt.");
            return user;
        }

        /// <summary>The person's row of the absences list for that day, or null.</summary>
        static XElement Absence(Store store, string persnr, DateTime day) => store.Rows("absences")
            .FirstOrDefault(a => a.Str("persnr") == persnr && a.Date("date") == day.Date);

        /// <summary>The user a call acts for: the caller, or the member given by @team_leader_for when the caller leads them; null (status set) otherwise.</summary>
        static XElement Target(Call c)
        {
            XElement user = User(c);
            int member = c.Int("@team_leader_for") ?? 0;
            if (user == null || member == 0 || member == user.Int("persnr")) return user;
            XElement target = c.Store.Find("users", "persnr", member);
            if (target == null || target.Int("leader") != user.Int("persnr"))
            {
                c.Status(4, "Keine Berechtigung fuer Personalnummer " + member + ".");
                return null;
            }
            return target;
        }
    }

    /// <summary>One stored procedure call: the inputs the client sent, the outputs the procedure sets.</summary>
    public class Call
    {
        public string Procedure { get; }
        public Store Store { get; }

        /// <summary>Every parameter the client sent (output ones too), by name with '@'; null values are NULL.</summary>
        public Dictionary<string, object> Inputs { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Output values by name with '@'. Only parameters the client declared as OUTPUT are sent back; unset ones come back NULL.</summary>
        public Dictionary<string, object> Outputs { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public Call(string procedure, Store store)
        {
            Procedure = procedure;
            Store = store;
        }

        static string Key(string name) => name.StartsWith("@") ? name : "@" + name;

        /// <summary>True when the client sent the parameter (even as NULL).</summary>
        public bool Has(string name) => Inputs.ContainsKey(Key(name));

        /// <summary>The raw input value; null when NULL or absent.</summary>
        public object Value(string name) => Inputs.TryGetValue(Key(name), out object v) ? v : null;

        /// <summary>Input as string; null when NULL or absent.</summary>
        public string Str(string name)
        {
            object v = Value(name);
            return v == null ? null : v is DateTime d ? d.ToString("s", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>Input as int; null when NULL, absent or an empty string.</summary>
        public int? Int(string name)
        {
            object v = Value(name);
            if (v == null || (v is string s && s.Trim() == "")) return null;
            return v is bool b ? (b ? 1 : 0) : Convert.ToInt32(v, CultureInfo.InvariantCulture);
        }

        /// <summary>Input as DateTime; null when NULL, absent or an empty string.</summary>
        public DateTime? Date(string name)
        {
            object v = Value(name);
            if (v == null || (v is string s && s.Trim() == "")) return null;
            return v is DateTime d ? d : DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        /// <summary>Sets an output; it is converted to the type the client declared (null = NULL).</summary>
        public void Set(string name, object value) => Outputs[Key(name)] = value;

        /// <summary>Sets @statuscode and @statustext.</summary>
        public void Status(int code, string text)
        {
            Set("@statuscode", code);
            Set("@statustext", text);
        }

        /// <summary>Sets @XMLResult to the element's text (no XML declaration, namespaces dropped, unformatted).</summary>
        public void Xml(XElement result) => Set("@XMLResult", WithoutNamespaces(result).ToString(SaveOptions.DisableFormatting));

        static XElement WithoutNamespaces(XElement e) => new XElement(e.Name.LocalName,
            e.Attributes().Where(a => !a.IsNamespaceDeclaration).Select(a => new XAttribute(a.Name.LocalName, a.Value)),
            e.Nodes().Select(n => n is XElement child ? WithoutNamespaces(child) : n));
    }
}
