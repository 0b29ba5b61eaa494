using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Reads a CSV text whose first line names the columns. Cells are read by column name and body
/// line (0 is the first line under the header). Quoted cells may hold commas, line breaks and
/// doubled quotes. An empty cell, or a column the table lacks, reads as 0, "" or false.
/// A cell holding a list separates its entries with '|'.
/// </summary>
public class CsvReaderAdapter
{
    private const char ListSeparator = '|';

    private readonly Dictionary<string, int> _columns = new Dictionary<string, int>();
    private readonly List<List<string>> _body = new List<List<string>>();

    /// <summary>
    /// Name of the table, for messages.
    /// </summary>
    public string Name { get; set; }

    public int BodyLineCount
    {
        get { return _body.Count; }
    }

    /// <summary>
    /// The second argument is kept for the callers' signature and changes nothing.
    /// </summary>
    public CsvReaderAdapter(string strCsvContent, bool unused)
    {
        List<List<string>> rows = Parse(strCsvContent ?? string.Empty);
        if (rows.Count == 0)
        {
            return;
        }
        for (int i = 0; i < rows[0].Count; ++i)
        {
            string column = rows[0][i].Trim();
            if (!_columns.ContainsKey(column))
            {
                _columns.Add(column, i);
            }
        }
        for (int i = 1; i < rows.Count; ++i)
        {
            _body.Add(rows[i]);
        }
    }

    public string GetString(string column, int nLineNumber)
    {
        int index;
        if (!_columns.TryGetValue(column, out index))
        {
            return string.Empty;
        }
        List<string> row = _body[nLineNumber];
        return index < row.Count ? row[index].Trim() : string.Empty;
    }

    public int GetInt(string column, int nLineNumber)
    {
        return ParseInt(GetString(column, nLineNumber));
    }

    public float GetFloat(string column, int nLineNumber)
    {
        return ParseFloat(GetString(column, nLineNumber));
    }

    public short GetWord(string column, int nLineNumber)
    {
        return (short)GetInt(column, nLineNumber);
    }

    public byte GetByte(string column, int nLineNumber)
    {
        return (byte)GetInt(column, nLineNumber);
    }

    /// <summary>
    /// "1" and "true" (any case) read as true; anything else, empty included, as false.
    /// </summary>
    public bool GetBool(string column, int nLineNumber)
    {
        string cell = GetString(column, nLineNumber);
        return cell == "1" || cell.ToLowerInvariant() == "true";
    }

    /// <summary>
    /// The '|'-separated entries of a cell; an empty cell gives an empty list.
    /// </summary>
    public List<string> GetStringList(string column, int nLineNumber)
    {
        string cell = GetString(column, nLineNumber);
        List<string> list = new List<string>();
        if (cell.Length == 0)
        {
            return list;
        }
        foreach (string entry in cell.Split(ListSeparator))
        {
            list.Add(entry.Trim());
        }
        return list;
    }

    public List<int> GetIntList(string column, int nLineNumber)
    {
        return GetStringList(column, nLineNumber).ConvertAll(ParseInt);
    }

    public List<float> GetFloatList(string column, int nLineNumber)
    {
        return GetStringList(column, nLineNumber).ConvertAll(ParseFloat);
    }

    private static int ParseInt(string cell)
    {
        int value;
        if (int.TryParse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return (int)ParseFloat(cell);
    }

    private static float ParseFloat(string cell)
    {
        float value;
        float.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    /// <summary>
    /// Splits the text into rows of cells. Blank lines are skipped.
    /// </summary>
    private static List<List<string>> Parse(string content)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool inQuotes = false;

        for (int i = 0; i < content.Length; ++i)
        {
            char c = content[i];
            if (inQuotes)
            {
                if (c != '"')
                {
                    cell.Append(c);
                }
                else if (i + 1 < content.Length && content[i + 1] == '"')
                {
                    cell.Append('"');
                    ++i;
                }
                else
                {
                    inQuotes = false;
                }
                continue;
            }
            switch (c)
            {
                case '"':
                    inQuotes = true;
                    break;
                case ',':
                    row.Add(cell.ToString());
                    cell.Length = 0;
                    break;
                case '\r':
                    break;
                case '\n':
                    EndRow(rows, ref row, cell);
                    break;
                default:
                    cell.Append(c);
                    break;
            }
        }
        EndRow(rows, ref row, cell);
        return rows;
    }

    private static void EndRow(List<List<string>> rows, ref List<string> row, StringBuilder cell)
    {
        row.Add(cell.ToString());
        cell.Length = 0;
        if (row.Count > 1 || row[0].Trim().Length > 0)
        {
            rows.Add(row);
        }
        row = new List<string>();
    }
}
