using Serilog;
using System;
using System.Collections.Generic;

namespace Ixtano
{
    public static class Main
    {
        /// <summary>
        /// Запуск основной части Ixtano; её подписки кладутся в стек.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions)
        {
            // This goes through the global Serilog logger, which EntryPoint configures before
            // calling Run.
            Log.Information("Ixtano started.");
        }

        /// <summary>
        /// Остановка основной части Ixtano.
        /// </summary>
        public static void Stop()
        {
            Log.Information("Ixtano stopped.");
        }
    }
}
