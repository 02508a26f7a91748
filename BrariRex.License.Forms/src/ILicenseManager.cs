using System.Windows.Forms;

namespace BrariRex.License.Forms
{   
    /// <summary>
    /// Entry point for a host form: initialise, validate, read licence details and write a request
    /// file.
    /// </summary>
    public interface ILicenseManager
    {
        /// <summary>
        /// Metoda inicjalizująca
        /// </summary>
        /// <param name="form">Forma</param>
        void Initialize(Form form);

        /// <summary>
        /// Metoda przekazująca informacje o licencji
        /// </summary>
        /// <returns>Informacje o licencji</returns>
        LicenseInfo GetLicenseInfo();

        /// <summary>
        /// Metoda sprawdzająca poprawność licencji
        /// </summary>
        void ValidateLicense();

        /// <summary>
        /// Metoda generująca plik wniosku o licencję
        /// </summary>
        /// <param name="filename">Ścieżka i nazwa pliku</param>
        /// <param name="clientId">Identyfikator klienta</param>
        /// <param name="clientName">Nazwa klienta</param>
        void CreateRequest(string filename, string clientId, string clientName);
    }
}
