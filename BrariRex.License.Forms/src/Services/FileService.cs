/*
 * Finds the single license file beside the library's assembly, splits its text into body and
 * signature, and writes request files.
 */
using BrariRex.License.Forms.Exceptions;
using BrariRex.License.Forms.Internal;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BrariRex.License.Forms.Services
{
    internal class FileService : IFileService
    {
        private static readonly string LicFileExt = "srlic";

        public string GetLicenseFile()
        {
            var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // Only files with the srlic extension in that folder count; none and more than one are
            // separate errors.
            var files = Directory.GetFiles(location, "*." + LicFileExt);

            if (files.Length == 0)
                throw new InvalidLicenseException(LicenseErrorCode.FileNotFound, "Nie można odnaleźć pliku z licencją.", null);

            if (files.Length > 1)
                throw new InvalidLicenseException(LicenseErrorCode.MultipleFiles, "Zbyt wiele plików z licencją.", null);

            // Returns the file's contents, which callers pass on to ExtractData as content.
            return File.ReadAllText(files[0]);
        }

        public void ExtractData(string content, out string body, out string signature)
        {
            if (string.IsNullOrWhiteSpace(content))
                throw new InvalidLicenseException(LicenseErrorCode.FileCorrupted_Empty, "Plik z licencją jest uszkodzony.", null);

            if (!content.Contains("#"))
                throw new InvalidLicenseException(LicenseErrorCode.FileCorrupted_NoSeparator, "Plik z licencją jest uszkodzony.", null);

            // Exactly one '#' is allowed: "abc#sig" gives body "abc" and signature "sig", while
            // "a#b#c" splits into three parts and is rejected. Text without any '#' fails earlier
            // with its own error code.
            var data = content.Split(new char[] { '#' });

            if (data.Length != 2)
                throw new InvalidLicenseException(LicenseErrorCode.FileCorrupted_SplitLength, "Plik z licencją jest uszkodzony.", null);

            body = data[0];
            signature = data[1];
        }

        public void SaveRequest(string filename, string body)
        {
            File.WriteAllText(filename, body, Encoding.UTF8);
        }
    }
}
