/*
 * Declares the factory that builds an attribute provider for a given owner.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Attributes.Interfaces
{
    public interface IAttributeProviderFactory
    {
        IAttributeProvider Create(IAttributeOwner attributeOwner);
    }
}
