// Делает часть iiko Front: задаёт PluginContext, создаёт плагин, ждёт строку ввода и останавливает плагин.
// Лицензию модуля 21016318 iiko Front проверяет до загрузки плагина; пример начинается после этой проверки.
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using System;

namespace Example
{
    /// <summary>
    /// Each call becomes one console line with its level in front; the two-argument Error also adds
    /// the exception's type name and message in brackets.
    /// </summary>
    internal sealed class ConsoleLog : ILog
    {
        public void Error(string message, Exception exception) => Console.WriteLine($"ERROR {message} ({exception.GetType().Name}: {exception.Message})");
        public void Error(string message) => Console.WriteLine("ERROR " + message);
        public void Info(string message) => Console.WriteLine("INFO " + message);
        public void Warn(string message) => Console.WriteLine("WARN " + message);
    }

    internal sealed record Terminal(Guid Id, string Name) : ITerminal;

    internal sealed record Restaurant(string Name, string DepartmentCode) : IRestaurant;

    /// <summary>
    /// Returns the terminal and restaurant records it was built with, so every host query gets the
    /// same objects.
    /// </summary>
    internal sealed record Host(ITerminal Terminal, IRestaurant Restaurant) : IOperationService
    {
        public ITerminal GetHostTerminal() => Terminal;
        public IRestaurant GetHostRestaurant() => Restaurant;
    }

    internal static class Program
    {
        private static void Main(string[] args)
        {
            // Both context properties are set before EntryPoint is constructed, because its
            // constructor logs the host terminal and restaurant, as the tests show.
            PluginContext.Log = new ConsoleLog();
            // Needs three arguments in order: terminal name, restaurant name, department code;
            // with fewer, indexing args throws before any plugin exists. The terminal id is new on
            // each run.
            PluginContext.Operations = new Host(new Terminal(Guid.NewGuid(), args[0]), new Restaurant(args[1], args[2]));
            var plugin = new Plugin.EntryPoint();
            // The plugin keeps running until a line or end of input arrives; then Dispose stops
            // it.
            Console.ReadLine();
            plugin.Dispose();
        }
    }
}
