using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The app as a user runs it: the example's scenes and commands, a fresh persistentDataPath and device,
// and the web API's stand-in started in-process on a free port.
public sealed class App : IDisposable
{
	/// <summary>
	/// One server serves every test, so its Calls keep growing across tests; checks on Calls must
	/// filter by this App's Device.
	/// </summary>
	public static readonly RecipeServer Server = new RecipeServer(FreePort());

	public readonly string Data = Directory.CreateTempSubdirectory("quavirel").FullName;
	/// <summary>
	/// A new device id for each App, so the server's favorites, which are kept per device_id, start
	/// empty in every test.
	/// </summary>
	public readonly string Device = Guid.NewGuid().ToString("N");
	public readonly List<string> Printed = new List<string>();

	// The app's and the engine's statics as they are before anything runs: a launch gives them these values again,
	// with new empty collections and skins for the ones that held them.
	static readonly Dictionary<FieldInfo, object> initialStatics = new Dictionary<FieldInfo, object>();

	/// <summary>
	/// Each class constructor runs first, so the values recorded are the initialized ones and not
	/// the type defaults. Open generic types are skipped, and const and readonly fields are never
	/// reset.
	/// </summary>
	static App()
	{
		foreach (Type type in typeof(MenuEngine).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters))
		{
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
				initialStatics[field] = field.GetValue(null);
		}
	}

	// Starts the app on this device (again, as after closing it): the app's and the engine's statics are new.
	public App Launch(bool offline = false, string api = null)
	{
		foreach (KeyValuePair<FieldInfo, object> initial in initialStatics)
		{
			// Null, strings, delegates and value types are put back as they are. Any other value
			// is replaced by a new instance of its runtime type, which throws if that type has no
			// parameterless constructor.
			bool shared = initial.Value == null || initial.Value is string || initial.Value is Delegate || initial.Key.FieldType.IsValueType;
			initial.Key.SetValue(null, shared ? initial.Value : Activator.CreateInstance(initial.Value.GetType()));
		}
		Host.Log = Printed.Add;
		// The app adds the encrypted query after "?q=", which is the parameter RecipeServer reads.
		List<string> options = new List<string> { "--data", Data, "--device", Device, "--api", api ?? Server.Url + "?q=" };
		if (offline)
			options.Add("--offline");
		Program.Configure(options.ToArray());
		Host.Frame();
		return this;
	}

	public App Do(params string[] commands)
	{
		foreach (string command in commands)
			Program.Run(command);
		return this;
	}

	// Presses and releases in the same frame, as a quick tap on a phone can.
	public App QuickTap(float x, float y)
	{
		Host.MouseDown(x, y);
		Host.MouseUp(x, y);
		Host.Frame();
		Host.Frame();
		return this;
	}

	// Finds the recipe with the search bar and opens its details.
	public App Open(string search, string title)
	{
		return Do("tap Caută", "type " + search, "wait", "tap " + title, "wait");
	}

	// A call of the web API as the app makes it, for this device.
	public string Api(string query)
	{
		// device_id is added so the call acts on the same favorites as the app on this device.
		// EscapeDataString is needed because Base64 may hold '+', '/' and '=', and an unescaped
		// '+' in a query reads as a space.
		string q = MenuEngine.Encrypt(query + "&device_id=" + Device, MenuEngine.KEY);
		using (HttpClient client = new HttpClient())
			return client.GetAsync(Server.Url + "?q=" + Uri.EscapeDataString(q)).Result.Content.ReadAsStringAsync().Result;
	}

	public bool Shows(string textOrTexture)
	{
		return Host.Drawn.Any(d => d.text == textOrTexture || d.texture == textOrTexture);
	}

	public string[] Favorites()
	{
		string path = Path.Combine(Data, "Favorite_Recipes");
		// Reads the app's device copy, one folder per recipe with its title.txt. The titles are
		// sorted, so the folder order does not matter. With no folder the result is empty.
		return Directory.Exists(path) ? Directory.GetDirectories(path).Select(d => File.ReadAllText(Path.Combine(d, "title.txt"))).OrderBy(t => t).ToArray() : new string[0];
	}

	static int FreePort()
	{
		// Port 0 lets the system pick a free port. The listener is stopped so the server can bind
		// it, though another process may take the port in between.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public void Dispose()
	{
		Directory.Delete(Data, true);
	}
}
