// Stand-in for OpenIAB's purchase record: only the item id is kept.
namespace OnePF {
	public class Purchase {
		public string Sku { get; set; }
	}
}
