// Stand-in for UnityEngine.SystemInfo: read from this machine, which has no graphics device.
using System;
using System.IO;

namespace UnityEngine {
	public static class SystemInfo {
		public static int processorCount {
			get { return Environment.ProcessorCount; }
		}

		public static string processorType {
			get {
				try {
					foreach(string line in File.ReadAllLines("/proc/cpuinfo")) {
						if(line.StartsWith("model name")) return line.Substring(line.IndexOf(':') + 1).Trim();
					}
				} catch(IOException) {
				}
				return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
			}
		}

		// In megabytes.
		public static int systemMemorySize {
			// Memory the GC may use, which a container limit can shrink, not Unity's physical RAM.
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		public static int graphicsMemorySize {
			get { return 0; }
		}

		public static string graphicsDeviceName {
			get { return "None"; }
		}

		public static int graphicsPixelFillrate {
			get { return -1; }
		}
	}
}
