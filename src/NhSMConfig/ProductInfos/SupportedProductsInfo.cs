/*
 * Holds a static count of supported products and a five-slot table of product ids.
 */
namespace ProductInfos
{
    class SupportedProductsInfo
    {
        public static int NumSupportedProduct = 1;
        public static string[] ProductID = { "85c1", "-", "-", "-", "-" };
    }
}
