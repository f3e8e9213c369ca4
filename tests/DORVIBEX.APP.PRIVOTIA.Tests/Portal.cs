using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Phone;
using Xunit;

/// <summary>
/// The portal stand-in on a free localhost port for one test class, and phones pointed at it.
/// </summary>
public class Portal : IDisposable
{
    readonly Process server;
    public int Port { get; }

    public Portal() : this(new string[0])
    {
    }

    protected internal Portal(params string[] serverOptions)
    {
        var home = Environment.GetEnvironmentVariable("HOME");
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SSL_CERT_DIR")))
            Environment.SetEnvironmentVariable("SSL_CERT_DIR", $"{home}/.aspnet/dev-certs/trust:/usr/lib/ssl/certs");

        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        // tests/X/bin/<Configuration>/net10.0 -> stubs/PortalServer/bin/<Configuration>/net10.0
        var testBin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
        var root = testBin.Parent.Parent.Parent.Parent.Parent.FullName;
        var dll = Path.Combine(root, "stubs", "PortalServer", "bin", testBin.Parent.Name, testBin.Name, "PortalServer.dll");
        var info = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        info.ArgumentList.Add(dll);
        info.ArgumentList.Add("--urls");
        info.ArgumentList.Add($"https://localhost:{Port}");
        foreach (var option in serverOptions)
            info.ArgumentList.Add(option);
        server = Process.Start(info);
        server.OutputDataReceived += (s, e) => { };
        server.ErrorDataReceived += (s, e) => { };
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();

        for (int i = 0; i < 200; i++)
        {
            try
            {
                using (new TcpClient("localhost", Port))
                    return;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        throw new TimeoutException("the portal stand-in did not start");
    }

    /// <summary>A new folder for a phone's storage.</summary>
    public static string NewStorage() => Path.Combine(Path.GetTempPath(), "privotia-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>A new phone with its own storage (or the one given by "--data"), its app pointed at this portal.</summary>
    public PhoneDriver Phone(params string[] options)
    {
        var data = NewStorage();
        // The production entry of the app's Settings page points at the stand-in too, so saving
        // that page keeps the app on it.
        return PhoneDriver.Start(new[] { "--data", data, "--setting", $"DefaultWebApi=localhost:{Port}",
            "--setting", "DefaultWebApiIndex=2", "--setting", $"WebApiKey_Prod=localhost:{Port}" }.Concat(options).ToArray());
    }

    /// <summary>Signs in from the home page and returns the dashboard screen.</summary>
    public static string SignIn(PhoneDriver phone, string user, string password)
    {
        phone.Send($"type Username {user}");
        phone.Send($"type Password {password}");
        return phone.Send("tap Login");
    }

    public void Dispose()
    {
        if (!server.HasExited)
            server.Kill(true);
        server.Dispose();
    }
}
