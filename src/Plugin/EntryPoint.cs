/*
 * Plugin entry point that the host creates and disposes. The constructor sets up Serilog logging
 * to Sentry and the host log, starts the view session and the Ixtano main routine, then logs
 * terminal and restaurant details. Startup registers disposables on a shared stack, and teardown
 * unwinds that stack in reverse order. Errors are written to PluginContext.Log instead of being
 * thrown. Dispose mirrors startup: stop main, release subscriptions, shut down the view session,
 * then flush logging.
 */
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Attributes.JetBrains;
using Resto.Front.Api.Data.Organization;
using Serilog;
using Serilog.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Точка входа в плагин.
        /// </summary>
        [UsedImplicitly]
        public EntryPoint()
        {
            // Created before the try block so Dispose can always drain it, even if startup fails
            // early.
            subscriptions = new Stack<IDisposable>();

            // A single try covers every step, so the first failure skips all later steps. The
            // error goes to the host log because the Serilog logger may not exist yet.
            try
            {
                InitializeComponents();

                ViewSession.Initialize();

                // Main pushes its disposables onto this stack, and Dispose pops them
                // last-in-first-out.
                Ixtano.Main.Run(subscriptions);

                ShowCashRegisterData();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Выводит в логи информацию о кассе
        /// </summary>
        private void ShowCashRegisterData()
        {
            try
            {
                // Warning is the Sentry event threshold set in InitializeLogger, so this start
                // record reaches Sentry as an event.
                Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                    "dev"
                );

                ITerminal terminal = PluginContext.Operations.GetHostTerminal();
                IRestaurant restaurant = PluginContext.Operations.GetHostRestaurant();

                // The @ operator makes Serilog destructure both objects into structured
                // properties.
                Log.Warning("Информация об устрйостве:\n Терминал: {@Terminal}\n Ресторан: {@Restaurant}",
                    terminal,
                    restaurant
                );
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Инициализация компонентов.
        /// </summary>
        private void InitializeComponents()
        {
            // The logger is set up first so that later steps can log through Serilog.
            InitializeLogger();
            Ixtano.PluginContext.Initialize();
        }

        /// <summary>
        /// Инициализация сервиса логирования.
        /// </summary>
        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", "dev")
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "https://<sentry-key>@sentry.example/49";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 300;
                    item.Environment = "dev";
                    item.Release = Consts.ReleaseVersion;
                    // Information-level entries are kept as breadcrumbs, up to 300, and attached
                    // to the next Warning-or-higher event.
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;
                    // DefaultTags.Add throws on a repeated key, so every tag name here and in
                    // AddIikoTags must be distinct.
                    item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    item.DefaultTags.Add("SourceName", Consts.SourceName);
                    item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    item.DefaultTags.Add("ReleaseType", "dev");
                    // This runs while the logger is being built. If a host lookup throws, no
                    // logger is created and the constructor's catch takes over.
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        /// <summary>
        /// Terminal and restaurant values are read once, at logger setup, and attached to every
        /// Sentry event.
        /// </summary>
        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions item)
        {
            ITerminal terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);
            IRestaurant restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        /// <summary>
        /// Освобождает ресурсы.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // InvalidComObjectException is ignored without logging here and in the loop below.
                // Other exceptions are logged and teardown continues.
                Ixtano.Main.Stop();
            }
            catch (InvalidComObjectException) { }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
            while (subscriptions.Any())
            {
                try
                {
                    // Each Pop has its own try, so one failing disposable does not keep the rest
                    // from being released.
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException) { }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }
            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes buffered Serilog events before exit. The final message uses the host log
            // because Serilog is now closed.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }

        private readonly Stack<IDisposable> subscriptions;
    }
}
