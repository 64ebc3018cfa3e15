/*
 * Records one chosen answer as key, value and comment, plus an optional list of RowColumn
 * key-value rows.
 */
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class SelectedOption
    {
        public string key { get; set; }
        public string value { get; set; }
        public string comment { get; set; }
        public List<RowColumn> rows { get; set; }
    }

    public class RowColumn
    {
        public string key { get; set; }
        public string value { get; set; }
    }

}
