using System;
using System.IO;

namespace Tests
{
	/// <summary>
	/// Points Mono's HKEY_LOCAL_MACHINE at a new temporary folder. Mono reads MONO_REGISTRY_PATH at
	/// the first registry access, so every test that touches the registry calls Use first.
	/// </summary>
	internal static class TestRegistry
	{
		public static readonly string Folder = Create();

		public static void Use()
		{
		}

		private static string Create()
		{
			string folder = Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", folder);
			return folder;
		}
	}
}
