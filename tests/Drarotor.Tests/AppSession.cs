using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Drarotor.Device;
using Drarotor.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Drarotor.Tests
{
	/// <summary>
	/// The replacement server on a loopback port and the phone booted against it, as the device runs the app.
	/// Test bodies stay synchronous: the test's thread is the phone's main thread.
	/// </summary>
	public sealed class AppSession : IDisposable
	{
		public const string Phone1 = "9001234567";

		private readonly WebApplication _server;

		public AppSession()
		{
			// Port 0 lets the OS pick a free port; the real address is read back from the server's
			// Urls once it has started.
			_server = ServerHost.Build(new[] { "--urls", "http://127.0.0.1:0" });
			_server.StartAsync().GetAwaiter().GetResult();
			State = _server.Services.GetRequiredService<ServerState>();
			Url = _server.Urls.First();
			// A fresh directory per session keeps one test's downloaded files out of another's.
			Dir = Path.Combine(Path.GetTempPath(), "drarotor-tests", Guid.NewGuid().ToString("N"));
		}

		public ServerState State { get; }
		public string Url { get; }
		public string Dir { get; }
		public Phone Phone { get; private set; }

		/// <summary>Boots the phone (again), with the other apps named by their address schemes installed.</summary>
		public AppSession Boot(params string[] apps)
		{
			// Booting again disposes the old phone but keeps Dir, so files written before the
			// reboot are still there.
			Phone?.Dispose();
			Phone = Phone.Boot(Url, Dir, apps);
			return this;
		}

		public T Find<T>(string name) where T : class => Phone.Find<T>(name);

		public bool Shows<TPage>() where TPage : Page =>
			Phone.WaitFor(() => Phone.CurrentPage is TPage);

		/// <summary>Phone, ДАЛЕЕ, the code the server sent by SMS, ВОЙТИ.</summary>
		public void LogInByPhone(string phone = Phone1)
		{
			Phone.Do($"type _phoneEntry {phone}");
			Phone.Do("tap _nextButton");
			Phone.Do($"type _codeEntry {State.LastSms(phone)}");
			Phone.Do("tap _loginButton");
		}

		/// <summary>The id the screen shows beside an unnamed element by its text ("[#7 Перейти]", "[#3] pull to refresh" → "#7", "#3").</summary>
		public string IdOf(string text)
		{
			// The optional "]" matches both "[#7 Перейти]" and "[#3] pull to refresh"; group 1 is
			// "#7" or "#3".
			var match = Regex.Match(Phone.Screen(), @"\[(#\d+)\]? " + Regex.Escape(text));
			Assert.True(match.Success, "no '" + text + "' on the screen");
			return match.Groups[1].Value;
		}

		/// <summary>Taps the element shown with this text; returns the screen after.</summary>
		public string TapText(string text) => Phone.Do("tap " + IdOf(text));

		/// <summary>The server goes away (calls of the app fail from now on).</summary>
		public void StopServer() => Task.Run(() => _server.StopAsync()).GetAwaiter().GetResult();

		public void Dispose()
		{
			// The phone goes first, then the server it talks to, then the phone's files.
			Phone?.Dispose();
			_server.StopAsync().GetAwaiter().GetResult();
			if (Directory.Exists(Dir))
				Directory.Delete(Dir, true);
		}
	}
}
