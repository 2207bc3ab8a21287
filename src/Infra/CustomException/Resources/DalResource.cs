using System.Resources;

namespace Infra.CustomException.Resources {
    /// <summary>
    /// Messages of the data access layer; each member names its key in DalResource.resx.
    /// </summary>
    public static class DalResource {
        public const string time_out = "time_out";
        public const string duplicate_key = "duplicate_key";

        public static ResourceManager ResourceManager { get; } =
            new ResourceManager(typeof(DalResource).FullName, typeof(DalResource).Assembly);
    }
}
