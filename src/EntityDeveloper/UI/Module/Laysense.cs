using Devart.Common;

namespace EntityDeveloper
{
    // The designer's licensed features.
    internal enum EDFeature
    {
        NewModel
    }

    internal static class EdProductInfoLaysense
    {
        // Throws when the product's licence state does not allow the feature for the model's ORM.
        public static void ValidateLaysense(this EdProductInfo productInfo, int feature, ModelDescriptor descriptor)
        {
            if (productInfo.LaysenseStatus == LaysenseStatus.Error)
                throw new EDApplicationException(string.Format("{0} is not licensed: {1} is not available for {2}.",
                    productInfo.GetString(Devart.Shell.ProductInfoString.ProductName), (EDFeature)feature,
                    descriptor != null ? descriptor.OrmDescription : "this model"));
        }
    }
}
