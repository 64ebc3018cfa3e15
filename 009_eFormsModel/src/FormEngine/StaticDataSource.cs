/*
 * Holds a static data source's name alongside its localized display name, and both may be null.
 */
#nullable enable

namespace eForms.Model.FormEngine
{
    public class StaticDataSource
    {
        public string? StaticDataSourceName { get; set; }
        public string? StaticDSLocalizedName { get; set; }
    }
}
