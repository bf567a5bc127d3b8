/*
 * Crash categories, each tagged with a DescriptionAttribute whose snake_case text, not the member
 * name, is what anything reading that attribute receives. Renaming a member leaves its text
 * unchanged.
 */
namespace Common.Infrastructure
{
    using System.ComponentModel;

    public enum CrashType
    {
        [Description("image_processing")]
        ErrorTypeImageProcessing,               
        [Description("image_load")]
        ErrorTypeImageLoad,                   
        [Description("history_load")]
        ErrorTypeHistoryLoad,
        [Description("db_query")]
        ErrorTypeDBQuery,
        [Description("unhandled")]
        ErrorTypeUnhandled,
        /// <summary>
        /// The text here is "dead_treads" as written, so any matching on this category must use
        /// exactly that string.
        /// </summary>
        [Description("dead_treads")]
        ErrorTypeUnhandledThread,
        [Description("task_operation")]
        ErrorTypeTaskOperation,
        [Description("open_catalog")]
        ErrorTypeOpenCatalog,
        [Description("fetch_attributes")]
        ErrorTypeFetchAttributes,
        [Description("production_scope")]
        ProductionScope,
        [Description("current_culture")]
        CultureScope,
        [Description("selected_image_path")]
        ImageScope,
        [Description("application_startup")]
        ApplicationStartupScope,
    }
}
