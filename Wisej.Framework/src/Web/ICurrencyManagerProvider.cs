/*
 * Exposes a currency manager and lets callers get a related one by data member name.
 */
using Wisej.Base;

namespace Wisej.Web {
  [
	  SRDescription("ICurrencyManagerProviderDescr")
	 ]
  public interface ICurrencyManagerProvider
  {

	  CurrencyManager CurrencyManager { get; }
	  CurrencyManager GetRelatedCurrencyManager(string dataMember);

  }
}
