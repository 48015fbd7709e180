/*
 * Exception for a store product identifier that cannot be found.
 * UnityBillingManager.GetProductInfo throws it when WithID returns null. Its constructors mirror
 * those of Exception, including the serialization constructor.
 */
using System;

[Serializable]
internal class ProductIdentifierNotFoundException : Exception
{
    public ProductIdentifierNotFoundException()
    {
    }

    public ProductIdentifierNotFoundException(string message) : base(message)
    {
    }

    public ProductIdentifierNotFoundException(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected ProductIdentifierNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
}
