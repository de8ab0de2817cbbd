// Stand-in for Qarth's table system: TableMgr reads Resources/Table/NAME.txt (tab-separated, a
// header line of column names, one row a line) and hands the bytes to each table's Parse; it also
// holds Qarth's own tables: language, const, guide and the SDK configuration tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Qarth
{
    public class TDTableMetaData
    {
        public readonly Action<byte[]> onParse;
        public readonly string tableName;

        public TDTableMetaData(Action<byte[]> onParse, string tableName)
        {
            this.onParse = onParse;
            this.tableName = tableName;
        }
    }

    public static class TableConfig
    {
        public static TDTableMetaData[] preLoadTableArray = new TDTableMetaData[0];
        public static TDTableMetaData[] delayLoadTableArray = new TDTableMetaData[0];
    }

    /// <summary>
    /// Reads a table row by row: MoreFieldOnRow moves to the next field of the row and answers
    /// its column, or -1 at the end of the row (the next call starts the next row).
    /// </summary>
    public class DataStreamReader
    {
        readonly string[] m_Header;
        readonly List<string[]> m_Rows = new List<string[]>();
        int m_Row;
        int m_Col;
        string m_Field;

        public DataStreamReader(byte[] data)
        {
            string text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF').Replace("\r", "");
            string[] lines = text.Split('\n');
            m_Header = lines[0].Split('\t');
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Length > 0)
                {
                    m_Rows.Add(lines[i].Split('\t'));
                }
            }
        }

        public int GetRowCount()
        {
            return m_Rows.Count;
        }

        /// <summary>
        /// For each column of the file, the slot its name has in heads, or -1.
        /// </summary>
        public int[] GetFieldIndex(Dictionary<string, int> heads)
        {
            var index = new int[m_Header.Length];
            for (int i = 0; i < m_Header.Length; i++)
            {
                index[i] = heads.TryGetValue(m_Header[i].Trim(), out int slot) ? slot : -1;
            }
            return index;
        }

        public int MoreFieldOnRow()
        {
            if (m_Row < m_Rows.Count && m_Col < Math.Min(m_Rows[m_Row].Length, m_Header.Length))
            {
                m_Field = m_Rows[m_Row][m_Col];
                return m_Col++;
            }
            m_Row++;
            m_Col = 0;
            return -1;
        }

        public string ReadString()
        {
            return m_Field;
        }

        public int ReadInt()
        {
            return string.IsNullOrWhiteSpace(m_Field) ? 0 : int.Parse(m_Field, CultureInfo.InvariantCulture);
        }
    }

    public class TableMgr : TSingleton<TableMgr>
    {
        public static string TablePath(string tableName)
        {
            return Path.Combine(Resources.rootPath, "Table", tableName + ".txt");
        }

        public IEnumerator PreReadAll(Action onFinish)
        {
            return ReadAll(TableConfig.preLoadTableArray, onFinish);
        }

        /// <summary>
        /// Reads one table a frame, then calls onFinish; a missing file is logged and skipped.
        /// </summary>
        public IEnumerator ReadAll(TDTableMetaData[] metaDatas, Action onFinish)
        {
            foreach (TDTableMetaData meta in metaDatas)
            {
                string path = TablePath(meta.tableName);
                if (File.Exists(path))
                {
                    meta.onParse(File.ReadAllBytes(path));
                }
                else
                {
                    Log.e("Table not found: " + path);
                }
                yield return null;
            }
            onFinish?.Invoke();
        }
    }

    /// <summary>
    /// Rows of a table as column name to text, for Qarth's tables that are only kept.
    /// </summary>
    public class TDRows
    {
        public readonly List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();

        public void Parse(byte[] data)
        {
            rows.Clear();
            string[] lines = Encoding.UTF8.GetString(data).TrimStart('\uFEFF').Replace("\r", "").Split('\n');
            string[] header = lines[0].Split('\t');
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Length == 0)
                {
                    continue;
                }
                string[] fields = lines[i].Split('\t');
                var row = new Dictionary<string, string>();
                for (int c = 0; c < header.Length && c < fields.Length; c++)
                {
                    row[header[c]] = fields[c];
                }
                rows.Add(row);
            }
        }
    }

    /// <summary>
    /// The language table: Id is the key, Key the text. An unknown key answers itself.
    /// </summary>
    public static class TDLanguageTable
    {
        static readonly Dictionary<string, string> s_Texts = new Dictionary<string, string>();

        public static readonly TDTableMetaData metaData = new TDTableMetaData(Parse, "language");

        public static TDTableMetaData GetLanguageMetaData()
        {
            return metaData;
        }

        public static void Parse(byte[] data)
        {
            var rows = new TDRows();
            rows.Parse(data);
            s_Texts.Clear();
            foreach (Dictionary<string, string> row in rows.rows)
            {
                if (row.TryGetValue("Id", out string id) && !s_Texts.ContainsKey(id))
                {
                    s_Texts.Add(id, row.TryGetValue("Key", out string text) ? text.Replace("\\n", "\n") : "");
                }
            }
            Log.i("Parse Success TDLanguage");
        }

        public static string Get(string key)
        {
            if (key != null && s_Texts.TryGetValue(key, out string text))
            {
                return text;
            }
            Log.w("Can't find language key {0}", key);
            return key;
        }
    }

    /// <summary>
    /// The const table: Id and Value. InitArrays checks that every key the given type's string
    /// constants name is in the table.
    /// </summary>
    public static class TDConstTable
    {
        static readonly TDRows s_Rows = new TDRows();

        public static readonly TDTableMetaData metaData = new TDTableMetaData(s_Rows.Parse, "Const");

        public static void InitArrays(Type constType)
        {
            foreach (FieldInfo f in constType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                string key = f.GetValue(null) as string;
                if (key != null && !s_Rows.rows.Exists(row => row.TryGetValue("Id", out string id) && id == key))
                {
                    Log.e("Const table lacks " + key);
                }
            }
        }
    }

    public static class TDAdConfigTable
    {
        public static readonly TDRows data = new TDRows();
        public static readonly TDTableMetaData metaData = new TDTableMetaData(data.Parse, "AdConfig");
    }

    public static class TDAdPlacementTable
    {
        public static readonly TDRows data = new TDRows();
        public static readonly TDTableMetaData metaData = new TDTableMetaData(data.Parse, "AdPlacement");
    }

    public static class TDSocialAdapterTable
    {
        public static readonly TDRows data = new TDRows();
        public static readonly TDTableMetaData metaData = new TDTableMetaData(data.Parse, "SocialAdapter");
    }

    public static class TDPurchaseTable
    {
        public static readonly TDRows data = new TDRows();
        public static readonly TDTableMetaData metaData = new TDTableMetaData(data.Parse, "Purchase");
    }

    public static class TDRemoteConfigTable
    {
        public static readonly TDRows data = new TDRows();
        public static readonly TDTableMetaData metaData = new TDTableMetaData(data.Parse, "RemoteConfig");
    }

    public static class TDAppConfigTable
    {
        public static readonly TDRows data = new TDRows();
        public static readonly TDTableMetaData metaData = new TDTableMetaData(data.Parse, "AppConfig");
    }
}
