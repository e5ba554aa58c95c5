/*
 * Maps typed settings to and from a key/value DataTable whose key column is Int32 and whose value
 * column is String. The constructor builds a schema-only template table, and CreateSettingsTable
 * hands out empty copies of it. GetSettingRow finds a row by key, and the typed getters and the
 * CreateRow/AddRow overloads convert between values and the stored text. Conversion failures are
 * wrapped in MappingConvertException carrying the row's key, so a caller can tell which setting
 * was bad.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.CommonUnits.SettingsMapping
{
    public class MapperHelper
    {
        /// <summary>
        /// Column and table names are protected so that overrides of InitializeSettingsTable can
        /// use them.
        /// </summary>
        protected string keyFieldName;
        protected string valueFieldName;
        protected string settingsTableName;
        private DataTable settingsTable;

        /// <summary>
        /// Text stored for true and false; CreateRow(bool) writes these and GetBooleanValue accepts
        /// only these, so booleans round-trip.
        /// </summary>
        private string booleanTrueValue = "1";
        private string booleanFalseValue = "0";

        public MapperHelper(string keyFieldName, string valueFieldName, string settingsTableName)
        {
            if (keyFieldName == null) throw new ArgumentNullException("keyFieldName");
            if (valueFieldName == null) throw new ArgumentNullException("valueFieldName");
            if (settingsTableName == null) throw new ArgumentNullException("settingsTableName");

            this.keyFieldName = keyFieldName;
            this.valueFieldName = valueFieldName;
            this.settingsTableName = settingsTableName;
            // InitializeSettingsTable is virtual and called here, so an override runs before any
            // derived constructor body and can rely only on the three names set above.
            settingsTable = InitializeSettingsTable();
        }

        protected virtual DataTable InitializeSettingsTable()
        {
            DataColumn keyColumn = new DataColumn(keyFieldName, typeof(Int32));
            DataColumn valueColumn = new DataColumn(valueFieldName, typeof(String));

            DataTable settingsTable = new DataTable(settingsTableName);
            settingsTable.Columns.Add(keyColumn);
            settingsTable.Columns.Add(valueColumn);

            return settingsTable;
        }

        public DataTable CreateSettingsTable()
        {
            // Clone copies the columns and the table name but no rows, so each caller gets an
            // independent empty table.
            return settingsTable.Clone();
        }

        public DataRow GetSettingRow(DataTable table, int keyValue)
        {
            if (table == null) throw new ArgumentNullException("table");
            // Builds a filter expression such as "Id = 7" for keyFieldName Id and key 7, inserting
            // the key field name as it is. Only the first matching row is returned, or null when
            // none matches.
            DataRow[] rows = table.Select(String.Format("{0} = {1}", keyFieldName, keyValue.ToString()));

            if (rows.Length == 0) return null;
            return rows[0];
        }

        public string GetStringValue(DataRow row)
        {
            if (row == null) throw new ArgumentNullException("row");
            return row[valueFieldName].ToString();
        }

        public int GetIntegerValue(DataRow row)
        {
            if (row == null) throw new ArgumentNullException("row");

            try
            {
                // The value column holds text, so "42" converts to 42, while "abc" or an
                // out-of-range number fails and is rethrown with the key.
                return Convert.ToInt32(row[valueFieldName]);
            }
            catch (Exception ex)
            {
                int keyValue = Convert.ToInt32(row[keyFieldName]);
                throw new MappingConvertException(keyValue, ex);
            }
        }

        public int? GetNullableIntegerValue(DataRow row)
        {
            if (row == null) throw new ArgumentNullException("row");

            try
            {
                // A DBNull value, as written by CreateRow(int?) for null, maps back to null before
                // any conversion.
                if (row[valueFieldName] == DBNull.Value)
                {
                    return null;
                }

                return new Nullable<int>(Convert.ToInt32(row[valueFieldName]));
            }
            catch (Exception ex)
            {
                int keyValue = Convert.ToInt32(row[keyFieldName]);
                throw new MappingConvertException(keyValue, ex);
            }
        }

        public long GetLongValue(DataRow row)
        {
            if (row == null) throw new ArgumentNullException("row");

            try
            {
                return Convert.ToInt64(row[valueFieldName]);
            }
            catch (Exception ex)
            {
                int keyValue = Convert.ToInt32(row[keyFieldName]);
                throw new MappingConvertException(keyValue, ex);
            }
        }

        public byte GetByteValue(DataRow row)
        {
            if (row == null) throw new ArgumentNullException("row");

            try
            {
                // Convert.ToByte accepts "0" to "255"; "256" overflows and is reported with the
                // key.
                return Convert.ToByte(row[valueFieldName]);
            }
            catch (Exception ex)
            {
                int keyValue = Convert.ToInt32(row[keyFieldName]);
                throw new MappingConvertException(keyValue, ex);
            }
        }

        public bool GetBooleanValue(DataRow row)
        {
            if (row == null) throw new ArgumentNullException("row");

            string s = row[valueFieldName].ToString();
            // The comparison is exact and ordinal: "1" is true and "0" is false, while "true" or "
            // 1" fails with no inner exception.
            if (s == booleanTrueValue) return true;
            if (s == booleanFalseValue) return false;

            int keyValue = Convert.ToInt32(row[keyFieldName]);
            throw new MappingConvertException(keyValue);
        }

        /// <summary>
        /// The CreateRow overloads only build a detached row from the given table's schema; the
        /// matching AddRow overload also appends it to the table's Rows.
        /// </summary>
        public DataRow CreateRow(int key, string value, DataTable table)
        {
            if (value == null) throw new ArgumentNullException("value");
            if (table == null) throw new ArgumentNullException("table");

            DataRow row = table.NewRow();
            row[keyFieldName] = key;
            row[valueFieldName] = value;

            return row;
        }

        public void AddRow(int key, string value, DataTable table)
        {
            DataRow row = CreateRow(key, value, table);
            table.Rows.Add(row);
        }

        public DataRow CreateRow(int key, int value, DataTable table)
        {
            if (table == null) throw new ArgumentNullException("table");

            DataRow row = table.NewRow();
            row[keyFieldName] = key;
            // Numbers are stored through ToString so that the getters can parse them back with
            // Convert.
            row[valueFieldName] = value.ToString();

            return row;
        }

        public void AddRow(int key, int value, DataTable table)
        {
            DataRow row = CreateRow(key, value, table);
            table.Rows.Add(row);
        }

        public DataRow CreateRow(int key, int? value, DataTable table)
        {
            if (table == null) throw new ArgumentNullException("table");

            DataRow row = table.NewRow();
            row[keyFieldName] = key;

            if (value.HasValue)
            {
                row[valueFieldName] = value.Value.ToString();
            }
            else
            {
                // Null is stored as DBNull rather than as text, and GetNullableIntegerValue turns
                // it back into null.
                row[valueFieldName] = DBNull.Value;
            }

            return row;
        }

        public void AddRow(int key, int? value, DataTable table)
        {
            DataRow row = CreateRow(key, value, table);
            table.Rows.Add(row);
        }

        public DataRow CreateRow(int key, long value, DataTable table)
        {
            if (table == null) throw new ArgumentNullException("table");

            DataRow row = table.NewRow();
            row[keyFieldName] = key;
            row[valueFieldName] = value.ToString();

            return row;
        }

        public void AddRow(int key, long value, DataTable table)
        {
            DataRow row = CreateRow( key, value, table );
            table.Rows.Add( row );
        }


        public DataRow CreateRow(int key, byte value, DataTable table)
        {
            if (table == null) throw new ArgumentNullException("table");

            DataRow row = table.NewRow();
            row[keyFieldName] = key;
            row[valueFieldName] = value.ToString();

            return row;
        }

        public void AddRow(int key, byte value, DataTable table)
        {
            DataRow row = CreateRow( key, value, table );
            table.Rows.Add( row );
        }

        public DataRow CreateRow(int key, bool value, DataTable table)
        {
            if (table == null) throw new ArgumentNullException("table");

            DataRow row = table.NewRow();
            row[keyFieldName] = key;
            row[valueFieldName] = value ? booleanTrueValue : booleanFalseValue;

            return row;
        }

        public void AddRow(int key, bool value, DataTable table)
        {
            DataRow row = CreateRow(key, value, table);
            table.Rows.Add(row);
        }
    }


    /// <summary>
    /// Carries the key of the setting that failed to convert; the message is empty when an inner
    /// exception is supplied, so the cause is in InnerException.
    /// </summary>
    public class MappingConvertException : Exception
    {
        public int KeyValue
        {
            get { return keyValue; }
        }

        public MappingConvertException(int keyValue)
        {
            this.keyValue = keyValue;
        }

        public MappingConvertException(int keyValue, Exception innerException)
            : base( String.Empty, innerException )
        {
            this.keyValue = keyValue;
        }

        private int keyValue;
    }
}
