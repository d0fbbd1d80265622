/*
 * Points the copied hibernate.cfg.xml at the test database and gives tests container services and
 * unique names.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Agile.Framework.Service;

namespace Agile.OA.Tests
{
    /// <summary>
    /// The site's own object definitions and mappings, with the connection pointed at the tests' database.
    /// </summary>
    public static class Services
    {
        /// <summary>
        /// Runs once, before Get or Unique is first used. Everything from "Host=" up to the next
        /// '&lt;' is replaced with AGILEOA_TEST_CONNECTION, so that value must hold the whole
        /// connection text.
        /// </summary>
        static Services()
        {
            string connection = Environment.GetEnvironmentVariable("AGILEOA_TEST_CONNECTION");
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "hibernate.cfg.xml");
            string text = Regex.Replace(File.ReadAllText(file), "Host=[^<]*", connection);
            File.WriteAllText(file, text);
        }

        public static T Get<T>()
        {
            return ServiceContainer.GetService<T>();
        }

        /// <summary>
        /// Appends the first 8 of the GUID's 32 hex digits, so Unique("u") gives a 9-character
        /// name.
        /// </summary>
        public static string Unique(string name)
        {
            return name + Guid.NewGuid().ToString("N").Substring(0, 8);
        }
    }
}
