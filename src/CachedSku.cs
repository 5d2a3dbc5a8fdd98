using System;

/// <summary>
/// Cached store item details; every field, including the price value, is kept as a string.
/// </summary>
public class CachedSku {
	/// <summary>
	///     Unique identifier for this in-app item.
	/// </summary>
	public String ID;

	/// <summary>
	///     Localized and formatted price string, e.g. '$1.00'.
	/// </summary>
	public String Price;

	/// <summary>
	///     Localized in-app item title.
	/// </summary>
	public String Title;

	/// <summary>
	///     Localized in-app item description.
	/// </summary>
	public String Desc;

	/// <summary>
	///     Raw floating-point price value.
	/// </summary>
	public String PriceValue;

	/// <summary>
	///     ISO 4217 currency code for price and original price.
	/// </summary>
	public String CurrencyCode;
}
