/*
 * Reads a fixed config.xml path and turns its Host and Port elements into a base URL that always
 * ends with a slash. It falls back to localhost and port 3891 when the file, the root, a value or
 * the file itself is missing or unusable. Every return path goes through BuildUrl, including the
 * catch for any exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace ZalviRiaHostConfig
{
    public static class AppConfigXml
    {
        private const string DefaultHost = "localhost";
        private const int DefaultPort = 3891;

        public static string GetApiBaseUrlOrDefault()
        {
            try
            {
                var path = Path.Combine(@"C:\Programy\KsefSR", "config.xml");
                if (!File.Exists(path))
                {
                    return BuildUrl(DefaultHost, DefaultPort);
                }

                var doc = XDocument.Load(path);
                var root = doc.Root;
                if (root == null)
                {
                    return BuildUrl(DefaultHost, DefaultPort);
                }

                // AppConfig may be the root itself, compared without regard to case, or a direct
                // child of the root. That child lookup is by exact name with no namespace. Any
                // other layout yields the defaults.
                if (!string.Equals(root.Name.LocalName, "AppConfig", StringComparison.OrdinalIgnoreCase))
                {
                    root = root.Element("AppConfig") ?? root;
                    if (!string.Equals(root.Name.LocalName, "AppConfig", StringComparison.OrdinalIgnoreCase))
                    {
                        return BuildUrl(DefaultHost, DefaultPort);
                    }
                }

                var hostEl = root.Element("Host");
                // Host and Port are read as element text and trimmed, so blank or whitespace-only
                // text counts as absent.
                var host = (hostEl?.Value ?? "").Trim();
                if (string.IsNullOrWhiteSpace(host))
                {
                    host = DefaultHost;
                }

                var portEl = root.Element("Port");
                var portText = (portEl?.Value ?? "").Trim();
                var port = DefaultPort;
                // The port is kept only if it parses as an invariant-culture integer from 1 to
                // 65535. For example, "0", "70000" or "80a" all leave 3891.
                if (!string.IsNullOrWhiteSpace(portText) &&
                    int.TryParse(portText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsed) &&
                    parsed >= 1 && parsed <= 65535)
                {
                    port = parsed;
                }

                return BuildUrl(host, port);
            }
            catch
            {
                return BuildUrl(DefaultHost, DefaultPort);
            }
        }

        private static string BuildUrl(string host, int port)
        {
            host = (host ?? "").Trim();
            if (host.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                host.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                // Allow someone to put a full URL in config.xml.
                if (!host.EndsWith("/"))
                {
                    host += "/";
                }
                return host;
            }

            return $"http://{host}:{port}/";
        }
    }
}
