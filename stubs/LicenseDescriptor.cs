// Stand-in for the licence-rules library, which is not available here. It only holds what a
// licence says; nothing here reads, checks or grants a licence, and a new one is not valid.
using System;

namespace RR.ProdLicense.Rules
{
    public class LicenseDescriptor
    {
        public bool Valid { get; set; }

        public decimal Version { get; set; }

        public DateTime? ExpireDate { get; set; }
    }
}
