// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// Procedures on the time models: <timemodels> with their <modelframes> and <modelbreaks> (columns in data.xml).

using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DbStandIn
{
    public static partial class Procedures
    {
        static readonly string[] ModelColumns = { "model_id", "name", "type", "frame_check_k", "frame_check_g", "round_day",
            "inclusiv_hours_val", "inclusiv_type", "max_hours_zk_val", "max_hours_day_val", "fix_hours_month_val", "short_break" };
        static readonly string[] FrameColumns = { "id", "weekday", "frame_begin", "frame_end", "plan_time",
            "coretime1_begin", "coretime1_end", "coretime2_begin", "coretime2_end" };
        static readonly string[] BreakColumns = { "id", "break_val", "break_treshold_val", "break_treshold_under",
            "break_begin_plan", "break_end_plan" };

        /// <summary>spWebGetTimeModelList(@Personalnummer): all time models.</summary>
        public static void spWebGetTimeModelList(Call c)
        {
            c.Xml(new XElement("ListOfTimeModel", c.Store.Rows("timemodels").Select(m =>
                new XElement("TimeModel", new XElement("model_id", m.Str("model_id")), new XElement("model_name", m.Str("name"))))));
            c.Status(0, "OK");
        }

        /// <summary>spWebGetTimeModelDetails(@Personalnummer, @model_id): the model with its frames and breaks.</summary>
        public static void spWebGetTimeModelDetails(Call c)
        {
            XElement model = TimeModel(c);
            if (model == null) return;
            string id = model.Str("model_id");
            c.Xml(new XElement("TimeModelDetails", new XElement("TimeModelDetail", Columns(model, ModelColumns),
                new XElement("ListOfModelFrame", Parts(c.Store, "modelframes", id).Select(f => new XElement("ModelFrame", Columns(f, FrameColumns)))),
                new XElement("ListOfModelBreak", Parts(c.Store, "modelbreaks", id).Select(b => new XElement("ModelBreak", Columns(b, BreakColumns)))))));
            c.Status(0, "OK");
        }

        /// <summary>spDeleteTimeModel(@Personalnummer, @model_id as text): removes the model with its frames and breaks.</summary>
        public static void spDeleteTimeModel(Call c)
        {
            XElement model = TimeModel(c);
            if (model == null) return;
            Parts(c.Store, "modelframes", model.Str("model_id")).Remove();
            Parts(c.Store, "modelbreaks", model.Str("model_id")).Remove();
            model.Remove();
            c.Status(0, "OK");
        }

        /// <summary>
        /// spWebUpdateTimeModel(@Personalnummer, @model_id, @model_data): @model_data is the DataContract XML of
        /// TimeModelDetail; it replaces the model's columns, frames and breaks. Frames and breaks without id get new ids.
        /// </summary>
        public static void spWebUpdateTimeModel(Call c)
        {
            XElement model = TimeModel(c);
            if (model == null) return;
            XElement data = XElement.Parse(c.Str("@model_data") ?? "<TimeModelDetail/>");
            string id = model.Str("model_id");
            foreach (string column in ModelColumns.Skip(1))
                model.Put(column, Value(data, column));
            StoreParts(c.Store, "modelframes", "frame", id, data.Element("ListOfModelFrame")?.Elements("ModelFrame"), FrameColumns);
            StoreParts(c.Store, "modelbreaks", "break", id, data.Element("ListOfModelBreak")?.Elements("ModelBreak"), BreakColumns);
            c.Status(0, "OK");
        }

        static XElement TimeModel(Call c)
        {
            string id = c.Str("@model_id")?.Trim();
            XElement model = c.Store.Find("timemodels", "model_id", id);
            if (model == null) c.Status(1, "Zeitmodell " + id + " unbekannt.");
            return model;
        }

        static IEnumerable<XElement> Parts(Store store, string list, string modelId) =>
            store.Rows(list).Where(r => r.Str("model_id") == modelId);

        static IEnumerable<XElement> Columns(XElement row, string[] columns) =>
            columns.Where(col => row.Str(col) != null).Select(col => new XElement(col, row.Str(col)));

        /// <summary>The element's text; null when it is missing or i:nil.</summary>
        static string Value(XElement parent, string name)
        {
            XElement e = parent.Element(name);
            return e == null || e.Attributes().Any(a => a.Name.LocalName == "nil" && a.Value == "true") ? null : e.Value;
        }

        static void StoreParts(Store store, string list, string rowName, string modelId, IEnumerable<XElement> items, string[] columns)
        {
            Parts(store, list, modelId).Remove();
            foreach (XElement item in items ?? Enumerable.Empty<XElement>())
            {
                XElement row = store.Add(list, new XElement(rowName, new XAttribute("model_id", modelId)));
                foreach (string column in columns)
                    row.Put(column, Value(item, column));
                if ((row.Int("id") ?? 0) == 0) row.Put("id", store.NextId(list));
            }
        }
    }
}
