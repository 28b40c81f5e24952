using System.IO;

namespace Tests
{
    internal static class TestPaths
    {
        /// <summary>
        /// The checkout's root folder, where DeviceCentre.sln lies.
        /// </summary>
        public static string Root
        {
            get
            {
                string dir = System.AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "DeviceCentre.sln")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }
    }
}
