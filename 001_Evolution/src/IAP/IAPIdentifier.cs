using System;

namespace Evolution.IAP
{
    /// <summary>
    /// Wrapper struct around each IAP-in-game product containing a generic ID-Value and a Sku Value for products that
    /// are available for purchase across all vendor platforms.
    /// </summary>
    [Serializable]
    public struct IAPIdentifier : IEquatable<IAPIdentifier>
    {
        /// <summary>
        /// Generic ID-Value for in-game items. Deriving IAPIdentifier structs will use the same Id to reference the
        /// identical product item in their stores.
        /// </summary>
        public string Id;

        /// <summary>
        /// SKU value for each IAP product. This value is vendor-system specific, that is a valid deriving IAPIdentifier may
        /// return a different value for each vendor administration context.
        /// </summary>
        public string Sku;

        /// <summary>
        /// Unspecified value of an IAPIdentifier struct - wrapping the constant value "Unspecified" - for which no
        /// IAPController for in-app purchases will act.
        /// </summary>
        public static IAPIdentifier Unspecified = new IAPIdentifier { Id = "Unspecified" };

        /// <summary>
        /// Equality, Equals and GetHashCode use only Id, so two identifiers with different SKUs
        /// count as equal.
        /// </summary>
        public static bool operator == (IAPIdentifier x, IAPIdentifier y)
        {
            // Ordinal string comparison; two null Ids are equal.
            return x.Id == y.Id;
        }

        /// <summary>
        /// Checks whether a IAPIdentifier does not differ from another IAPIdentifier.
        /// </summary>
        /// <param name="x">an IAPIdentifier</param>
        /// <param name="y">an IAPIdentifier</param>
        /// <returns>true if the two have any differences, false if x equals y.</returns>
        public static bool operator != (IAPIdentifier x, IAPIdentifier y)
        {
            return !(x == y);
        }

        /// <summary>
        /// IEquatable implementation.
        /// Compares the Id value of this IAPIdentifier with the Id value of another instance of IAPIdentifier
        /// </summary>
        /// <param name="other">Another instance of IAPIdentifier</param>
        /// <returns>True if both instances of IAPIdentifier have the same Id value, false otherwise</returns>
        public bool Equals(IAPIdentifier other)
        {
            return Id == other.Id;
        }

        /// <summary>
        /// Overrides a custom String representation of this IAPIdentifier, mainly considering the Id value of this
        /// IAPIdentifier instance.
        /// </summary>
        /// <returns>IAPIdentifier.Id as a string</returns>
        public override string ToString()
        {
            return Id;
        }

        /// <summary>
        /// Retrieves a HashCode representation of this IAPIdentifier considering the Id value.
        /// </summary>
        /// <returns>HashCode representation of this IAPIdentifier based on the IAPIdentifier.Id value</returns>
        public override int GetHashCode()
        {
            // Throws on a default struct whose Id is null.
            return Id.GetHashCode();
        }
    }
}
