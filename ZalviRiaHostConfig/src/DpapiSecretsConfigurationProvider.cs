/*
 * Lets a configuration builder load secrets from a JSON object that maps keys to Base64 DPAPI
 * blobs. AddDpapiSecretsFile registers a source, and the builder calls Build to create the
 * provider. The provider's Load then decrypts every value and exposes the results as
 * case-insensitive configuration keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Microsoft.Extensions.Configuration;

namespace ZalviRiaHostConfig
{
    public static class DpapiSecretsConfigurationExtensions
    {
        public static IConfigurationBuilder AddDpapiSecretsFile(this IConfigurationBuilder builder, string path, bool optional = true)
        {
            return builder.Add(new DpapiSecretsConfigurationSource { Path = path, Optional = optional });
        }
    }

    public sealed class DpapiSecretsConfigurationSource : IConfigurationSource
    {
        public string Path { get; set; }
        public bool Optional { get; set; } = true;

        public IConfigurationProvider Build(IConfigurationBuilder builder)
        {
            return new DpapiSecretsConfigurationProvider(Path, Optional);
        }
    }

    public sealed class DpapiSecretsConfigurationProvider : ConfigurationProvider
    {
        private readonly string _path;
        private readonly bool _optional;

        public DpapiSecretsConfigurationProvider(string path, bool optional)
        {
            // A null path is rejected when the builder builds its providers, not when the source
            // is added.
            _path = path ?? throw new ArgumentNullException(nameof(path));
            _optional = optional;
        }

        public override void Load()
        {
            // A missing optional file leaves Data untouched, so no keys are added. A missing
            // required file throws.
            if (!File.Exists(_path))
            {
                if (_optional) return;
                throw new FileNotFoundException("DPAPI secrets file not found.", _path);
            }

            var json = File.ReadAllText(_path);
            // Every JSON value must be a string, otherwise deserialization throws. A JSON null
            // literal yields null, which is treated as an empty file.
            var dict = JsonSerializer.Deserialize<Dictionary<string, string>>(json);
            if (dict == null)
            {
                dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }

            var data = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Keys that differ only in case collapse into one, and the later entry wins.
            foreach (var kv in dict)
            {
                // Key => protected value (base64)
                data[kv.Key] = DpapiMachineProtector.UnprotectFromBase64(kv.Value);
            }

            // Data is replaced only after every entry decrypts. One bad value throws out of Load,
            // and no secrets are published.
            Data = data;
        }
    }
}
