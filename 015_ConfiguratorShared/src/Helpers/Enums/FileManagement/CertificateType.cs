/*
 * Byte-sized codes 0 to 2 that select the certificate or key file.
 */
namespace Configurator.Shared.Helpers.Enums.FileManagement
{
    public enum CertificateType : byte
    {
        RootCert = 0,
        DeviceCert = 1,
        PrivateKey = 2,
    }
}
