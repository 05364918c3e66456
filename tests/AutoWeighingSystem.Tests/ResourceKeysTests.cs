/*
 * Scans every .cs file under src for literal resource keys and requires each key to have a
 * non-blank value in all four Resources.<culture>.xaml dictionaries. The repository root is found
 * by walking up from the test's base directory until src/AutoWeighingSystem.csproj exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    public class ResourceKeysTests
    {
        /// <summary>
        /// Every key the sources look up (FindResource / TryFindResource / SetResourceReference)
        /// stands in each of the four language dictionaries that App and ucMenu merge.
        /// </summary>
        [Fact]
        public void EveryLookedUpKeyIsInAllFourDictionaries()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src", "AutoWeighingSystem.csproj"))) dir = Path.GetDirectoryName(dir);
            string src = Path.Combine(dir, "src");

            // "FindResource(" also matches inside TryFindResource(; only keys written as string
            // literals are collected.
            Regex lookup = new Regex(@"(?:FindResource\(|SetResourceReference\([^,]+,)\s*""([^""]+)""");
            string[] keys = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
                .Where(f => !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar))
                .SelectMany(f => lookup.Matches(File.ReadAllText(f)).Cast<Match>().Select(m => m.Groups[1].Value))
                .Distinct().ToArray();
            // Ensures the scan found keys at all, so an empty key list cannot pass the loop
            // vacuously.
            Assert.Contains("W007", keys);

            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            foreach (string lang in new[] { "zh-CN", "zh-TW", "en-US", "id-ID" })
            {
                XDocument doc = XDocument.Load(Path.Combine(src, "Resources", "Resources." + lang + ".xaml"));
                // ToDictionary throws on a duplicate or missing x:Key, so such a dictionary fails
                // the test too.
                var dict = doc.Root.Elements().ToDictionary(e => (string)e.Attribute(x + "Key"), e => e.Value);
                foreach (string key in keys)
                    Assert.False(string.IsNullOrWhiteSpace(dict.ContainsKey(key) ? dict[key] : null), lang + " lacks " + key);
            }
        }
    }
}
