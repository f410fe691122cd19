// Stand-in for the ExcelDataReader.DataSet package, which the package source does not serve.
// It holds only the members Class/IExcelFile.cs calls: AsDataSet, ExcelDataSetConfiguration.ConfigureDataTable
// and ExcelDataTableConfiguration.UseHeaderRow. Every sheet is read through IExcelDataReader.
using System;
using System.Data;

namespace ExcelDataReader
{
    public class ExcelDataSetConfiguration
    {
        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
    }

    public class ExcelDataTableConfiguration
    {
        public bool UseHeaderRow { get; set; }
    }

    public static class ExcelDataReaderExtensions
    {
        /// <summary>
        /// One DataTable per sheet, named after the sheet; with UseHeaderRow the first row gives the column names.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader reader, ExcelDataSetConfiguration configuration = null)
        {
            DataSet result = new DataSet();
            do
            {
                ExcelDataTableConfiguration tableConfiguration = configuration?.ConfigureDataTable?.Invoke(reader) ?? new ExcelDataTableConfiguration();
                DataTable table = new DataTable(reader.Name);
                bool header = tableConfiguration.UseHeaderRow;
                while (reader.Read())
                {
                    if (header)
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                            AddColumn(table, Convert.ToString(reader.GetValue(i)));
                        header = false;
                        continue;
                    }
                    while (table.Columns.Count < reader.FieldCount)
                        AddColumn(table, "");
                    object[] values = new object[table.Columns.Count];
                    for (int i = 0; i < reader.FieldCount; i++)
                        values[i] = reader.GetValue(i) ?? DBNull.Value;
                    for (int i = reader.FieldCount; i < values.Length; i++)
                        values[i] = DBNull.Value;
                    table.Rows.Add(values);
                }
                result.Tables.Add(table);
            }
            while (reader.NextResult());
            return result;
        }

        static void AddColumn(DataTable table, string name)
        {
            if (string.IsNullOrEmpty(name))
                name = "Column" + table.Columns.Count;
            string unique = name;
            for (int n = 1; table.Columns.Contains(unique); n++)
                unique = name + "_" + n;
            // Columns are always typed object in this stub, while the library's AsDataSet by
            // default (UseColumnDataType) gives each column the type of the first value read for
            // it and falls back to object only when the column's values are of mixed types.
            table.Columns.Add(unique, typeof(object));
        }
    }
}
