// Stand-in for the licence server client. No licence server is reached here: every checkout is
// refused, and no key, setting or date changes that.
namespace Quarovan.Dam.Data.License
{
    /// <summary>
    /// The kind of licence that was checked out.
    /// </summary>
    public enum DamLicenseType
    {
        /// <summary>
        /// No licence.
        /// </summary>
        None
    }

    /// <summary>
    /// Checks the licence out and in; this stand-in always refuses.
    /// </summary>
    public static class DamLicense
    {
        /// <summary>
        /// Gets the kind of licence checked out: always <see cref="DamLicenseType.None"/>.
        /// </summary>
        public static DamLicenseType DamLicenseType
        {
            get { return DamLicenseType.None; }
        }

        /// <summary>
        /// Asks for the feature's licence; refused.
        /// </summary>
        public static void CheckoutLicense(string feature, string version)
        {
        }

        /// <summary>
        /// Hands the licence back; there is none to hand back.
        /// </summary>
        public static void CheckinLicense()
        {
        }
    }
}
