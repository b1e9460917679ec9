using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace LORVINEX.Tests {
	// Starts the game as it is started: the host (Host.dll beside the tests) as a child process, so no static of
	// one boot leaks into the next. The user data lives in a folder the test owns (LORVINEX_DATA).
	public static class HostRun {
		public static string NewDataDir() {
			string dir = Path.Combine(Path.GetTempPath(), "lorvinex-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		// In-process tests: the stand-in's Application.persistentDataPath becomes a new folder of the test's own.
		public static string UseNewDataDir() {
			string dir = NewDataDir();
			Environment.SetEnvironmentVariable("LORVINEX_DATA", dir);
			return dir;
		}

		// userdata.dat as UserDataMgr writes it: an Int32 count, then per entry the key, a type byte (0 int, 1 float,
		// 2 string) and the value.
		public static void WriteUserData(string dataDir, params (string key, int value)[] ints) {
			using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dataDir, "userdata.dat")))) {
				w.Write(ints.Length);
				foreach (var e in ints) { w.Write(e.key); w.Write((byte)0); w.Write(e.value); }
			}
		}

		public static Dictionary<string, object> ReadUserData(string dataDir) {
			Dictionary<string, object> data = new Dictionary<string, object>();
			using (BinaryReader r = new BinaryReader(File.OpenRead(Path.Combine(dataDir, "userdata.dat"))))
				for (int n = r.ReadInt32(); n > 0; n--) {
					string key = r.ReadString();
					byte type = r.ReadByte();
					data[key] = type == 0 ? r.ReadInt32() : type == 1 ? r.ReadSingle() : (object)r.ReadString();
				}
			return data;
		}

		// Feeds the commands (one a line), then closes the input; returns what the host printed.
		public static string Run(string dataDir, params string[] commands) {
			ProcessStartInfo si = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") {
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
				UseShellExecute = false, WorkingDirectory = dataDir,
			};
			si.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
			si.Environment["LORVINEX_DATA"] = dataDir;
			using (Process p = Process.Start(si)) {
				var stdout = p.StandardOutput.ReadToEndAsync();
				var stderr = p.StandardError.ReadToEndAsync();
				foreach (string c in commands) p.StandardInput.WriteLine(c);
				p.StandardInput.Close();
				if (!p.WaitForExit(120000)) { p.Kill(true); throw new TimeoutException("host did not exit:\n" + stdout.Result); }
				return stdout.Result + stderr.Result;
			}
		}

		// The same, as the lines the host printed.
		public static string[] Lines(string dataDir, params string[] commands) {
			return Run(dataDir, commands).Replace("\r", "").Split('\n');
		}
	}
}
