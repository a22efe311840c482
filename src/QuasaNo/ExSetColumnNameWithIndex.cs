/*
 * Pairs an integer index with a column name and type string.
 */
using System;
namespace QuasaNo
{
    public class ExSetColumnNameWithIndex
    {
        public int Index { get; set; }

        public string ColumnName { get; set; }

        public string type { get; set; }
    }
}
