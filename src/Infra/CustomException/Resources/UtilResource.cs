using System.Resources;

namespace Infra.CustomException.Resources {
    /// <summary>
    /// Messages of the utilities; each member names its key in UtilResource.resx.
    /// </summary>
    public static class UtilResource {
        public const string null_pointer = "null_pointer";

        public static ResourceManager ResourceManager { get; } =
            new ResourceManager(typeof(UtilResource).FullName, typeof(UtilResource).Assembly);
    }
}
