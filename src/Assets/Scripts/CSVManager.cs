using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class CSVManager : MonoBehaviour
{
    public List<string> ReadLines(string path)
    {
        List<string> lines = new List<string>();
        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
        {
            if (line.Trim() != string.Empty)
            {
                lines.Add(line);
            }
        }
        return lines;
    }

    public string[] SplitLine(string line)
    {
        string[] columns = line.Split(',', 4);
        for (int i = 0; i < columns.Length; i++)
        {
            string column = columns[i];
            if (column.StartsWith("\""))
            {
                column = column.Substring(1);
            }
            if (column.EndsWith("\""))
            {
                column = column.Substring(0, column.Length - 1);
            }
            columns[i] = column;
        }
        return columns;
    }

    public void WriteLines(string path, List<string> lines)
    {
        File.WriteAllLines(path, lines, new UTF8Encoding(false));
    }
}
