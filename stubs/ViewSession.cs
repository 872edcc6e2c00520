// Заглушка библиотеки окон плагина Awesome.Iiko.ViewSession: окон здесь нет, сессия ничего не делает.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
