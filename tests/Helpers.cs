using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Xunit;
using Conf = _eldeNo_CustomScenConfigPro;

// The programs read and write relative to the working directory, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A scratch folder made the working directory: a copy of example/, or empty.
    /// </summary>
    class Scratch : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes or braces, so each Scratch gets a
        /// distinct folder name.
        /// </summary>
        public readonly string Folder;
        /// <summary>
        /// Restored in Dispose, so later tests see the directory that was current before this
        /// Scratch.
        /// </summary>
        private readonly string previous;
        /// <summary>
        /// Every form passed to track; Dispose stops each one's timer and then disposes it.
        /// </summary>
        private readonly List<Form> forms = new List<Form>();

        public Scratch(bool scenery = true)
        {
            Folder = Path.Combine(Path.GetTempPath(), "eldeNo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            if (scenery)
            {
                // Resolved from the test assembly's base directory four levels up, so it depends
                // on the build output layout.
                string example = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../example"));
                foreach (string file in Directory.GetFiles(example, "*", SearchOption.AllDirectories))
                {
                    // Cuts the example path and its separator to get the relative path: with
                    // example "/x/example", "/x/example/scripts/scenery.xml" becomes Folder +
                    // "scripts/scenery.xml".
                    string copy = Path.Combine(Folder, file.Substring(example.Length + 1));
                    // File.Copy does not create missing folders, so each file's folder is made
                    // first.
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
            }
            previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Folder;
            // The connection check is refused at once instead of waiting on the network.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
        }

        public void editXml(string from, string to)
        {
            // The path is relative, so this works only while this Scratch is current and was made
            // with scenery. Replace changes every occurrence, and the file is rewritten unchanged
            // when from is absent.
            File.WriteAllText("scripts/scenery.xml", File.ReadAllText("scripts/scenery.xml").Replace(from, to));
        }

        public Conf.Main openMain()
        {
            Conf.Main main = new Conf.Main();
            // Tracked before Show, so Dispose still cleans it up if showing throws.
            track(main);
            main.Show();
            // Lets the form's load and show handlers run before the test reads it.
            Application.DoEvents();
            return main;
        }

        public T track<T>(T form) where T : Form
        {
            forms.Add(form);
            // Returning the form lets a constructor call be wrapped inline, as in track(new
            // Form()).
            return form;
        }

        public void Dispose()
        {
            // Every tracked form must have a private instance field named timer; otherwise
            // GetField returns null and the cast call throws.
            foreach (Form form in forms)
            {
                // Both programs' Main keep a timer that would go on ticking in later tests.
                ((System.Windows.Forms.Timer)form.GetType().GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Stop();
                form.Dispose();
            }
            // THEME is static, so it is set back to Dark to keep one test's theme change from
            // reaching the next.
            Conf.Configuration.THEME = MetroFramework.MetroThemeStyle.Dark;
            Environment.CurrentDirectory = previous;
            try
            {
                // Deleting can fail with IOException while a file in the folder is still open; the
                // folder is then left in the temp directory.
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// A simulator for the programs' checks: a copy of sleep under the simulator's process name.
    /// </summary>
    class Simulator : IDisposable
    {
        private readonly Process process;
        private readonly string name;

        public Simulator(string name)
        {
            this.name = name;
            // A folder of its own lets the copy carry exactly the given name, which becomes the
            // process name the checks look for.
            string path = Path.Combine(Path.GetTempPath(), "eldeNo-" + Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Copy("/bin/sleep", path);
            // The argument 60 keeps sleep alive for 60 seconds, which is longer than a test needs;
            // Dispose ends it sooner.
            process = Process.Start(new ProcessStartInfo(path, "60") { UseShellExecute = false });
            // Returns only once the process can be found by name, so a check made right after
            // construction sees it.
            User.waitFor(() => Process.GetProcessesByName(name).Length > 0);
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            // Waits until no process of that name remains, so the next test's check does not see
            // this one.
            User.waitFor(() => Process.GetProcessesByName(name).Length == 0);
        }
    }

    /// <summary>
    /// Plays the update server on 127.0.0.1: the proxy that the connection check goes through, the
    /// AppUpdate API and the package at update.zip (404 while Package is null), the package also
    /// over https at SecureAddress, with a certificate that Mono trusts with XDG_CONFIG_HOME=Trust.
    /// </summary>
    class UpdateServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Each entry is "METHOD url body". The list is written on listener callback threads and
        /// read by saw, hence the locks.
        /// </summary>
        private readonly List<string> requests = new List<string>();
        public readonly string Address;
        public readonly string SecureAddress;
        /// <summary>
        /// Used as XDG_CONFIG_HOME and as the working directory of every shell command, so the key
        /// and certificate files and the Mono trust store all land here.
        /// </summary>
        public readonly string Trust = Path.Combine(Path.GetTempPath(), "eldeNo-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Compared with the version in each POST; public so tests can change it between requests.
        /// </summary>
        public int Version;
        /// <summary>
        /// Read on each update.zip request, so a test can swap it between downloads.
        /// </summary>
        public byte[] Package;

        public UpdateServer(int version, byte[] package)
        {
            // Port 0 makes the OS pick free ports; the probes are closed again before the listener
            // binds them.
            int port = freePort();
            int securePort = freePort();
            Address = "http://127.0.0.1:" + port + "/";
            SecureAddress = "https://127.0.0.1:" + securePort + "/";
            Version = version;
            Package = package;
            // Mono's HttpListener takes its certificate from .mono/httplistener/<port>.cer and .pvk.
            Directory.CreateDirectory(Path.Combine(Trust, ".mono/httplistener"));
            // Mono's TLS server drops every connection when the key's private exponent or a CRT value
            // is shorter than full length, as about one openssl key in ten is: such a key is made again.
            do
            {
                shell("openssl req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 1 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1");
            }
            while (!fullLength(shell("openssl rsa -in key.pem -noout -text")));
            // The key and certificate are named after the secure port, where Mono's listener looks
            // for them. cert-sync --user adds the certificate to the user trust store under Trust,
            // because shell sets XDG_CONFIG_HOME.
            shell("openssl rsa -in key.pem -outform PVK -pvk-none -out .mono/httplistener/" + securePort + ".pvk"
                + " && openssl x509 -in cert.pem -outform DER -out .mono/httplistener/" + securePort + ".cer && cert-sync --user cert.pem");
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Prefixes.Add("https://*:" + securePort + "/");
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // The variable points at Trust only while Start runs, which is when the listener loads
            // its certificate; it is then restored, and a previously unset value stays unset
            // because config is null.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Trust);
            listener.Start();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            // Starts the accept loop; answer arms the next accept before handling each request.
            listener.BeginGetContext(answer, null);
        }

        private string shell(string command)
        {
            // The command is wrapped in double quotes, so commands must not contain any; stderr is
            // discarded.
            ProcessStartInfo info = new ProcessStartInfo("sh", "-c \"" + command + " 2>/dev/null\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.WorkingDirectory = Trust;
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Trust;
            using (Process process = Process.Start(info))
            {
                // Output is read to the end before WaitForExit so a full pipe cannot stall the
                // child.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // A failing openssl or cert-sync step fails the test here.
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        /// <summary>
        /// Reads openssl's text of a 2048-bit key: "name:" lines, each followed by its hex bytes.
        /// </summary>
        private static bool fullLength(string key)
        {
            Dictionary<string, string> hex = new Dictionary<string, string>();
            string name = "";
            foreach (string line in key.Split('\n'))
            {
                // Indented lines carry hex for the current name; ":" separators and spaces are
                // removed.
                if (line.StartsWith(" "))
                {
                    hex[name] += line.Replace(" ", "").Replace(":", "");
                }
                else
                {
                    // The text before the first colon names the value, so "privateExponent:"
                    // starts the key "privateExponent" with empty hex.
                    name = line.Split(':')[0];
                    hex[name] = "";
                }
            }
            // openssl prints a leading 00 byte when the top bit is set, so it is not counted: 258
            // hex characters starting with "00" give (258 − 2) / 2 = 128 bytes. A missing name
            // throws KeyNotFoundException.
            Func<string, int> bytes = value => (hex[value].StartsWith("00") ? hex[value].Length - 2 : hex[value].Length) / 2;
            // For 2048 bits, the private exponent is full length at 256 bytes and each CRT value
            // is full length at 128 bytes.
            return bytes("privateExponent") == 256 && bytes("exponent1") == 128 && bytes("exponent2") == 128 && bytes("coefficient") == 128;
        }

        private static int freePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // Reads back the port the OS chose; the probe is then stopped so the port is free
            // again.
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public bool saw(string request)
        {
            lock (requests)
            {
                // Substring match against every recorded request, so a method, a URL part or body
                // text can be checked.
                return requests.Any(r => r.Contains(request));
            }
        }

        private void answer(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                // After Dispose closes the listener, the pending callback throws here and the loop
                // ends quietly.
                context = listener.EndGetContext(result);
                // Re-armed before this request is answered, so later requests are accepted
                // meanwhile.
                listener.BeginGetContext(answer, null);
            }
            catch (Exception)
            {
                return;
            }
            HttpListenerRequest request = context.Request;
            string body = new StreamReader(request.InputStream).ReadToEnd();
            lock (requests)
            {
                requests.Add(request.HttpMethod + " " + request.Url + " " + body);
            }
            // Any other request, including one passed through this server as a proxy, gets "OK"
            // with status 200.
            byte[] reply = Encoding.UTF8.GetBytes("OK");
            if (request.HttpMethod == "POST")
            {
                Conf.JSONAppRequestModel asked = JsonConvert.DeserializeObject<Conf.JSONAppRequestModel>(body);
                // The URL is offered only when the server's version is newer: with Version 5, an
                // asked version of 4 gets Address + "update.zip" and 5 gets "". The URL is always
                // on the plain http Address.
                string url = Version > asked.Version ? Address + "update.zip" : "";
                reply = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new Conf.JSONAppResponseModel { Version = Version, Url = url }));
            }
            else if (request.Url.AbsolutePath == "/update.zip")
            {
                // A null Package gives an empty body with status 404.
                reply = Package ?? new byte[0];
                context.Response.StatusCode = Package == null ? 404 : 200;
            }
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        public static byte[] zip(string entryName, byte[] content)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // leaveOpen keeps the stream readable after the archive is disposed, and that
                // disposal writes the zip's central directory before ToArray.
                using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                using (Stream entry = archive.CreateEntry(entryName).Open())
                {
                    entry.Write(content, 0, content.Length);
                }
                return stream.ToArray();
            }
        }

        public void Dispose()
        {
            // Stops the listener; the pending accept then ends through the catch in answer.
            listener.Close();
        }
    }

    static class User
    {
        public static void click(Control control)
        {
            // Calls the protected OnClick directly, raising Click handlers without a visible or
            // focused control.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        public static void hover(Control control)
        {
            typeof(Control).GetMethod("OnMouseEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        public static T find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            // Single throws unless exactly one control of type T in the whole tree matches.
            return all(parent).OfType<T>().Single(match);
        }

        public static IEnumerable<Control> all(Control parent)
        {
            // Depth-first, each control before its children, down to any depth.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(all(c)));
        }

        /// <summary>
        /// Lets the window's messages, timers and background work run until the condition holds.
        /// </summary>
        public static void waitFor(Func<bool> condition, int seconds = 20)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 20 ms while pumping messages, so timers and BeginInvoke callbacks on
            // this thread keep running.
            while (!condition() && watch.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // The condition is checked once more after the loop, so a timeout fails the test,
            // while a condition that holds at the last moment passes.
            Assert.True(condition());
        }

        /// <summary>
        /// Waits for a process whose command line holds the text, and gives "pid:command line".
        /// </summary>
        public static string started(string commandLine)
        {
            string found = null;
            // Entries of /proc that are not processes, or that vanish while being read, give ""
            // and never match. found keeps the match for the return.
            waitFor(() => (found = Directory.GetDirectories("/proc").Select(readCommandLine).FirstOrDefault(c => c.Contains(commandLine))) != null);
            return found;
        }

        public static void kill(string started)
        {
            // The pid is the text before the first colon of a string from started.
            Process.GetProcessById(int.Parse(started.Split(':')[0])).Kill();
        }

        private static string readCommandLine(string process)
        {
            try
            {
                // cmdline separates arguments with NUL bytes, which become spaces, so the result
                // ends with a space.
                return Path.GetFileName(process) + ":" + File.ReadAllText(process + "/cmdline").Replace('\0', ' ');
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Reads the next dialog of type T once it is shown, then closes it as the user would.
        /// </summary>
        public static void whenShown<T>(Action<T> read) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            // The timer ticks on the UI thread and only while messages are pumped, as in waitFor
            // or a modal dialog's loop.
            timer.Interval = 100;
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (form != null)
                {
                    // Disposed before read so the handler runs for only one form.
                    timer.Dispose();
                    read(form);
                    form.Close();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// For code that ends with Application.Exit, which leaves its quit message on the thread.
        /// </summary>
        public static void onOwnThread(Action action)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            // Windows Forms needs a single-threaded apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The test fails if the action has not finished within 60 seconds.
            Assert.True(thread.Join(60000));
            if (error != null)
            {
                // The action's exception is thrown again on the test thread, so the test fails
                // with it.
                throw error;
            }
        }
    }
}
