// Stand-in for OpenIAB's inventory: the store details and the owned purchases of one query, copied so
// that consuming while going through them is safe.
using System.Collections.Generic;

namespace OnePF {
	public class Inventory {
		List<SkuDetails> skus;
		List<Purchase> purchases;

		public Inventory(IEnumerable<SkuDetails> skus, IEnumerable<Purchase> purchases) {
			this.skus = new List<SkuDetails>(skus);
			this.purchases = new List<Purchase>(purchases);
		}

		public List<SkuDetails> GetAllAvailableSkus() {
			return skus;
		}

		public List<Purchase> GetAllPurchases() {
			return purchases;
		}
	}
}
