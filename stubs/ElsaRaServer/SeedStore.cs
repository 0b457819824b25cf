// Stands in for the back-office server's database: the seed file (JSON a person can read and edit)
// loaded into memory, the rows a request selects, and the write log.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElsaRaServer
{
    public class SeedStore
    {
        private readonly JObject root;
        private readonly string logPath;

        public SeedStore(string seedPath, string logPath)
        {
            root = JObject.Parse(File.ReadAllText(seedPath));
            this.logPath = logPath;
        }

        public JObject Server => (JObject) root["Server"] ?? new JObject();

        public IEnumerable<JObject> Users => (root["Users"] as JArray ?? new JArray()).OfType<JObject>();

        public string Message(string name, params object[] args)
        {
            var text = (string) root["Messages"]?[name] ?? name;
            return string.Format(text, args);
        }

        /// <summary>
        /// What the seed says a transaction (or a service call of the same name) does: a "Table" to
        /// read with "Keys" (request key -> column), an "Insert" table, or an "Update" table with "Keys".
        /// </summary>
        public JObject Spec(string name)
        {
            return root["Transactions"]?[name] as JObject;
        }

        public JArray Table(string name)
        {
            var tables = (JObject) root["Tables"] ?? (JObject) (root["Tables"] = new JObject());
            return tables[name] as JArray ?? (JArray) (tables[name] = new JArray());
        }

        /// <summary>
        /// Rows of the spec's table matching the request's keys. A key with an empty value, or one
        /// the row does not carry, does not filter; values compare without regard to case.
        /// </summary>
        public List<JObject> Select(JObject spec, IDictionary<string, string> request)
        {
            var rows = Table((string) spec["Table"]).OfType<JObject>();
            var keys = spec["Keys"] as JObject;
            if (keys != null)
            {
                foreach (var key in keys.Properties())
                {
                    string value;
                    if (!request.TryGetValue(key.Name, out value) || string.IsNullOrEmpty(value))
                        continue;
                    var column = (string) key.Value;
                    DateTime bound;
                    if ((column.StartsWith(">=") || column.StartsWith("<=")) && DateTime.TryParse(value, out bound))
                    {
                        // ">=Date" / "<=Date": the row's date (day only) is on or after / on or before the request's.
                        var after = column.StartsWith(">=");
                        var dateColumn = column.Substring(2);
                        rows = rows.Where(r => r[dateColumn] == null || (after ? ((DateTime) r[dateColumn]).Date >= bound.Date : ((DateTime) r[dateColumn]).Date <= bound.Date));
                        continue;
                    }
                    rows = rows.Where(r => r[column] == null || string.Equals(Text(r[column]), value, StringComparison.OrdinalIgnoreCase));
                }
            }
            return rows.ToList();
        }

        /// <summary>
        /// Applies a write the seed describes plainly: "Insert" adds the request as a row, "Update"
        /// sets the request's values on the rows its keys select. Returns the rows touched.
        /// </summary>
        public int Write(JObject spec, IDictionary<string, string> request, JObject row)
        {
            // "Deduct": the request's "By" value comes off "Column" of the rows in the lists named
            // "Within" of the "Table" rows, selected by "Keys" (request key -> column).
            if (spec?["Deduct"] is JObject deduct && request.TryGetValue((string) deduct["By"], out var by))
            {
                var keys = ((JObject) deduct["Keys"]).Properties().ToList();
                foreach (var r in Table((string) deduct["Table"]).OfType<JObject>().SelectMany(t => (t[(string) deduct["Within"]] as JArray ?? new JArray()).OfType<JObject>())
                    .Where(r => keys.All(k => request.TryGetValue(k.Name, out var v) && string.Equals(Text(r[(string) k.Value]), v, StringComparison.OrdinalIgnoreCase))))
                {
                    var left = (decimal) r[(string) deduct["Column"]] - decimal.Parse(by, System.Globalization.CultureInfo.InvariantCulture);
                    r[(string) deduct["Column"]] = left % 1 == 0 ? new JValue((long) left) : new JValue(left);
                }
            }
            if (spec?["Insert"] != null)
            {
                Table((string) spec["Insert"]).Add(row);
                return 1;
            }
            if (spec?["Update"] != null)
            {
                var target = new JObject { ["Table"] = spec["Update"], ["Keys"] = spec["Keys"] };
                var rows = Select(target, request);
                foreach (var r in rows)
                    foreach (var p in row.Properties().Where(p => !((JObject) spec["Keys"] ?? new JObject()).Properties().Any(k => k.Name == p.Name)))
                        r[p.Name] = p.Value;
                return rows.Count;
            }
            return 0;
        }

        public void Log(string what, string user, string detail)
        {
            lock (this)
            {
                File.AppendAllText(logPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + what + "\t" + user + "\t" + detail + Environment.NewLine);
            }
        }

        public static string Text(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return null;
            return token.Type == JTokenType.String ? (string) token : token.ToString(Formatting.None).Trim('"');
        }

        /// <summary>
        /// The rows as a typed DataSet (one table named after the seed table): a column's type comes
        /// from its first non-null value (true/false, whole number, decimal number, date, else text).
        /// </summary>
        public static DataSet ToDataSet(string tableName, IList<JObject> rows)
        {
            var table = new DataTable(tableName);
            foreach (var name in rows.SelectMany(r => r.Properties()).Select(p => p.Name).Distinct())
            {
                var values = rows.Select(r => r[name]).Where(v => v != null && v.Type != JTokenType.Null).ToList();
                table.Columns.Add(name, ColumnType(values));
            }
            foreach (var r in rows)
            {
                var row = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    var v = r[column.ColumnName];
                    row[column] = v == null || v.Type == JTokenType.Null ? DBNull.Value : v.ToObject(column.DataType);
                }
                table.Rows.Add(row);
            }
            var set = new DataSet("NewDataSet");
            set.Tables.Add(table);
            return set;
        }

        private static Type ColumnType(List<JToken> values)
        {
            var first = values.FirstOrDefault();
            switch (first?.Type)
            {
                case JTokenType.Boolean: return typeof(bool);
                case JTokenType.Integer: return values.All(v => v.Type == JTokenType.Integer && (long) v >= int.MinValue && (long) v <= int.MaxValue) ? typeof(int) : typeof(long);
                case JTokenType.Float: return typeof(decimal);
                case JTokenType.Date: return typeof(DateTime);
                default: return typeof(string);
            }
        }
    }
}
