// Stand-in for the phone: the device's console. Boots the app (with the replacement backend in this process when asked),
// prints the screen, then reads commands one a line and prints the screen after each, with the toasts and opened links since.
//
//   dotnet run --project stubs/Device -- [--server] [--api URL] [--dir FOLDER] [--apps SCHEME,...]
//     --server      start the replacement backend here on a free 127.0.0.1 port and point the app at it
//     --api URL     point the app at a running backend (DRAROTOR_API_URL); else DRAROTOR_API_URL as set
//     --dir FOLDER  the phone's data folder (DRAROTOR_DEVICE_DIR): the saved login and the device id live there
//     --apps LIST   other apps installed on the phone, by the address scheme they open (a bank's app: bank100000000111)
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Drarotor.Server;
using Microsoft.AspNetCore.Builder;

namespace Drarotor.Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool withServer = false;
            string api = null, dir = null;
            string[] apps = new string[0];
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--server")
                    withServer = true;
                else if (args[i] == "--api" && i + 1 < args.Length)
                    api = args[++i];
                else if (args[i] == "--dir" && i + 1 < args.Length)
                    dir = args[++i];
                else if (args[i] == "--apps" && i + 1 < args.Length)
                    apps = args[++i].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                else
                {
                    Console.Error.WriteLine("usage: dotnet run --project stubs/Device -- [--server] [--api URL] [--dir FOLDER] [--apps SCHEME,...]");
                    return 2;
                }
            }
            Console.OutputEncoding = Encoding.UTF8;
            WebApplication server = null;
            Phone phone = null;
            try
            {
                if (withServer)
                {
                    server = ServerHost.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Microsoft.Hosting.Lifetime=Warning" });
                    server.StartAsync().GetAwaiter().GetResult();
                    api = server.Urls.First();
                    Console.WriteLine("Server: " + api);
                }
                phone = Phone.Boot(api, dir, apps);
                Console.WriteLine(phone.StartScreen);
                Console.WriteLine(phone.Screen());
                int toasts = 0, opened = 0;
                while (true)
                {
                    var line = Console.ReadLine() ?? "quit";
                    if (line.Trim().Length == 0)
                        continue;
                    if (Console.IsInputRedirected)
                        Console.WriteLine("> " + line);
                    try
                    {
                        Console.WriteLine(phone.Do(line));
                    }
                    catch (ArgumentException e)
                    {
                        Console.WriteLine("? " + e.Message);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("! the app failed: " + e);
                    }
                    // What appeared since the last command: toasts, and what the app opened (links, store, dialer, mail).
                    foreach (var toast in phone.Toasts.Skip(toasts))
                        Console.WriteLine("Toast: " + toast);
                    foreach (var uri in phone.Opened.Skip(opened))
                        Console.WriteLine("Открыто: " + uri);
                    (toasts, opened) = (phone.Toasts.Count, phone.Opened.Count);
                    if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
                        return 0;
                }
            }
            finally
            {
                phone?.Dispose();
                if (server != null)
                    Task.Run(() => server.StopAsync()).GetAwaiter().GetResult();
            }
        }
    }
}
