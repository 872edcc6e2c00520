/*
 * Tests Plugin.EntryPoint, its Serilog sink into the iiko log, and its Sentry events. The
 * constructor installs the test instance as PluginContext.Log and Operations, so each iiko log
 * call is stored in _lines as "Level message" text and host queries return the _terminal field and
 * a fixed restaurant. xUnit builds a new instance for each test, so _lines and _terminal start
 * fresh, while PluginContext and Serilog's static Log are shared globals. Each test starts and
 * disposes an EntryPoint, then checks the recorded lines or the captured Sentry events.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Sentry;
using Serilog;
using Plugin.Extension;
using System;
using System.Collections.Generic;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// Тесты плагина; iiko Front здесь представляет сам класс тестов.
    /// </summary>
    public sealed class EntryPointTests : ILog, IOperationService
    {
        private readonly List<string> _lines = new List<string>();
        private readonly Exception _exception = new Exception("boom");
        /// <summary>
        /// Not readonly: FailedStartGoesToIikoLog sets it to null before the plugin starts.
        /// </summary>
        private ITerminal _terminal = new Terminal(Guid.NewGuid(), "Касса 1");

        public EntryPointTests()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        /// <summary>
        /// The prefixes ErrorEx, Error, Info and Warn let the asserts see which ILog method an
        /// event reached.
        /// </summary>
        void ILog.Error(string message, Exception exception) => _lines.Add($"ErrorEx {message} {exception.Message}");
        void ILog.Error(string message) => _lines.Add("Error " + message);
        void ILog.Info(string message) => _lines.Add("Info " + message);
        void ILog.Warn(string message) => _lines.Add("Warn " + message);
        ITerminal IOperationService.GetHostTerminal() => _terminal;
        IRestaurant IOperationService.GetHostRestaurant() => new Restaurant("Кафе", "D-7");

        private sealed record Terminal(Guid Id, string Name) : ITerminal;

        private sealed record Restaurant(string Name, string DepartmentCode) : IRestaurant;

        [Fact]
        public void StartsAndStops()
        {
            new EntryPoint().Dispose();

            Assert.Contains(_lines, l => l.StartsWith("Warn Start project:"));
            // The information line must include the terminal name and the department code given by
            // the host methods above.
            Assert.Contains(_lines, l => l.StartsWith("Warn Информация") && l.Contains("Касса 1") && l.Contains("D-7"));
            // Stopping must be the last thing logged, so nothing may be written after it during
            // Dispose.
            Assert.Equal("Info Plugin stopped.", _lines[_lines.Count - 1]);
        }

        [Fact]
        public void IikoSinkRoutesByLevel()
        {
            // A Verbose minimum lets Debug events reach the sink at all.
            var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger();

            logger.Error(_exception, "e {N}", 1);
            logger.Error("e");
            logger.Information("i");
            logger.Warning("w");
            logger.Debug("d");

            // The exception overload renders "e {N}" with 1 as "e 1" and appends "boom"; ILog has
            // no Debug method, so Debug is written as Warn.
            Assert.Equal(new[] { "ErrorEx e 1 boom", "Error e", "Info i", "Warn w", "Warn d" }, _lines);
        }

        [Fact]
        public void WarningsGoToSentryWithHostTags()
        {
            var events = new List<SentryEvent>();
            var plugin = new EntryPoint();
            // The processor records each event and returns null, which makes Sentry drop it, so
            // nothing is sent while the test still sees it.
            SentrySdk.ConfigureScope(s => s.AddEventProcessor(e =>
            {
                events.Add(e);
                return null;
            }));

            Log.Information("info");
            Log.Warning(_exception, "warning");
            plugin.Dispose();

            // Only the warning becomes an event, so the Sentry minimum event level lies above
            // Information and at most Warning; Serilog Warning (3) minus one gives
            // SentryLevel.Warning.
            var sent = Assert.Single(events);
            Assert.Equal("warning", sent.Message.Message);
            Assert.Same(_exception, sent.Exception);
            Assert.Equal(SentryLevel.Warning, sent.Level);
            // Tags are taken from the host terminal and restaurant, plus a fixed project name.
            Assert.Equal(_terminal.Id.ToString(), sent.Tags["TerminalId"]);
            Assert.Equal("Касса 1", sent.Tags["TerminalName"]);
            Assert.Equal("Кафе", sent.Tags["RestaurantName"]);
            Assert.Equal("D-7", sent.Tags["DepartmentCode"]);
            Assert.Equal("iiko-ixtano", sent.Tags["ProjectName"]);
        }

        [Fact]
        public void FailedStartGoesToIikoLog()
        {
            // A null host terminal makes the start fail; the failure must be the first iiko line,
            // an error with exception, and Dispose must still log the stop.
            _terminal = null;

            new EntryPoint().Dispose();

            Assert.StartsWith("ErrorEx ", _lines[0]);
            Assert.Equal("Info Plugin stopped.", _lines[_lines.Count - 1]);
        }
    }
}
