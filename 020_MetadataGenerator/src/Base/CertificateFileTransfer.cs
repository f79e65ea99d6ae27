/*
 * Pins ComponentType to CertificateFileTransfer; values set through the inherited setter are never
 * returned by the getter.
 */
using MetadataGenerator.Enums;

namespace MetadataGenerator.Base;

public class CertificateFileTransfer : Component
{
        public override ComponentType ComponentType => ComponentType.CertificateFileTransfer;
}
