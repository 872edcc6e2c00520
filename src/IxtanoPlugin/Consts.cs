/*
 * Compile-time constants for the plugin: a license module id, a user PIN, error-reporting and log
 * endpoints, and release and naming labels.
 */
namespace Plugin.Extension
{
    public static class Consts
    {
        /// <summary>
        /// These are const fields, so other assemblies copy their values at compile time and must
        /// be rebuilt to see a change.
        /// </summary>
        public const int PluginLicenseModuleId = 0;
        public const string IikoUserPin = "000000";
        public const string SentryDsn = "https://PLACEHOLDER_KEY@sentry.errors-host.example/49";
        public const string ElkUrl = "https://logs-host.example";
        public const string ReleaseVersion = "0.5.11";
        public const string ReleaseType = "market";
        public const string ProjectName = "iiko-ixtano";
        public const string SourceName = "plugin";
        public const string PluginName = "IxtanoPlugin";
    }
}
