namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Business.Attributes.Interfaces
{
	/// <summary>
	/// <see cref="IAttributeOwner"/> interface.
	/// </summary>
	public interface IAttributeOwner
	{
		#region Properties

		/// <summary>
		/// Gets the attribute object classification identifier.
		/// </summary>
		string AttributeObjectClassificationId { get; }

		/// <summary>
		/// Gets the attribute object instance identifier.
		/// </summary>
		string AttributeObjectInstanceId { get; }

		/// <summary>
		/// Gets the associated <see cref="IAttributeProvider"/>
		/// </summary>
		IAttributeProvider AttributeProvider { get; }
		
		#endregion
	}
}
