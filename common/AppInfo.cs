using System.IO;
using System.Reflection;

namespace Mars.Common
{
    public static class AppInfo
    {
        // The product name of the running program's entry assembly.
        public static string ProductName
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                var product = (AssemblyProductAttribute) assembly.GetCustomAttribute(typeof(AssemblyProductAttribute));
                return product == null ? assembly.GetName().Name : product.Product;
            }
        }

        // A folder under the system temp folder named after the product.
        public static string TempDir
        {
            get { return Path.Combine(Path.GetTempPath(), ProductName); }
        }
    }
}
