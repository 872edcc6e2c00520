/*
 * Initialises the Ixtano context, which here means writing one information line through Serilog's
 * static Log.
 */
using Serilog;

namespace Ixtano
{
    public static class PluginContext
    {
        /// <summary>
        /// Инициализация контекста Ixtano.
        /// </summary>
        public static void Initialize()
        {
            Log.Information("Ixtano context initialised.");
        }
    }
}
