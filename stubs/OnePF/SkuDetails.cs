// Stand-in for OpenIAB's store details of one item: id, price, title, description, price value and
// currency, as the store would send them.
namespace OnePF {
	public class SkuDetails {
		public string Sku { get; set; }
		public string Price { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string PriceValue { get; set; }
		public string CurrencyCode { get; set; }
	}
}
