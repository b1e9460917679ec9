using System;

namespace Host {
	public static class Program {
		public static int Main(string[] args) {
			while (Console.In.ReadLine() != null) { }
			return 0;
		}
	}
}
